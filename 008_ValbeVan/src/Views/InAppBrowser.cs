/*
 * Shows the store's web shop in a WebView whose url comes from the store details that Homepage
 * fetched, tagged with inApp=true. Both the browser and a no-connection label are built once. Each
 * time the page appears, connectivity is checked and only one of the two is made visible.
 */
using ValbeVan.Models;
using Xamarin.Forms;
using ValbeVan;
using System;
using Plugin.Connectivity;

namespace ValbeVan.Views
{
    public class InAppBrowser : ContentPage
    {
        WebView browser;
       
        Label loadingLbl;
        Label noConnectionLabel;
        /// <summary>
        /// Copied from Homepage.storeDetails before the constructor body runs, so Homepage must
        /// have fetched details first; a null value would make the store_url read below throw.
        /// </summary>
        public StoreDetails storeDetails = Homepage.storeDetails;

        public InAppBrowser()
        {
            Padding = new Thickness(0, Device.OnPlatform(20, 0, 0), 0, 0);
            Title = "STORE";
            Icon = "store.png";
            String url = storeDetails.store_url;
            // Same tagging rule as elsewhere: '/?inApp=true' when the url has no query,
            // '&inApp=true' when it has one.
            url += url.Contains("?") ? "&inApp=true" : "/?inApp=true";

            browser = new WebView
            {
                Source = url,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            noConnectionLabel = new Label
            {
                Text = "Unable to load web page. Please ensure you have internet connection",
                Font = Font.BoldSystemFontOfSize(NamedSize.Large),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.FromHex("#000000"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            StackLayout layout = new StackLayout { BackgroundColor = Color.White };
            layout.Children.Add(browser);
            layout.Children.Add(noConnectionLabel);
            Content = layout;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rechecked on every appearance, so returning to this tab after a connection change
            // swaps the visible view.
            if (!CrossConnectivity.Current.IsConnected)
            {
                browser.IsVisible = false;
                noConnectionLabel.IsVisible = true;
            }
            else
            {
                browser.IsVisible = true;
                noConnectionLabel.IsVisible = false;
            }
        }
    }
}
