/*
 * Builds the store's home screen from store details fetched when the page is constructed, if the
 * device is online. The details supply a welcome title, a logo, an Order Online button and a row
 * of social icons, and any empty field leaves its view out. The fetched details and the last
 * tapped social link are kept in static fields that other pages can read. Taps move the parent
 * TabbedPage to another tab rather than opening a new page. When offline, or when the fetch
 * returns null, a single orange message is shown instead.
 */
using ModernHttpClient;
using Newtonsoft.Json;
using Plugin.Connectivity;
using ValbeVan.Controllers;
using ValbeVan.Models;
using System;
using System.Net.Http;
using Xamarin.Forms;

namespace ValbeVan.Views
{
    public class Homepage : ContentPage
    {
        /// <summary>
        /// Holds the url of the last tapped social icon; it is written just before the switch to
        /// tab index 2.
        /// </summary>
        public static string SocialMediaUrl; 

        StackLayout homeLayout;

        Label welcomeLabel;

        /// <summary>
        /// Static so other pages can reach the fetched details; InAppBrowser copies it when it is
        /// constructed. It is assigned only on the online path, so when offline it keeps its
        /// previous value, which is null on first use.
        /// </summary>
        public static StoreDetails storeDetails;

        public Homepage()
        {
            homeLayout = new StackLayout();

            // Connectivity is sampled once here; the whole layout is built from this single check
            // and is not rebuilt if the connection returns later.
            if (CrossConnectivity.Current.IsConnected)
            {
                //Populate Page Information 
                storeDetails = ValbeVan.Controllers.HomepageController.GetStoreDetails(PCLAppConfig.ConfigurationManager.AppSettings["storeid"]);

                if (storeDetails != null)
                {
                    String welcomeMessage = storeDetails.homepage_title;
                    String logoUrl = storeDetails.logo_url;
                    
                    String facebookUrl = storeDetails.facebook_url;
                    String twitterUrl = storeDetails.twitter_url;
                    String instagramUrl = storeDetails.instagram_url;
                    // Top padding of 20 applies to iOS only, since Device.OnPlatform picks the
                    // iOS, Android and Windows Phone values in that order.
                    Padding = new Thickness(0, Device.OnPlatform(20, 0, 0), 0, 0);

                    Title = "HOME";
                    Icon = "home.png";
                    BackgroundColor = Color.Black;
                    // The navigation bar is hidden on iOS and shown on every other platform.
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        NavigationPage.SetHasNavigationBar(this, false);
                    }
                    else
                    {
                        NavigationPage.SetHasNavigationBar(this, true);
                    }
                    Padding = new Thickness(0, Device.OnPlatform(20, 0, 0), 0, 0);

                    welcomeLabel = new Label
                    {
                        Text = welcomeMessage,
                        Font = Font.BoldSystemFontOfSize(NamedSize.Large),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        TextColor = Color.FromHex("#ff6600"),
                        HorizontalTextAlignment = TextAlignment.Center

                    };

                    //Logo
                    Image logo = new Image()
                    {
                        Aspect = Aspect.AspectFit
                    };
                    // The image source is set only for a non-empty url; the empty case is handled
                    // again after layout, where the logo view is removed.
                    if (!String.IsNullOrEmpty(logoUrl))
                    {
                        logo.Source = ImageSource.FromUri(
                         new Uri(logoUrl));
                    }


                    //Order online button

                    Button orderOnlineBtn = new Button
                    {
                        Font = Font.SystemFontOfSize(NamedSize.Large),
                        Text = "Order Online",
                        HorizontalOptions = LayoutOptions.Center,
                        BackgroundColor = Color.FromHex("#ff6600"),
                        HeightRequest = 60,
                        WidthRequest = 500,
                        TextColor = Color.FromHex("#ffffff"),
                        BorderWidth = 1
                    };



                    Image facebookImage = new Image
                    {
                        Source = ImageSource.FromFile("facebook_hd.png"),

                        WidthRequest = 75,
                        HeightRequest = 75,


                        MinimumHeightRequest = 75,
                        MinimumWidthRequest = 75
                    };
                    Image twitterImage = new Image
                    {
                        Source = ImageSource.FromFile("twitter_hd.png"),

                        WidthRequest = 75,
                        HeightRequest = 75,
                        MinimumHeightRequest = 75,
                        MinimumWidthRequest = 75
                    };

                    Image instagramImage = new Image
                    {
                        Source = ImageSource.FromFile("instagramlogo_hd.png"),

                        WidthRequest = 75,
                        HeightRequest = 75,

                        MinimumHeightRequest = 75,
                        MinimumWidthRequest = 75
                    };

                    Image poweredByLogo = new Image
                    {
                        Source = ImageSource.FromFile("logohomepage.png"),
                        Aspect = Aspect.AspectFit
                    };



                    // Each social handler captures its own url from the locals above and records
                    // it in SocialMediaUrl, then selects tab index 2 of the parent TabbedPage when
                    // online. If Parent is not a TabbedPage, or it has fewer than three children,
                    // the resulting exception is caught and an error alert is shown.
                    TapGestureRecognizer fbTap = new TapGestureRecognizer();
                    fbTap.Tapped += (s, e) =>
                    {
                        try
                        {
                            Homepage.SocialMediaUrl = facebookUrl;
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                var tabbedPage = Parent as TabbedPage;
                                // Children[2] is the third tab; the index is fixed, so the
                                // parent's tab order must keep the target tab in that slot.
                                tabbedPage.CurrentPage = tabbedPage.Children[2];

                            }
                            else
                            {
                                // SocialMediaUrl was already written above, so it changes even
                                // when the tab switch is refused for lack of a connection.
                                DisplayAlert("Connection error", "Please Ensure there is an internet connection available", "OK");
                            }
                        }
                        catch (Exception ex)
                        {
                            DisplayAlert("Error", "Problem loading facebook Page, Please try again", "OK");
                        }
                    };
                    // Same flow as the Facebook tap, using the Twitter url.
                    TapGestureRecognizer twitterTap = new TapGestureRecognizer();
                    twitterTap.Tapped += (s, e) =>
                    {
                        try
                        {
                            Homepage.SocialMediaUrl = twitterUrl;

                            if (CrossConnectivity.Current.IsConnected)
                            {

                                var tabbedPage = Parent as TabbedPage;
                                tabbedPage.CurrentPage = tabbedPage.Children[2];

                            }
                            else
                            {
                                DisplayAlert("Connection error", "Please Ensure there is an internet connection available", "OK");
                            }
                        }
                        catch (Exception ex)
                        {
                            DisplayAlert("Error", "Problem loading Twitter Page, Please try again", "OK");
                        }
                    };

                    // Same flow again, using the Instagram url.
                    TapGestureRecognizer instagramTap = new TapGestureRecognizer();
                    instagramTap.Tapped += (s, e) =>
                    {
                        try
                        {
                            Homepage.SocialMediaUrl = instagramUrl;
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                var tabbedPage = Parent as TabbedPage;
                                tabbedPage.CurrentPage = tabbedPage.Children[2];
                            }
                            else
                            {
                                DisplayAlert("Connection error", "Please Ensure there is an internet connection available", "OK");
                            }
                        }
                        catch (Exception ex)
                        {
                            DisplayAlert("Error", "Problem loading Instagram Page, Please try again", "OK");
                        }
                    };

