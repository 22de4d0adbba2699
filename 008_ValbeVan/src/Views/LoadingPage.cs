/*
 * Full-screen busy indicator: a running orange spinner above a message, centred vertically on a
 * grey background. Pressing the hardware back button pops the top modal page and reports the press
 * as handled.
 */
using ValbeVan.Models;
using Xamarin.Forms;
using ValbeVan;
using System;
using ValbeVan.Controllers;
using Plugin.Connectivity;

namespace ValbeVan.Views
{
    class LoadingPage : ContentPage
    {
        public LoadingPage(String message)
        {
            Padding = new Thickness(0, Device.OnPlatform(20, 0, 0), 0, 0);
            BackgroundColor = Color.FromHex("#595959");
            StackLayout layout = new StackLayout();
            layout.Children.Add(new ActivityIndicator
            {
                IsVisible = true,
                IsRunning = true,
                Color = Color.FromHex("#ff6600")
            });
            layout.Children.Add(new Label
            {
                Text = message,
                Font = Font.BoldSystemFontOfSize(NamedSize.Large),

                TextColor = Color.FromHex("#ff6600"),
                HorizontalOptions = LayoutOptions.Center
            });

            layout.VerticalOptions = LayoutOptions.CenterAndExpand;
            layout.BackgroundColor = Color.Transparent;

            Content = layout;


        }

        protected override bool OnBackButtonPressed()
        {

            // Returning true tells Xamarin.Forms the back press was handled, so the default back
            // navigation does not also run; the pop is not awaited.
            base.Navigation.PopModalAsync();
            return true;
        }

    }
}
