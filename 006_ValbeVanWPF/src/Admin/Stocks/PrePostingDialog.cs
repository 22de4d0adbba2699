/*
 * Modal dialog that asks which store a posting targets and whether to also transfer to stores and
 * to outlets. The constructor preselects a store and hides either checkbox the caller disallows.
 * The caller reads Store, TransferToStores and TransferToOutlets after a true DialogResult, which
 * Submit_Click sets only when a store is chosen.
 */
namespace ValbeVan.WPF.Admin.Stocks
{
	using FirstFloor.ModernUI.Windows.Controls;
	using ValbeVan.Data;
	using ValbeVan.Entities;
	using ValbeVan.Repository;
	using ValbeVan.WPF.Sales;
	using System;
	using System.Collections.Generic;
	using System.Data.Linq;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;

	public partial class PrePostingDialog : ModernDialog
	{
		public List<Store> _stores;
		public List<Outlet> _outlets;

		public PrePostingDialog(List<Store> stores, List<Outlet> outlets, bool allowStoreTransfer, bool allowOutletTransfer)
		{
			InitializeComponent();
			this._stores = stores;
			this._outlets = outlets;

			this.cmbStores.ItemsSource = stores;
			// A single store is chosen outright; with several, the one last used in
			// App.LastPurchaseStore is picked if present, otherwise none is, and Submit refuses
			// until the user picks one.
			this.cmbStores.SelectedIndex = stores.Count() == 1 ? 0 : -1;
			if (stores.Count() > 1)
			{
				// Select the default store 
				if (stores.Any(x => x.StoreId == App.LastPurchaseStore))
				{
					this.cmbStores.SelectedItem = ((List<Store>)this.cmbStores.ItemsSource).First(x => x.StoreId == App.LastPurchaseStore);
				}
			}

			if (!allowStoreTransfer)
			{
				this.chkAllowStoreTransfer.Visibility = Visibility.Collapsed;
				this.chkAllowStoreTransfer.IsChecked = false; // If the user is not allowed to post to store, then we'll automatically post to outlet
			}

			if (!allowOutletTransfer)
			{
				this.chkAllowOutletTransfer.Visibility = Visibility.Collapsed;
				// Hidden checkboxes are forced off so the matching property reports false.
				this.chkAllowOutletTransfer.IsChecked = false;
			}

			this.Buttons = new[]
			{
				new Button() { Content = "Submit", IsDefault = true }
			};

			this.Buttons.First().Click += Submit_Click;
		}

		public Store Store
		{
			get { return (Store)this.cmbStores.SelectedItem; }
		}

		/// <summary>
		/// If checked, the user wants to post to both stores and outlets. 
		/// Otherwise, just for outlets
		/// </summary>
		public bool TransferToStores
		{
			get
			{
				return this.chkAllowStoreTransfer.IsChecked.Value;
			}
		}

		public bool TransferToOutlets
		{
			get
			{
				return this.chkAllowOutletTransfer.IsChecked.Value;
			}
		}

		/// <summary>
		/// Messages are gathered and joined by newlines into one alert; on success the chosen store
		/// becomes the preselected one for the next dialog.
		/// </summary>
		private void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var exceptions = new List<string>();
				if (this.cmbStores.SelectedIndex < 0)
				{
					exceptions.Add("Please select a store from the list");
				}

				if (exceptions.Count > 0)
				{
					throw new InvalidOperationException(string.Join(Environment.NewLine, exceptions));
				}

				App.LastPurchaseStore = this.Store.StoreId;
				this.DialogResult = true;
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}
}
