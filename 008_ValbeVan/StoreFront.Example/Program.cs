/*
 * Starts the Forms app without a screen and prints what it built. Start must run before new App(),
 * because it installs the platform services, the system resources provider and the embedded
 * settings file. Main then expects MainPage to be a TabbedPage of ContentPages and prints each
 * tab's visual tree through Print. It finishes with the homepage's store details when they are
 * set.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ValbeVan.StoreFront.Example
{
    static class Program
    {
        static void Main()
        {
            Start();
            var app = new App();
            // These are hard casts: a MainPage that is not a TabbedPage, or a tab that is not a
            // ContentPage, throws InvalidCastException.
            var tabs = (TabbedPage)app.MainPage;
            Console.WriteLine("MainPage: " + tabs.GetType().Name + ", bar " + tabs.BarBackgroundColor.ToHex() + ", " + tabs.Children.Count + " tab(s)");
            foreach (var page in tabs.Children)
            {
                // Only file-based icons print a name. Any other image source yields null, and
                // nothing follows "icon ".
                Console.WriteLine("tab " + page.GetType().Name + " \"" + page.Title + "\" icon " + (page.IconImageSource as FileImageSource)?.File);
                Print(((ContentPage)page).Content, "  ");
            }
            // The details line is printed only when Homepage.storeDetails is non-null.
            var details = Views.Homepage.storeDetails;
            if (details != null)
            {
                Console.WriteLine("store details: " + details.store_id + " v" + details.version + " \"" + details.homepage_title + "\" store " + details.store_url
                    + " facebook " + details.facebook_url + " twitter " + details.twitter_url + " instagram " + details.instagram_url + " live " + details.live_date);
            }
        }

        /// <summary>
        /// The platform's start: its services, then the app's settings file.
        /// </summary>
        public static void Start()
        {
            // Set before Main creates the App, so pages the app builds see this platform.
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            // Reads the settings from a resource in the App assembly named "ValbeVan.App.config".
            // GetManifestResourceStream returns null if no resource has that name.
            PCLAppConfig.ConfigurationManager.Initialise(typeof(App).Assembly.GetManifestResourceStream("ValbeVan.App.config"));
        }

        /// <summary>
        /// Prints depth-first, adding two spaces of indent per level. Layout&lt;View&gt; is matched
        /// first so layouts recurse into Children. ScrollView is not a Layout&lt;View&gt;, so it
        /// has its own case that recurses into its single Content.
        /// </summary>
        static void Print(View view, string indent)
        {
            switch (view)
            {
                case Layout<View> layout:
                    Console.WriteLine(indent + layout.GetType().Name);
                    foreach (var child in layout.Children)
                    {
                        Print(child, indent + "  ");
                    }
                    break;
                case ScrollView scroll:
                    Console.WriteLine(indent + "ScrollView");
                    Print(scroll.Content, indent + "  ");
                    break;
                case WebView web:
                    Console.WriteLine(indent + "WebView " + (web.Source as UrlWebViewSource)?.Url);
                    break;
                case Label label:
                    Console.WriteLine(indent + "Label \"" + label.Text + "\"");
                    break;
                case Button button:
                    Console.WriteLine(indent + "Button \"" + button.Text + "\"");
                    break;
                case Image image:
                    // A URI source prints its address and a file source prints its file name. Any
                    // other source prints only "Image ".
                    Console.WriteLine(indent + "Image " + ((image.Source as UriImageSource)?.Uri?.ToString() ?? (image.Source as FileImageSource)?.File));
                    break;
                default:
                    // Covers every other view and also null, since type patterns never match null.
                    // A null view prints just the indent.
                    Console.WriteLine(indent + view?.GetType().Name);
                    break;
            }
        }
    }
}