                    //orders button event
                    orderOnlineBtn.Clicked += (o, e) =>
                    {
                        // Selects tab index 1 of the parent TabbedPage when online and alerts
                        // otherwise. PopModalAsync is called on both the normal and the exception
                        // path, and neither it nor DisplayAlert is awaited, so the handler returns
                        // before they complete.
                        try
                        {
                            if (CrossConnectivity.Current.IsConnected)
                            {
                                var tabbedPage = Parent as TabbedPage;
                                tabbedPage.CurrentPage = tabbedPage.Children[1];
                            }
                            else
                            {
                                DisplayAlert("Connection error", "Please Ensure there is an internet connection available", "OK");
                            }
                            Navigation.PopModalAsync();
                        }
                        catch (Exception ex)
                        {
                            Navigation.PopModalAsync();
                            DisplayAlert("Error", "Problem loading store, please try again", "OK");
                        }
                    };



                    // Recognizers are attached to every icon, but an icon appears only if its url
                    // is non-empty, as checked below.
                    facebookImage.GestureRecognizers.Add(fbTap);
                    twitterImage.GestureRecognizers.Add(twitterTap);
                    instagramImage.GestureRecognizers.Add(instagramTap);

                    var socialImagesLayout = new StackLayout();
                    socialImagesLayout.Orientation = StackOrientation.Horizontal;
                    socialImagesLayout.HorizontalOptions = LayoutOptions.Center;
                    socialImagesLayout.Spacing = 20;
                    // For example, with a Facebook and an Instagram url but an empty Twitter url,
                    // the row holds two centred icons 20 units apart.
                    if (!String.IsNullOrEmpty(facebookUrl))
                    {
                        socialImagesLayout.Children.Add(facebookImage);
                    }
                    if (!String.IsNullOrEmpty(twitterUrl))
                    {
                        socialImagesLayout.Children.Add(twitterImage);
                    }
                    if (!String.IsNullOrEmpty(instagramUrl))
                    {
                        socialImagesLayout.Children.Add(instagramImage);
                    }

