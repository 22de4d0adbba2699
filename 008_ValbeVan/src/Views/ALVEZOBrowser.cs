/*
 * Shows a web page inside the app. The constructor checks connectivity once, then either loads the
 * given url, tagged with an inApp=true query parameter, in a full-height WebView, or shows a
 * centred no-connection message.
 */
using Xamarin.Forms;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;

namespace ValbeVan.Views
{
    class ALVEZOBrowser : ContentPage
    {
        WebView browser;
        Label loadingLbl;

        public bool isConnected;
        public ALVEZOBrowser(string url)
        {
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // only iOS gets 20 units of top padding.
            Padding = new Thickness(0, Device.OnPlatform(20, 0, 0), 0, 0);
            Title = "STORE";

          
           
            IConnectivity current = CrossConnectivity.Current;
            // Checked only here, so the page is not rebuilt if connectivity changes later.
            isConnected = current.IsConnected;

            if (isConnected)
            {
          
                // A url with no '?' gets '/?inApp=true' appended; one that already has a query,
                // such as 'menu?a=1', becomes 'menu?a=1&inApp=true'.
                url += url.Contains("?") ? "&inApp=true" : "/?inApp=true";

                browser = new WebView
                {

                    Source = url,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                Content = browser;
    
            }
            else
            {
                Label noConnectionLabel = new Label
                {
                    Text = "Unable to load web page. Please ensure you have internet connection",
                    Font = Font.BoldSystemFontOfSize(NamedSize.Large),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.FromHex("#000000"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                StackLayout layout = new StackLayout { };
                layout.Children.Add(noConnectionLabel);
                Content = layout;
            }

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
   
        }

    }
}
