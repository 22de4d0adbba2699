/*
 * Lists outlet transfers in a view that switches between the pending queue and a set of date
 * ranges, then narrows the rows by a free-text search. RefreshList fetches from the Stocks
 * repository into _allTransfers, ApplySearch filters that cached list into the ListView through
 * Models, and header clicks reorder what is shown. The context actions open a transfer's items,
 * queue selected transfers again for sync, or resolve them, and the last two reload afterwards.
 * Search edits only refilter the cached list, while filter changes, reset and refresh go back to
 * the repository.
 */
namespace ValbeVan.WPF.Admin.Stocks
{
	using ValbeVan.Common.Enums;
	using ValbeVan.Data;
	using ValbeVan.Entities;
	using ValbeVan.Enums;
	using ValbeVan.Repository;
	using ValbeVan.WPF.Customs;
	using ValbeVan.WPF.Reports.Inventory;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using OutletTransferView = ValbeVan.Entities.OutletTransferView;

	public partial class PendingTransfers : UserControl
	{
		/// <summary>
		/// Sentinel id for the pending list; it has no case in GetSelectedDateRange, so RefreshList
		/// branches on it instead.
		/// </summary>
		private const int PendingFilterId = -1;
		private readonly Repository.Stocks _rep = new Repository.Stocks();

		/// <summary>
		/// Sort column and direction from the last header click, passed by reference to
		/// Common.OrderGridView so it can update them between clicks.
		/// </summary>
		private bool _descending;
		private string _path = string.Empty;
		/// <summary>
		/// Unfiltered result of the last fetch; ApplySearch always filters from this, so clearing
		/// the search restores every fetched row without another query.
		/// </summary>
		private List<OutletTransferView> _allTransfers = new List<OutletTransferView>();
		private int _currentFilterId = PendingFilterId;

		public PendingTransfers()
		{
			InitializeComponent();

			if (App.CurrentUser.HasRole(Roles.OutletTransferWrite))
			{
				this.lmResend.Visibility = Visibility;
			}

			// Index 0 is the pending entry, so the control opens on the pending list.
			this.cmbTransferFilter.ItemsSource = GetTransferFilters();
			this.cmbTransferFilter.SelectedIndex = 0;
		}

		/// <summary>
		/// Ids here must match the cases in GetSelectedDateRange; an id with no case there yields a
		/// null range for GetOutletTransfers.
		/// </summary>
		private static List<ListItem> GetTransferFilters()
		{
			return new List<ListItem>
			{
			  new ListItem(PendingFilterId, "Pending List"),
			  new ListItem(1, DateRanges.Today.Name),
			  new ListItem(2, DateRanges.Yesterday.Name),
			  new ListItem(3, DateRanges.ThisWeek.Name),
			  new ListItem(4, DateRanges.ThisMonth.Name),
			  new ListItem(6, DateRanges.ThisYear.Name),
			  new ListItem(7, DateRanges.LastWeek.Name),
			  new ListItem(8, DateRanges.LastMonth.Name),
			  new ListItem(12, DateRanges.Last7Days.Name),
			  new ListItem(13, DateRanges.Last30Days.Name),
			};
		}

		protected List<OutletTransferView> Models
		{
			get => (List<OutletTransferView>)this.lst.ItemsSource;
			// Clearing ItemsSource first makes the ListView rebind even when the same list
			// instance is assigned again; Refresh then rebuilds its default view.
			set
			{
				this.lst.ItemsSource = null;
				this.lst.ItemsSource = value;
				CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
			}
		}

		private void this_loaded(object sender, RoutedEventArgs e)
		{
			this.RefreshList();
		}

		private void RefreshList()
		{
			try
			{
				if (this._currentFilterId == PendingFilterId)
				{
					this._allTransfers = this._rep.GetPendingOutletTransfers().ToList();
				}
				else
				{
					this._allTransfers = this._rep.GetOutletTransfers(this.GetSelectedDateRange()).ToList();
				}

				this.ApplySearch();
				this.lst.Focus();
			}
			catch { }
		}

