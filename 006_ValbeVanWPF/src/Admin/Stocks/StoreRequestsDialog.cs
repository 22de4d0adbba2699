/*
 * Dialog for viewing and deleting store requests for the current user's stores. Each store appears
 * twice in the combo box, once per Direction held in ListItem.GroupId, and the selected entry
 * decides whether requests are matched on FromStoreId or ToStoreId. All requests are fetched into
 * _requests and filtered in memory; removing or clearing goes to the repository and then
 * refetches.
 */
namespace ValbeVan.WPF.Admin.Stocks
{
	using FirstFloor.ModernUI.Windows.Controls;
	using ValbeVan.Entities;
	using ValbeVan.Repository;
	using System;
	using System.Collections.Generic;
	using System.Data.Linq;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	public partial class StoreRequestsDialog : ModernDialog
	{
		private enum Direction
		{
			from,
			to
		}

		private readonly Repository.Stocks _rep;
		private List<Data.StoreRequestView> _requests;

		public StoreRequestsDialog(Repository.Stocks rep)
		{
			this.InitializeComponent();
			this._rep = rep;

			List<Store> stores = this._rep.GetStores(App.CurrentUser).ToList();
			// For stores A and B the combo lists "Requests to A", "Requests to B", then "Requests
			// from A", "Requests from B"; both entries for a store share its store id as Id.
			List<ListItem> items = stores
			.Select(x => new ListItem()
			{
				Description = "Requests to " + x.Name,
				Id = x.StoreId,
				Key = x.Name,
				GroupId = (int)Direction.to
			})
			.ToList();

			items.AddRange(
				stores
				.Select(x => new ListItem()
				{
					Description = "Requests from " + x.Name,
					Id = x.StoreId,
					Key = x.Name,
					GroupId = (int)Direction.from
				}));

			// Loaded before SelectedIndex is set, because that selection raises
			// cmb_SelectionChanged and FilterList reads _requests.
			this._requests = this._rep.GetStoreRequests().ToList();
			this.cmb.ItemsSource = items;
			this.cmb.SelectedIndex = 0;
		}

		private void FilterList()
		{
			if (this.SelectedStore.GroupId == (int)Direction.from)
			{
				this.Requests = this._requests.Where(x => x.FromStoreId == this.SelectedStore.Id).ToList();
			}
			else
			{
				this.Requests = this._requests.Where(x => x.ToStoreId == this.SelectedStore.Id).ToList();
			}
		}

		private List<Data.StoreRequestView> Requests
		{
			set
			{
				this.lst.ItemsSource = null;
				this.lst.ItemsSource = value;
				CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
			}
		}

		private void RefreshList()
		{
			this._requests = this._rep.GetStoreRequests().ToList();
			this.FilterList();
		}

		private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				this.FilterList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private ListItem SelectedStore => (ListItem)this.cmb.SelectedItem;

		private void lmRemove_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (this.lst.SelectedIndex >= 0)
				{
					// Only the single SelectedItem is deleted, even when several rows are
					// selected.
					this._rep.DeleteStoreRequest(((Data.StoreRequestView)this.lst.SelectedItem).Id);
					RefreshList();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void lmClear_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Clears every request from or to the chosen store, according to the entry's
				// Direction.
				if (this.SelectedStore.GroupId == (int)Direction.from)
				{
					this._rep.ClearRequestsFromStore(this.SelectedStore.Id);
				}
				else
				{
					this._rep.ClearRequestsToStore(this.SelectedStore.Id);
				}

				RefreshList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}
}
