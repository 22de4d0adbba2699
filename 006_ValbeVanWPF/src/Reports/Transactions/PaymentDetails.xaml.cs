/*
 * Shows payment rows for a chosen filter as a sortable list, with a totals line, and sends them to
 * print or Excel. The filter choices are kept in fields: the date range, one selected index per
 * combo box and the receipt text. This lets the dialog reopen with the last choices. Confirming
 * the dialog loads rows from Repository.Report.GetPayments and assigns them to Models. The Models
 * setter rebinds the list and rebuilds the totals text. Header clicks and Print both work on
 * whatever Models currently holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;
using Dev_C_Sharp;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using PaymentView = ValbeVan.Entities.PaymentView;
using ListItem = ValbeVan.Entities.ListItem;
using FirstFloor.ModernUI;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Reports.Transactions
{
    /// <summary>
    /// Interaction logic for PaymentDetails.xaml
    /// </summary>
    public partial class PaymentDetails : UserControl
    {
        /// <summary>
        /// The default range runs from midnight today to midnight tomorrow.
        /// </summary>
        private DateTime from = DateTime.Now.Date;
        private DateTime to = DateTime.Now.AddDays(1).Date;
        /// <summary>
        /// These are positions in the filter dialog's combo boxes, not ids; 0 selects each box's
        /// first item.
        /// </summary>
        private int type, customer, pos, staff, payment;
        private string receipt = "";
        /// <summary>
        /// Holds the property path of the last sorted column, compared with the next click to
        /// decide the direction.
        /// </summary>
        private string Path = string.Empty;
        private bool Descending;

        public PaymentDetails()
        {
            InitializeComponent();
            Shared.NormalizeReceipts();
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var headerClicked = (GridViewColumnHeader)sender;
                // The clicked column must use a Binding as its DisplayMemberBinding; other columns
                // throw here and end in the alert.
                var path = ((Binding)headerClicked.Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column again flips the direction; a new column starts
                // ascending. For example, Amount sorts ascending, Amount again sorts descending,
                // then Date sorts ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = path;

                // Each value is read by reflection on the row's runtime type, and the sorted copy
                // goes through the Models setter, so the totals are rebuilt too. While no rows
                // have been loaded, Models is null and this ends in the alert.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList() :
                    Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        protected List<PaymentView> Models
        {
            get { return (List<PaymentView>)lst.ItemsSource; }
            set
            {
                // Clearing first forces a real rebind even when the same list instance is assigned
                // again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtTotal.Text = string.Empty;
                txtTotal.Text = $"Total Amount: {value.Sum(x => x.Amount):N2} ";
                // Rows are grouped by type into per-type totals; Distinct compares the anonymous
                // objects by value, so repeated types collapse. For example, Cash 100, Cash 50 and
                // Card 20 give "Cash: 150.00 Card: 20.00".
                var distinct = (from x in value select new { x.TypeId, x.Type, Total = value.Where(o => o.TypeId == x.TypeId).Sum(a => a.Amount) }).Distinct();
                foreach ( var x in distinct ) {
                    txtTotal.Text += $"{x.Type}: {x.Total:N2} ";
                }

                txtTotal.Text += $" Transaction Amount: {value.Sum(x => x.TransactionAmount):N2}";
                txtTotal.Text += $" Transaction Cash: {value.Sum(x => x.TransactionCash):N2}";
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                DetailsFilter filter = new DetailsFilter();
                // The item sources are loaded before the stored indexes are applied, because
                // SelectedIndex refers to these items.
                filter.cmbCustomers.ItemsSource = Repository.Report.GetTransactors();
                filter.cmbPOS.ItemsSource = Repository.Report.GetPointOfSales();
                filter.cmbPayments.ItemsSource = Repository.Report.GetPaymentType();
                filter.cmbTypes.ItemsSource = Repository.Report.GetJournalTypes();
                filter.cmbStaff.ItemsSource = Repository.Report.GetStaffs();
                // Dates travel through the text boxes as strings and are parsed back with
                // Convert.ToDateTime, both using the current culture.
                filter.txtFrom.Text = from.ToString();
                filter.txtTo.Text = to.ToString();
                filter.cmbCustomers.SelectedIndex = customer;
                filter.cmbPOS.SelectedIndex = pos;
                filter.cmbPayments.SelectedIndex = payment;
                filter.cmbTypes.SelectedIndex = type;
                filter.cmbStaff.SelectedIndex = staff;
                filter.txtQ.Text = receipt;
                filter.ShowDialog();
                // Only a true dialog result applies the new filter and reloads the rows.
                if ( filter.DialogResult.Value )
                {
                    from = Convert.ToDateTime(filter.txtFrom.Text);
                    to = Convert.ToDateTime(filter.txtTo.Text);
                    type = filter.cmbTypes.SelectedIndex;
                    customer = filter.cmbCustomers.SelectedIndex;
                    pos = filter.cmbPOS.SelectedIndex;
                    staff = filter.cmbStaff.SelectedIndex;
                    payment = filter.cmbPayments.SelectedIndex;
                    receipt = filter.txtQ.Text;
                    // Each combo box needs a selected ListItem, whose Id is passed to the query;
                    // the receipt text is passed as typed.
                    Models = Repository.Report.GetPayments(from, to, (filter.cmbTypes.SelectedItem as ListItem).Id, (filter.cmbCustomers.SelectedItem as ListItem).Id,
                        (filter.cmbStaff.SelectedItem as ListItem).Id, (filter.cmbPOS.SelectedItem as ListItem).Id, (filter.cmbPayments.SelectedItem as ListItem).Id, filter.txtQ.Text).ToList();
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
                // The menu item's Uid holds the numeric PrintMode value.
                var opt = (PrintMode)Convert.ToInt16((sender as MenuItem).Uid);
                var filter = $"{from:MMM dd, yyy} to {to:MMM dd, yyy}";
                if ( opt == PrintMode.ExportToExcel )
                {
                    // Excel receives the raw rows with the range label, and the print mapping
                    // below is skipped.
                    Common.ExportToExcel(Models, filter, null);
                    return;
                }
                // Type fills both Type and JournalType, and every row carries the same range label
                // as Filter.
                Common.Print("PaymentDetails", Models.Select(x => new ReportData
                {
                    Date = x.Date,
                    Type = x.Type,
                    Reference = x.Ref,
                    Description = x.Description,
                    Amount = x.Amount,
                    Cash = x.Cash,
                    ReceiptNo = x.ReceiptNo,
                    JournalType = x.Type,
                    TransactionAmount = x.TransactionAmount,
                    TransactionCash = x.TransactionCash,
                    Transactor = x.Transactor,
                    Staff = x.Staff,
                    POS = x.PointOfSale,
                    Filter = filter
                }), opt, PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the control's height, less a fixed allowance for the header and
            // totals area; below that allowance the height stays 0.
            lst.Height = Math.Max(0, ActualHeight - 110);
        }
    }
}
