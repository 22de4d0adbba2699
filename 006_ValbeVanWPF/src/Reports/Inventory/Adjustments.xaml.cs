/*
 * Shows stock adjustment rows with per-type value totals, column sorting and printing. Rows arrive
 * only when the AdjustmentsFilter dialog is confirmed. Filter then fetches them through Report,
 * narrows them by location and assigns them to Models, whose setter rebinds the list and rebuilds
 * the totals. Sorting and Print read the current rows back through Models. The filter fields keep
 * the last confirmed choices for the next time the dialog opens.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using StockAdjustmentView = ValbeVan.Data.StockAdjustmentView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for Adjustments.xaml
    /// </summary>
    public partial class Adjustments : UserControl
    {
        /// <summary>
        /// Sorts by the clicked column's binding path through reflection, so the path must name a
        /// property directly on StockAdjustmentView. Otherwise GetProperty returns null and the
        /// resulting error goes to App.Alert.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader column_header = (GridViewColumnHeader)sender;
                string path = (column_header.Column.DisplayMemberBinding as System.Windows.Data.Binding).Path.Path;
                // Clicking the column sorted last flips the direction, and any other column starts
                // ascending. So clicking Date, Date, then Store gives ascending, then descending,
                // then ascending by Store.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    Descending = !Descending;
                else
                    Descending = false;
                this.Path = path;
                this.Models = Descending
                    ? this.Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList()
                    : this.Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        DateTime from = DateTime.Now, to = DateTime.Now;
        /// <summary>
        /// Only locationId starts at -1. The index fields start at 0, so each combo opens on its
        /// first item the first time the dialog is shown.
        /// </summary>
        int staff, type, store, stockType, locationGroup, locationId = -1;
        string Path = string.Empty;
        bool Descending;
        public Adjustments()
        {
            InitializeComponent();
        }

        protected List<StockAdjustmentView> Models
        {
            get { return lst.ItemsSource as List<StockAdjustmentView>; }
            set
            {
                // Clearing ItemsSource first forces a rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtAmount.Text = string.Empty;
                // Builds one entry per distinct TypeId and Type pair, summing Value over that
                // type's rows. For example, two rows of one type worth 10 and 5.5 give its name
                // followed by 15.50.
                foreach (var adjustmentType in value.Select(x => new { x.TypeId, x.Type }).Distinct())
                    txtAmount.Text += string.Format("{1}: {0:N2} ", value.Where(x => x.TypeId == adjustmentType.TypeId).Sum(x => x.Value), adjustmentType.Type);
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new AdjustmentsFilter();
                dialog.cmbStaff.ItemsSource = Report.GetUsers();
                dialog.cmbTypes.ItemsSource = Report.GetAdjustmentTypes();
                dialog.cmbStore.ItemsSource = Report.GetStores();
                dialog.cmbStockTypes.ItemsSource = Report.GetStockTypes(StockTypes.StockIn, StockTypes.Sales);
                dialog.cmbLocationGroups.ItemsSource = Report.GetLocationGroups();
                dialog.Locations = Report.GetLocations();
                // Lists are assigned before the saved indexes are set, and the group index is set
                // before LoadLocations, which reads the selected group to decide which locations
                // to offer.
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                dialog.cmbStaff.SelectedIndex = staff;
                dialog.cmbTypes.SelectedIndex = type;
                dialog.cmbStore.SelectedIndex = store;
                dialog.cmbStockTypes.SelectedIndex = stockType;
                dialog.cmbLocationGroups.SelectedIndex = locationGroup;
                dialog.LoadLocations(locationId);
                dialog.ShowDialog();

                if (dialog.DialogResult == true)
                {
                    // Combo positions are saved rather than ids, so restoring them relies on the
                    // lookups keeping their order. The location is saved by id because its list is
                    // rebuilt for each group.
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    staff = dialog.cmbStaff.SelectedIndex;
                    type = dialog.cmbTypes.SelectedIndex;
                    store = dialog.cmbStore.SelectedIndex;
                    stockType = dialog.cmbStockTypes.SelectedIndex;
                    locationGroup = dialog.cmbLocationGroups.SelectedIndex;
                    locationId = (dialog.cmbLocations.SelectedItem as ListItem).Id;
                    // Staff, store, type and stock type are passed to GetAdjustments as ids.
                    // Location group and location are filtered here in memory, where a negative id
                    // keeps every row.
                    this.Models = Report.GetAdjustments(from, to,
                        (dialog.cmbStaff.SelectedItem as ListItem).Id,
                        (dialog.cmbStore.SelectedItem as ListItem).Id,
                        (dialog.cmbTypes.SelectedItem as ListItem).Id,
                        (dialog.cmbStockTypes.SelectedItem as ListItem).Id)
                        .Where(x => (dialog.cmbLocationGroups.SelectedItem as ListItem).Id < 0 || x.CurrentLocationGroupId == (dialog.cmbLocationGroups.SelectedItem as ListItem).Id)
                        .Where(x => locationId < 0 || x.CurrentLocationId == locationId).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid must hold a number, which is parsed as Int16 and cast to
                // PrintMode. Each row's filter caption carries the confirmed date range.
                Common.Print("Adjustments", this.Models.Select(x => new ReportData
                {
                    Date = x.Date,
                    Product = x.Description,
                    Manufacturer = x.Manufacturer,
                    Category = x.Category,
                    Code = x.Code,
                    StockIn = x.StockIn,
                    StockOut = x.StockOut,
                    Price = x.Price,
                    Gross = x.Value,
                    Store = x.Store,
                    Location = x.CurrentLocation,
                    LocationGroup = x.CurrentLocationGroup,
                    Type = x.Type,
                    StockType = x.StockType,
                    Description = x.Remarks,
                    Staff = x.Staff,
                    Filter = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to)
                }), (PrintMode)Convert.ToInt16((sender as MenuItem).Uid), PrintOrientations.Landscape, PrintSize.A5_Small);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 108 units shorter than the control, clamped at zero so the height is
            // never negative.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
