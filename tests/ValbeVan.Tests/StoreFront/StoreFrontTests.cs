/*
 * Tests the store front's controller and App against a local StoreApiServer that serves a
 * temporary copy of stores.json. xUnit builds a new instance per test. Each constructor therefore
 * starts a fresh server on a free loopback port, points the app at it through an in-memory app
 * config, installs Xamarin.Forms platform services and empties the StoreDetails kept in Realm.
 * Dispose stops the server and deletes the copy. Tests either call HomepageController directly or
 * build App and walk the tabs and controls of its MainPage.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Plugin.Connectivity;
using Realms;
using StoreApi;
using ValbeVan.Controllers;
using ValbeVan.Models;
using ValbeVan.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace ValbeVan.Tests.StoreFront
{
    public class StoreFrontTests : IDisposable
    {
        /// <summary>
        /// A temporary copy, so a test can rewrite store data while the server runs without
        /// touching the stores.json beside the tests.
        /// </summary>
        readonly string dataFile = Path.GetTempFileName();
        readonly StoreApiServer server;

        public StoreFrontTests()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "stores.json"), dataFile, true);
            // Port 0 lets the OS pick a free loopback port, which is read back and released for
            // the server to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new StoreApiServer(port, dataFile);
            server.Start();

            Device.PlatformServices = new ValbeVan.StoreFront.Example.PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, ValbeVan.StoreFront.Example.SystemResourcesProvider>();
            // Store 1001 is the default. The Realm is then emptied of StoreDetails so a profile
            // stored by an earlier test cannot satisfy this one.
            UseStore("1001");
            var realm = Realm.GetInstance();
            realm.Write(() =>
            {
                foreach (var d in realm.All<StoreDetails>().ToList())
                {
                    realm.Remove(d);
                }
            });
            // SocialMediaUrl is static on Homepage, so it is cleared to keep a value set by an
            // earlier test from carrying over.
            Homepage.SocialMediaUrl = null;
        }

        public void Dispose()
        {
            server.Stop();
            File.Delete(dataFile);
        }

        /// <summary>
        /// Builds an in-memory app.config with storeid and the running server's base address as
        /// storeapiurl, and hands it to PCLAppConfig. Calling this again is how a test switches
        /// store, as the 1002 test does.
        /// </summary>
        void UseStore(string storeId)
        {
            var config = "<configuration><appSettings><add key=\"storeid\" value=\"" + storeId + "\" />"
                + "<add key=\"storeapiurl\" value=\"" + server.BaseAddress + "\" /></appSettings></configuration>";
            PCLAppConfig.ConfigurationManager.Initialise(new MemoryStream(Encoding.UTF8.GetBytes(config)));
        }

        [Fact]
        public void Controller_KeepsTheProfileUntilTheServerHasANewerOne()
        {
            // The first call fetches version 3. A second call with nothing changed returns the
            // very same object, so the stored profile is reused.
            var first = HomepageController.GetStoreDetails("1001");
            Assert.Equal(3, first.version);
            Assert.Equal("Welcome to Corner Pharmacy", first.homepage_title);
            Assert.Same(first, HomepageController.GetStoreDetails("1001"));

            // Editing the file behind the server raises the version to 4 and changes the title.
            // The next call must pick up the newer profile and still leave exactly one
            // StoreDetails for 1001.
            File.WriteAllText(dataFile, File.ReadAllText(dataFile).Replace("\"version\": 3", "\"version\": 4").Replace("Corner Pharmacy\"", "Corner Pharmacy and Clinic\""));
            var newer = HomepageController.GetStoreDetails("1001");

            Assert.Equal(4, newer.version);
            Assert.Equal("Welcome to Corner Pharmacy and Clinic", newer.homepage_title);
            Assert.Single(Realm.GetInstance().All<StoreDetails>(), d => d.store_id == "1001");
        }

        [Fact]
        public void Controller_UnknownStoreGivesNull()
        {
            // An id the server does not know gives null, not an exception.
            Assert.Null(HomepageController.GetStoreDetails("9999"));
        }

        [Fact]
        public void App_StoreApiNotAnsweringGetsTheHomeTabSayingSo()
        {
            // Stopping the server leaves the network up but the store API unreachable. App must
            // then show a single tab whose first label carries the error text.
            server.Stop();

            var tabs = (TabbedPage)new App().MainPage;

            // CrossConnectivity reports the machine's real state, so these App tests need its
            // network up.
            Assert.True(CrossConnectivity.Current.IsConnected, "needs the machine's network up");
            var home = (StackLayout)((ContentPage)Assert.Single(tabs.Children)).Content;
            Assert.Equal("There was a problem gathering store information, Please try again later", ((Label)home.Children[0]).Text);
        }

        [Fact]
        public void App_StoreWithSocialLinksGetsHomeStoreAndSocialTabs()
        {
            var tabs = (TabbedPage)new App().MainPage;

            Assert.True(CrossConnectivity.Current.IsConnected, "needs the machine's network up");
            Assert.Equal(new[] { "HOME", "STORE", "SOCIAL MEDIA" }, tabs.Children.Select(p => p.Title));
            var storeLayout = (StackLayout)((ContentPage)tabs.Children[1]).Content;
            // Store 1001 has social links and gets three tabs. Its store URL has no query string,
            // so inApp=true is added after ?. Store 1002 below already has ?lang=en, so
            // &inApp=true is added instead.
            Assert.Equal("https://shop.example/stores/1001/?inApp=true", ((UrlWebViewSource)((WebView)storeLayout.Children[0]).Source).Url);
        }

        [Fact]
        public void App_StoreWithoutSocialLinksGetsHomeAndStoreTabs()
        {
            UseStore("1002");
            var tabs = (TabbedPage)new App().MainPage;

            Assert.True(CrossConnectivity.Current.IsConnected, "needs the machine's network up");
            Assert.Equal(new[] { "HOME", "STORE" }, tabs.Children.Select(p => p.Title));
            var storeLayout = (StackLayout)((ContentPage)tabs.Children[1]).Content;
            Assert.Equal("https://shop.example/stores/1002?lang=en&inApp=true", ((UrlWebViewSource)((WebView)storeLayout.Children[0]).Source).Url);
        }

        [Fact]
        public void TappingTheInstagramIconOpensItOnTheSocialTab()
        {
            var tabs = (TabbedPage)new App().MainPage;
            Assert.True(CrossConnectivity.Current.IsConnected, "needs the machine's network up");
            // The view tree is walked by position. The home tab's first child is a ScrollView
            // whose StackLayout holds the icon row as its fourth child, and Instagram is the
            // second icon in that row. Any reordering of the home layout breaks these indices.
            var home = (ScrollView)((StackLayout)((ContentPage)tabs.Children[0]).Content).Children[0];
            var icons = (StackLayout)((StackLayout)home.Content).Children[3];
            var instagramIcon = icons.Children[1];

            ((TapGestureRecognizer)instagramIcon.GestureRecognizers[0]).SendTapped(instagramIcon);
            // Appearing is raised by hand on the page that is now current, so the social page runs
            // its appearing logic as it would on a device.
            tabs.CurrentPage.SendAppearing();

            Assert.Same(tabs.Children[2], tabs.CurrentPage);
            var browsers = ((StackLayout)((ContentPage)tabs.CurrentPage).Content).Children;
            // Of the four views on the social tab, only the third is visible after the tap.
            Assert.Equal(new[] { false, false, true, false }, browsers.Select(v => v.IsVisible));
        }
    }
}
