/*
 * Shows coupons in a list view that is filled from a modal filter dialog, printed, or opened into
 * the journal behind a coupon. The last accepted filter values are kept in fields: date range,
 * search text, customer and status selections. Each reopening of the dialog starts from them, and
 * only an accepted dialog replaces the list. Column-header clicks re-sort the loaded list through
 * Common.OrderGridView. Printing and detail viewing both read whatever the list currently holds.
 */
namespace ValbeVan.WPF.Reports.Transactors
{
    using ValbeVan.Data;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using ValbeVan.WPF.Reports.Inventory;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for Coupons.xaml
    /// </summary>
    public partial class Coupons : UserControl
    {
        /// <summary>
        /// Index of the last accepted status selection. Together with cindex it is fed back into
        /// the dialog's combo boxes, so it assumes the lists come back in the same order.
        /// </summary>
        private int status = 0;
        private int cindex = 0;
        private ListItem customer;

        /// <summary>
        /// Sort state that persists between header clicks and is passed by ref so
        /// Common.OrderGridView can update it for the next click.
        /// </summary>
        bool _descending = false;
        string _path = string.Empty;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is loaded until the first accepted filter, so there is nothing to sort
            // before then.
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        /// <summary>
        /// The default range covers the last month up to the moment the control is created.
        /// </summary>
        DateTime from = DateTime.Now.AddMonths(-1);
        DateTime to = DateTime.Now;
        string q = string.Empty;

        public Coupons()
        {
            InitializeComponent();
        }

        protected List<CouponView> Models
        {
            get { return (List<CouponView>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first makes the list rebind even if the same list instance
                // is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var filter = new CouponsFilter();
                var customers = Report.GetCustomers().ToList();
                filter.Customers = customers;
                // With a saved search text, the dialog's own Search fills the customer combo.
                // Otherwise it gets the full customer list.
                if (!string.IsNullOrEmpty(q))
                {
                    filter.txtQ.Text = q;
                    filter.Search(this, null);
                }
                else
                    filter.cmbCustomers.ItemsSource = filter.Customers;
                filter.cmbStatus.ItemsSource = Report.GetCouponStatus();
                filter.txtFrom.SelectedDate = from;
                filter.txtTo.SelectedDate = to;
                // On an empty customer list First throws, and the catch below reports it.
                if (customer == null) customer = customers.First();
                filter.cmbCustomers.SelectedIndex = cindex;
                filter.cmbStatus.SelectedIndex = status;
                filter.ShowDialog();
                if (filter.DialogResult.Value)
                {
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    q = filter.txtQ.Text;
                    customer = (ListItem)filter.cmbCustomers.SelectedItem;
                    cindex = filter.cmbCustomers.SelectedIndex;
                    status = filter.cmbStatus.SelectedIndex;
                    // The query uses the Id of the chosen customer and status items, not their
                    // indices.
                    Models = Report.GetCoupons(from, to, ((ListItem)filter.cmbCustomers.SelectedItem).Id, ((ListItem)filter.cmbStatus.SelectedItem).Id);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
            
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The numeric Uid of the clicked menu item selects the print mode. If no list is
                // loaded yet, Models is null and the failure is reported through App.Alert.
                Common.Print("Coupons", Models.Select(x => new ReportData
                {
                    Date = x.EnteredOn,
                    Code = x.Code,
                    FullName = x.FullName,
                    Cumulative = x.RawValue,
                    Amount = x.Value,
                    Status = x.Status,
                    RedeemedOn = (x.RedeemedOn.HasValue) ? x.RedeemedOn.Value.ToString("dd-MMM-yyy HH:mm") : string.Empty,
                    Staff = x.Staff,
                    Authourization = x.AuthorizedBy,
                    Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to),
                    ReceiptNo = x.ReceiptNo,
                }), (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
            }
            catch (Exception ex) { App.Alert(ex.Message); }

        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var selected = (CouponView)lst.SelectedItem;
                    // Coupons without a journal (JournalId 0 or less) open nothing.
                    if (selected.JournalId > 0)
                    {
                        var wnd = new InvoicesDetails(Report.GetJournal(selected.JournalId));
                        wnd.ShowDialog();
                    }
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This reserves 108 pixels for the rest of the layout and is clamped at zero. For
            // example, 400 gives 292 and 80 gives 0.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
