using System.Collections.Generic;
using Xamarin.Forms;

namespace ValbeVan
{
	public partial class App : Application
	{
	    public App ()
		{
			InitializeComponent();
			List<string> links = new List<string>();

			bool hasSocial = false;
			string storeId = PCLAppConfig.ConfigurationManager.AppSettings["storeid"];
			// Connectivity is read once here, so the tab set chosen below stays fixed even if the
			// connection changes later.
			bool connected = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
			Models.StoreDetails storedetails = new Models.StoreDetails();
			// Offline, no server call is made and storedetails stays the empty default, so only
			// the home tab is shown.
			if (connected == true)
			{
				//Get details from the server for this store
				storedetails = Controllers.HomepageController.GetStoreDetails(storeId);
			}
			// Details that could not be loaded (null) show only the home tab, which says so, as offline does.
			if (connected == true && storedetails != null)
			{
				//Get any social medai links for the store

				if (!string.IsNullOrEmpty(storedetails.facebook_url))
				{
					links.Add(storedetails.facebook_url);
				}
				if(!string.IsNullOrEmpty(storedetails.twitter_url))
				{
					links.Add(storedetails.twitter_url);
				}

				if (!string.IsNullOrEmpty(storedetails.instagram_url))
				{
					links.Add(storedetails.instagram_url);
				}
				//Check if there are  valid social medai links
				if (links.Count > 0)
				{
					// Any one non-empty link, e.g. only an Instagram URL, is enough to add the
					// social tab.
					hasSocial = true;
				}


				// Tabs appear in the order added: home, browser, then social.
				if (hasSocial)
				{
					//Set main page 
					MainPage = new TabbedPage { BarBackgroundColor = Color.FromHex("#ff6600"), BarTextColor = Color.FromHex("#ffffff") };
					((TabbedPage)this.MainPage).Children.Add(new Views.Homepage());
					((TabbedPage)this.MainPage).Children.Add(new Views.InAppBrowser());
					((TabbedPage)this.MainPage).Children.Add(new Views.SocialBrowser());
				}
				else
				{
					//Set main page 
					MainPage = new TabbedPage { BarBackgroundColor = Color.FromHex("#ff6600"), BarTextColor = Color.FromHex("#ffffff") };
					((TabbedPage)this.MainPage).Children.Add(new Views.Homepage());
					((TabbedPage)this.MainPage).Children.Add(new Views.InAppBrowser());
				}
			}
			else
			{
				//Set main page 
				MainPage = new TabbedPage { BarBackgroundColor = Color.FromHex("#ff6600"), BarTextColor = Color.FromHex("#ffffff") };
				((TabbedPage)this.MainPage).Children.Add(new Views.Homepage());
			}
		
		  
		}

		protected override void OnStart ()
		{
		}

		protected override void OnSleep ()
		{
		}

		protected override void OnResume ()
		{
		}
	}
}
