/*
 * Shows incentive records (stock rewards and samples) in a ListView with a running totals line.
 * The Filter handler reopens a SalesFilter dialog with the last accepted choices, and after OK it
 * stores them, picks a title and loads rows from Report.GetIncentives into Models. The Models
 * setter rebinds the list and rebuilds the totals. Header clicks, Print and ViewDetails all work
 * on the rows currently held in Models.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Reports.SalesReport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for Incentives.xaml
    /// </summary>
    public partial class Incentives : UserControl
    {
        /// <summary>
        /// Date range for the report. The constructor sets it from today's midnight to tomorrow's
        /// midnight, each accepted filter replaces it, and Print shows it in the heading.
        /// </summary>
        private DateTime from;
        private DateTime to;
        /// <summary>
        /// Indices of the dialog's combo boxes, kept so the next Filter call can reopen the dialog
        /// on the same choices. The query itself uses the dialog's Ids.
        /// </summary>
        private int filterList;
        private int staff = 0;
        private int transactor;
        private int store = 0;
        private int type;
        /// <summary>
        /// Item filter and search text from the last accepted dialog, handed back to it on the next
        /// open.
        /// </summary>
        private List<int> filterItems;
        private string q;

        /// <summary>
        /// Heading chosen by SetTitle from the type filter. It stays empty until a filter is
        /// accepted and is printed in upper case.
        /// </summary>
        private string _title = "";
        protected List<IncentiveView> Models
        {
            get { return (List<IncentiveView>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first makes the ListView rebind even when the same list
                // instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                // Received sums only positive values and Sent only negative ones, so Sent shows as
                // a negative figure; e.g. values 50, -20, 30 give Received 80.00, Sent -20.00,
                // Total 60.00, No of Records 3.
                txtTotals.Text = string.Format("Received: {0:N2}  ", value.Where(x => x.Value > 0).Sum(x => x.Value));
                txtTotals.Text += string.Format("Sent: {0:N2}  ", value.Where(x => x.Value < 0).Sum(x => x.Value));
                txtTotals.Text += string.Format("Total: {0:N2}  ", value.Sum(x => x.Value));
                txtTotals.Text += string.Format("No of Records: {0:N0}", value.Count());
            }
        }

        /// <summary>
        /// Binding path of the column sorted last and the direction of that sort, both read and
        /// updated by the header click handler.
        /// </summary>
        private string Path = string.Empty;
        private bool Descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader gridViewColumnHeader = sender as GridViewColumnHeader;
                // The sort key is the property named by the column's DisplayMemberBinding; a
                // column without such a binding fails here and the error goes to App.Alert.
                var path = ((Binding)gridViewColumnHeader.Column.DisplayMemberBinding).Path.Path;

                // Clicking the same column again flips the direction, while another column starts
                // ascending; e.g. clicking Value, Value, Staff sorts Value ascending, Value
                // descending, then Staff ascending.
                if (Path.Equals(path, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = path;
                // Each row's property is read by reflection, and the sorted copy is assigned
                // through Models so the totals line is rebuilt too.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(Path).GetValue(o, null)).ToList() : Models.OrderBy(o => o.GetType().GetProperty(Path).GetValue(o, null)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public Incentives()
        {
            InitializeComponent();

            from = DateTime.Now.Date;
            to = DateTime.Now.Date.AddDays(1);

            filterItems = new List<int>();
            q = string.Empty;
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                SalesFilter dialog = new SalesFilter("Stock Filter");
                dialog.SetForIncentives(from, to,filterList, store, staff, transactor, type, filterItems, q);

                dialog.ShowDialog();

                // Only an accepted dialog changes state; cancelling keeps the previous filter and
                // rows.
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    filterList = dialog.cmbListModes.SelectedIndex;
                    staff = dialog.cmbStaff.SelectedIndex;
                    transactor = dialog.cmbTransactor.SelectedIndex;
                    store = dialog.cmbStore.SelectedIndex;
                    type = dialog.cmbType.SelectedIndex;
                    filterItems = dialog.FilterItems;
                    q = dialog.SearchText;

                    SetTitle(dialog.TypeId);

                    // The query takes the dialog's resolved Ids and item list, while the indices
                    // saved above only restore the dialog.
                    Models = Report.GetIncentives(from, to, dialog.FilterList, dialog.FilterItems, dialog.StaffId, dialog.TransactorId, dialog.StoreId, dialog.TypeId).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void SetTitle(int typeId)
        {
            // Type 0 gives the reward title, 1 the samples title, and any other value the combined
            // title.
            switch (typeId)
            {
                case 0:
                    _title = "Stock Reward Report";
                    break;

                case 1:
                    _title = "Samples Report";
                    break;

                default:
                    _title = "Stock Reward & Samples Report";
                    break;
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each row becomes a ReportData record carrying the shared title and date caption.
                // The clicked MenuItem's Uid must hold a number, which is cast to PrintMode.
                Common.Print("Incentives", this.Models.Select(x => new ReportData()
                {
                    Date = x.EnteredOn,
                    ReceiptNo = x.No,
                    Staff = x.Staff,
                    Description = x.Remarks,
                    Amount = x.Value,
                    Supplier = x.Transactor,
                    Store = x.Store,
                    Title = _title.ToUpper(),
                    Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to)
                }), (PrintMode)Convert.ToInt16((((MenuItem)sender).Uid)), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing without a selection. Otherwise it loads the selected incentive's
                // items by its Id and shows them with a caption of remarks, date and who entered
                // them.
                if (lst.SelectedIndex >= 0)
                {
                    IncentiveView incentive = (IncentiveView)lst.SelectedItem;
                    StockDetailsDialog details = new StockDetailsDialog(Report.GetIncentiveItems(incentive.Id).Select(x => new StockDetailsItem(x)), $"{incentive.Remarks} on {incentive.EnteredOn:dd MMM yyy} by {incentive.EnteredBy}", $"Stock Reward Details - {incentive.No}");
                    details.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 97 pixels are left for the rest of the layout, and Math.Max keeps the height from
            // going negative; e.g. an ActualHeight of 80 gives 0.
            lst.Height = Math.Max(0, this.ActualHeight - 97);
        }
    }
}