                    // Every child is added first and empty ones are removed afterwards, so the
                    // remaining views keep the order title, logo, button, social row, powered-by
                    // image.
                    homeLayout = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Black,
                        Padding = new Thickness(10, 10, 10, 10),
                       
                        Spacing = 30,
                        Children =
        {
        welcomeLabel,
        logo,
        orderOnlineBtn,
        socialImagesLayout,
        poweredByLogo
        }
                    };
                    // An empty title or logo url drops that view; the spacing of 30 then applies
                    // only between the views that remain.
                    if (String.IsNullOrEmpty(welcomeMessage))
                    {
                        homeLayout.Children.Remove(welcomeLabel);
                    }

                    if (String.IsNullOrEmpty(logoUrl))
                    {
                        homeLayout.Children.Remove(logo);
                    }

                    StackLayout layout = new StackLayout { BackgroundColor = Color.Black };
                    // The content is wrapped in a ScrollView so a tall layout can scroll on small
                    // screens.
                    layout.Children.Add(new ScrollView { Content = homeLayout, VerticalOptions = LayoutOptions.FillAndExpand });
                    Content = layout;
                }
                else
                {
                    // Reached when online but the fetch returned null; only this label is shown
                    // and no tab navigation is offered.
                    Label errorMembersLabel = new Label
                    {
                        Text = "There was a problem gathering store information, Please try again later",
                        Font = Font.BoldSystemFontOfSize(NamedSize.Large),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        TextColor = Color.FromHex("#ff6600"),
                        HorizontalTextAlignment = TextAlignment.Center

                    };
                    StackLayout errorMemberLayout = new StackLayout { BackgroundColor = Color.Black };
                    errorMemberLayout.Children.Add(errorMembersLabel);
                    Content = errorMemberLayout;


                }

            }
            else
            {
                // The offline path repeats the title, icon, colour and navigation bar setup so the
                // tab looks the same, then shows only the connection message.
                Title = "HOME";
                Icon = "home.png";
                BackgroundColor = Color.Black;
                if (Device.OS == TargetPlatform.iOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                else
                {
                    NavigationPage.SetHasNavigationBar(this, true);
                }
                Padding = new Thickness(0, Device.OnPlatform(20, 0, 0), 0, 0);

                Label cantLoadLabel = new Label
                {
                    Text = "Unable to load application content, please ensure you have internet connection",
                    Font = Font.BoldSystemFontOfSize(NamedSize.Large),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.FromHex("#ff6600"),
                    HorizontalTextAlignment = TextAlignment.Center

                };
                StackLayout cantLoadLayout = new StackLayout { BackgroundColor = Color.Black };
                cantLoadLayout.Children.Add(cantLoadLabel);
                Content = cantLoadLayout;
            }

        }

        /// <summary>
        /// Only calls the base method; the content is not refreshed on reappearing, so it still
        /// reflects the connectivity at construction.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Follows the same steps as the Order Online button handler: switch to tab index 1 when
        /// online, alert otherwise, and pop the modal stack either way.
        /// </summary>
        private void OnOrderOnlineClicked(object o, EventArgs e)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var tabbedPage = Parent as TabbedPage;
                    tabbedPage.CurrentPage = tabbedPage.Children[1];
                }
                else
                {
                    DisplayAlert("Connection error", "Please Ensure there is an internet connection available", "OK");
                }
                Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                Navigation.PopModalAsync();
                DisplayAlert("Error", "Problem loading store, please try again", "OK");
            }
        }
    }
}
