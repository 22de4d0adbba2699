/*
 * Shows a filtered list of transactions with a running summary of totals, and lets the user sort,
 * print, export or open the journal behind a selected row. Filter opens a DetailsFilter dialog
 * preloaded with the last choices, stores what the user accepts in the fields, and loads matching
 * rows from Report.GetTransactions into Models. The Models setter rebinds the list and rebuilds
 * the totals text. Sorting and printing read Models back from the list's ItemsSource, so they act
 * on whatever the last filter loaded.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using ValbeVan.WPF.Reports.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Transactions
{
    /// <summary>
    /// Interaction logic for Details.xaml
    /// </summary>
    public partial class Details : UserControl
    {
        /// <summary>
        /// The default range runs from today's midnight to the next midnight; these values are what
        /// the first filter dialog shows.
        /// </summary>
        DateTime from = DateTime.Now.Date, to = DateTime.Now.AddDays(1).Date;
        /// <summary>
        /// These hold combo box selected indexes, not ids, so the dialog can be restored by
        /// position; receipt keeps the search text.
        /// </summary>
        int type, customer, pos, staff, payment; string receipt = "";

        private readonly string _title = "Transaction Details";
        /// <summary>
        /// _path and _descending carry the current sort column and direction from one header click
        /// to the next through the ref parameters of Common.OrderGridView.
        /// </summary>
        string _path = string.Empty; bool _descending;
        /// <summary>
        /// The sorted result goes back through Models, so the totals are rebuilt as well.
        /// </summary>
        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e) { if (Models == null) return; Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending); }
        public Details()
        {
            InitializeComponent();
            Shared.NormalizeReceipts();
        }

        protected List<RPTTransaction> Models
        {
            get => lst.ItemsSource as List<RPTTransaction>;
            set
            {
                // Clearing ItemsSource first forces a rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtAmount.Text = string.Empty; txtAmount.Text = $"Cash Account: {value.Sum(x => x.Cash):N2} ";

                // Each type is labelled by its first row. Example: TypeId 1 rows "Sale" with
                // amounts 10 and 5, plus a TypeId 2 "Refund" row of 3, add "Sale: 15.00 Refund:
                // 3.00".
                foreach (var typeId in value.Select(x => x.TypeId).Distinct())
                    txtAmount.Text += $"{value.First(x => x.TypeId == typeId).Type}: {value.Where(x => x.TypeId == typeId).Sum(x => x.Amount):N2} ";

                txtAmount.Text += $" Cash: {value.Sum(x => x.CashPayment):N2}";
                txtAmount.Text += $" POS: {value.Sum(x => x.CardPayment):N2}";
                txtAmount.Text += $" Cheque: {value.Sum(x => x.ChequePayment):N2}";
                txtAmount.Text += $" Bank: {value.Sum(x => x.BankPayment):N2}";
                txtAmount.Text += $" Web: {value.Sum(x => x.WebPayment):N2}";
                txtAmount.Text += $" Count: {value.Count:N0}";
            }
        }

        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                DetailsFilter f = new DetailsFilter();
                // Item sources are set before the selected indexes below, since an index only
                // takes effect on a loaded list.
                f.cmbCustomers.ItemsSource = Report.GetTransactors(); f.cmbPOS.ItemsSource = Report.GetPointOfSales(); f.cmbPayments.ItemsSource = Report.GetPaymentType();
                f.cmbTypes.ItemsSource = Report.GetJournalTypes(); f.cmbStaff.ItemsSource = Report.GetStaffs();

                //Restore previous settings
                f.txtFrom.Text = from.ToString(); f.txtTo.Text = to.ToString(); f.cmbCustomers.SelectedIndex = customer;
                f.cmbPOS.SelectedIndex = pos; f.cmbPayments.SelectedIndex = payment; f.cmbTypes.SelectedIndex = type;
                f.cmbStaff.SelectedIndex = staff; f.txtQ.Text = receipt;
                f.ShowDialog();

                // Only an accepted dialog updates the stored settings and reloads; otherwise the
                // previous report stays on screen.
                if (f.DialogResult.Value)
                {
                    // The dates are parsed back from the same text that from.ToString and
                    // to.ToString wrote, both using the current culture.
                    from = Convert.ToDateTime(f.txtFrom.Text); to = Convert.ToDateTime(f.txtTo.Text);
                    type = f.cmbTypes.SelectedIndex; customer = f.cmbCustomers.SelectedIndex; pos = f.cmbPOS.SelectedIndex;
                    staff = f.cmbStaff.SelectedIndex; payment = f.cmbPayments.SelectedIndex; receipt = f.txtQ.Text;

                    // Each combo's selected item is cast to ListItem and its Id is passed; the
                    // search text goes as the last argument.
                    Models = Report.GetTransactions(from, to, ((ListItem)f.cmbTypes.SelectedItem).Id, ((ListItem)f.cmbCustomers.SelectedItem).Id,
                        ((ListItem)f.cmbStaff.SelectedItem).Id, ((ListItem)f.cmbPOS.SelectedItem).Id, ((ListItem)f.cmbPayments.SelectedItem).Id, f.txtQ.Text).ToList();

                    txTitle.Text = Shared.GetReportTitle(_title, from, to);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds a PrintMode number. Excel exports Models as they are.
                // Any other mode maps each row to ReportData and prints the "TransactionDetails"
                // layout in landscape A4.
                if (Convert.ToInt16(((MenuItem)sender).Uid) == (int)PrintMode.Excel)
                    Common.ExportToExcel(Models, txTitle.Text);
                else
                    Common.Print("TransactionDetails", Models.Select(x => new ReportData
                    {
                        Amount = x.Amount, Cash = x.Cash, JournalType = x.Type, Transactor = x.Transactor, Date = x.EnteredOn, POS = x.PointOfSale,
                        Staff = x.Staff, ReceiptNo = x.ReceiptNo, CashPayment = x.CashPayment, CardPayment = x.CardPayment, ChequePayment = x.ChequePayment, CreditPayment = x.CreditPayment,
                        BankDeposit = x.BankPayment, WebPayment = x.WebPayment, Filter = txTitle.Text
                    }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex); }
        }
        void lmStats_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loads the selected row's journal by JournalId and shows it in SalesStatsDialog.
                SalesStatsDialog dg = new SalesStatsDialog(Report.GetJournal(((RPTTransaction)lst.SelectedItem).JournalId));
                dg.ShowDialog();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;

                Journal jr = Report.GetJournal(((RPTTransaction)lst.SelectedItem).JournalId);

                // The invoice dialog opens only when the journal has at least one item, refunds
                // included.
                if (jr.AllItemsWithRefund.Any())
                {
                    InvoicesDetails dg = new InvoicesDetails(jr);
                    dg.ShowDialog();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        /// <summary>
        /// Keeps the list 110 units shorter than the control.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) { lst.Height = (ActualHeight - 110); }
    }
}