		private DateRanges GetSelectedDateRange()
		{
			switch (this._currentFilterId)
			{
				case 1:
					return DateRanges.Today;
				case 2:
					return DateRanges.Yesterday;
				case 3:
					return DateRanges.ThisWeek;
				case 4:
					return DateRanges.ThisMonth;
				case 6:
					return DateRanges.ThisYear;
				case 7:
					return DateRanges.LastWeek;
				case 8:
					return DateRanges.LastMonth;
				case 12:
					return DateRanges.Last7Days;
				case 13:
					return DateRanges.Last30Days;
				default:
					return null;
			}
		}

		private void ApplySearch()
		{
			// Matching is case-insensitive because both the text and each field are lowered, so
			// "abc" matches a transfer number "ABC-12"; an empty box keeps the whole fetched list.
			string searchText = this.txtSearch.Text?.ToLower() ?? string.Empty;
			List<OutletTransferView> filteredData = this._allTransfers;

			if (!string.IsNullOrEmpty(searchText))
			{
				filteredData = this._allTransfers
					.Where(x =>
						(x.TransferNo.ToLower().Contains(searchText)) ||
						(x.OriginatingOutlet.ToLower().Contains(searchText)) ||
						(x.DestinationOutlet.ToLower().Contains(searchText)) ||
						(x.Status.ToLower().Contains(searchText)) ||
						(x.Username.ToLower().Contains(searchText))
					)
					.ToList();
			}

			this.Models = filteredData;
		}

		private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref this._path, ref this._descending);
		}

		private void cmbTransferFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				ListItem selectedItem = this.cmbTransferFilter.SelectedItem as ListItem;
				// With nothing selected the view falls back to the pending list.
				this._currentFilterId = selectedItem == null ? PendingFilterId : selectedItem.Id;
				this.RefreshList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void txtSearch_OnTextChanged(object sender, string e)
		{
			try
			{
				this.ApplySearch();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void btnReset_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// If the index was not already 0, this raises the selection handler, which reloads
				// as well; the explicit RefreshList below covers the case where it already was 0.
				this.cmbTransferFilter.SelectedIndex = 0;
				this.txtSearch.Text = string.Empty;
				this.RefreshList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void lmView_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (this.lst.SelectedIndex >= 0)
				{
					OutletTransferView model = (OutletTransferView)this.lst.SelectedItem;
					StockDetailsDialog dlg = new StockDetailsDialog(Repository.Report.GetTransferItems(model.TransferId).Select(x => new StockDetailsItem(x)), string.Format("Transfer from {0} to {1} at {2:dd MMM yyy HH:mm}", model.OriginatingOutlet, model.DestinationOutlet, model.Date), "OUTLET TRANSFER - #" + model.TransferNo);
					dlg.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void lmResend_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (this.lst.SelectedIndex >= 0)
				{
					// The selection is copied to a list first, and each transfer is synced with
					// its own single-id request.
					foreach (OutletTransferView item in this.lst.SelectedItems.Cast<OutletTransferView>().ToList())
					{
						// Received transfers, or ones that already have a queued transfer query,
						// are skipped so none is queued twice.
						if (item.StatusId != (int)TransferStatus.Received && !Shared.TransferQueryExist(item.TransferNo))
						{
							Shared.SyncGenerator.GenerateTransferCommand(this._rep.GetTransferForSync(new[] { item.TransferId }));
						}
					}

					// This message shows even when every selected transfer was skipped.
					App.Alert("The selected transfers have been resent");
					this.RefreshList();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void lmResolve_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (this.lst.SelectedIndex >= 0)
				{
					List<OutletTransferView> model = this.lst.SelectedItems.Cast<OutletTransferView>().ToList();
					// One pending transfer rejects the whole selection, and nothing is
					// resolved.
					if (model.Any(x => x.StatusId == (int)TransferStatus.Pending))
					{
						throw new InvalidOperationException("You can only resolve a transfer that has been sent or downloaded");
					}

					this._rep.ResoveTransfers(model);
					this.RefreshList();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void lmRefresh_Click(object sender, RoutedEventArgs e)
		{
			this.RefreshList();
		}

		private void this_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// 75 units are kept for the controls outside the list; Math.Max stops a small window,
			// say 60 high, from setting a negative Height, which WPF rejects.
			this.lst.Height = Math.Max(0, this.ActualHeight - 75);
		}
	}
}
