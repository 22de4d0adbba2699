/*
 * Defines a page that shows one of three web views, for a store's Facebook, Twitter and Instagram
 * pages, or an offline message. The constructor builds all four views from the profile held in
 * Homepage.storeDetails when the page is created. Each time the page appears, it checks
 * connectivity. When online, it picks a URL, preferring Homepage.SocialMediaUrl and otherwise the
 * first non-empty stored link, then shows the view whose site name appears in that URL.
 * Homepage.storeDetails must be set before the page is constructed, or the web view initializers
 * throw on null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ValbeVan.Models;
using ModernHttpClient;
using Plugin.Connectivity;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace ValbeVan.Views
{
    class SocialBrowser:ContentPage
    {
        WebView fbBrowser,twitterBrowser,instaBrowser;
        Label loadingLbl;
        /// <summary>
        /// Captured once per page instance, so later reassigning Homepage.storeDetails does not
        /// reach this page.
        /// </summary>
        public StoreDetails storeDetails = Homepage.storeDetails;
        public bool isConnected;
        public string url;
        Label noConnectionLabel;
        public SocialBrowser()
        {
           // Adds 20 units of top padding on iOS and 0 on Android and Windows Phone.
           Padding= new Thickness(0, Device.OnPlatform<int>(20, 0, 0), 0, 0);
           Title = "SOCIAL MEDIA";
           Icon = "network.png";
            fbBrowser = new WebView
            {
              Source=storeDetails.facebook_url,
                HeightRequest=1000,
                WidthRequest=1000
            };
            twitterBrowser = new WebView
            {
                Source = storeDetails.twitter_url,
                HeightRequest = 1000,
                WidthRequest = 1000
            };
            instaBrowser=new WebView
            {
                Source = storeDetails.instagram_url,
                HeightRequest=1000,
                WidthRequest=1000
            };
            // The text is fixed at construction and appends whatever Homepage.SocialMediaUrl held
            // then, with no separator.
            noConnectionLabel = new Label
            {
                Text = "Unable to load web page. Please ensure you have internet connection"+Homepage.SocialMediaUrl,
                Font = Font.BoldSystemFontOfSize(NamedSize.Large),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor=Color.FromHex("#000000"),
                HorizontalTextAlignment=TextAlignment.Center
            };

            // All four children start visible until OnAppearing sets their visibility.
            Content = new StackLayout 
                    {
                        BackgroundColor = Color.White,
                        Children = {
                        fbBrowser,twitterBrowser,instaBrowser,noConnectionLabel
                }
            };
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // When offline, the method returns before url is read or changed.
            if (!CrossConnectivity.Current.IsConnected)
            {
                fbBrowser.IsVisible = false;
                twitterBrowser.IsVisible = false;
                instaBrowser.IsVisible = false;
                noConnectionLabel.IsVisible = true;
                return;
            }
            // A URL set on Homepage overrides the stored links.
            if (string.IsNullOrEmpty(Homepage.SocialMediaUrl))
            {
                var links = new List<string>();
                if (!string.IsNullOrEmpty(storeDetails.facebook_url))
                {
                    links.Add(storeDetails.facebook_url);
                }
                if (!string.IsNullOrEmpty(storeDetails.twitter_url))
                {
                    links.Add(storeDetails.twitter_url);
                }
                if (!string.IsNullOrEmpty(storeDetails.instagram_url))
                {
                    links.Add(storeDetails.instagram_url);
                }
                // If all three are empty, url stays at its previous value, which is empty on the
                // first appearance.
                if (links.Count > 0)
                {
                    // The priority order is Facebook, Twitter, Instagram. For example, an empty
                    // facebook_url and a set twitter_url select the Twitter link.
                    url = links.FirstOrDefault();
                }
                else if (url == null)
                {
                    url = string.Empty;
                }
            }
            else {
                url = Homepage.SocialMediaUrl;
               }


            // The chosen URL only decides which view is shown; each view keeps the source it got
            // in the constructor. The test is a case-sensitive substring match, checked in order,
            // so a URL containing both "facebook" and "twitter" shows the Facebook view.
            if (url.Contains("facebook"))
            {
                fbBrowser.IsVisible = true;
                twitterBrowser.IsVisible = false;
                instaBrowser.IsVisible = false;
                noConnectionLabel.IsVisible = false;
            }
            else if (url.Contains("twitter"))
            {
                fbBrowser.IsVisible = false;
                twitterBrowser.IsVisible = true;
                instaBrowser.IsVisible = false;
                noConnectionLabel.IsVisible = false;
            }
            else if (url.Contains("instagram"))
            {
                fbBrowser.IsVisible = false;
                twitterBrowser.IsVisible = false;
                instaBrowser.IsVisible = true;
                noConnectionLabel.IsVisible = false;
            }
            else 
            {
                // Any URL matching none of the three names, including an empty one, shows the
                // Instagram view.
                fbBrowser.IsVisible = false;
                twitterBrowser.IsVisible = false;
                instaBrowser.IsVisible = true;
                noConnectionLabel.IsVisible = false;
            }
        }
    }
}
