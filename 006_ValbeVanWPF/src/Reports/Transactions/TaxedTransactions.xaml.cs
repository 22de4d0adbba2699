/*
 * Shows transactions for a date range with their totals and tax, filtered by journal type,
 * customer, staff, point of sale, payment type and receipt text. The constructor sets the range to
 * today, then Filter runs a details dialog, stores every choice, reloads rows from Report and
 * rebuilds the title. The Models setter rebinds the list and writes one summary line: the cash
 * account, per-type amounts, per-payment-method totals and a count. Sorting goes through
 * Common.OrderGridView using the shared _path and _descending state. Printing, export and the two
 * row dialogs all read the current Models or the selected row.
 */
namespace ValbeVan.WPF.Reports.Transactions
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using ValbeVan.Common.Enums;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using ValbeVan.WPF.Dialogs;
    using ValbeVan.WPF.Reports.Inventory;

    /// <summary>
    /// Interaction logic for TaxedTransactions.xaml
    /// </summary>
    public partial class TaxedTransactions
    {
        #region Public

        public TaxedTransactions()
        {
            // The default range runs from midnight today to midnight tomorrow, which covers all of
            // today.
            this.from = DateTime.Now.Date;
            this.to = DateTime.Now.AddDays(1)
                .Date;
            this.receipt = string.Empty;
            this._title = "Sales Tax";
            this._path = string.Empty;
            this.InitializeComponent();
            // Shared.NormalizeReceipts runs each time this view is created, after its components
            // exist.
            Shared.NormalizeReceipts();
        }

        #endregion

        #region Implementation

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sorted until a filter has loaded rows.
            if (this.Models == null) return;
            // Passing the sort state by ref lets OrderGridView flip or reset the direction and
            // record the new column.
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref this._path, ref this._descending);
        }

        #endregion
        #region Protected

        protected System.Collections.Generic.List<TaxedTransaction> Models
        {
            get
            {
                return (System.Collections.Generic.List<TaxedTransaction>)this.lst.ItemsSource;
            }

            set
            {
                this.lst.ItemsSource = null;
                // Clearing first makes the list rebind even if the same list instance is assigned
                // again.
                this.lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource)
                    .Refresh();
                this.txtAmount.Text = string.Empty;
                this.txtAmount.Text = $"Cash Account: {value.Sum(x => x.Cash):N2} ";
                // One label per distinct TypeId, named by the Type of the first row with that id.
                // Example: Sale rows of 10 and 20 and a Refund row of -5 give "Sale: 30.00 Refund:
                // -5.00".
                foreach (var typeId in value.Select(x => x.TypeId).Distinct())
                {
                    this.txtAmount.Text += $"{value.First(x => x.TypeId == typeId).Type}: {value.Where(x => x.TypeId == typeId).Sum(x => x.Amount):N2} ";
                }

                this.txtAmount.Text += $" Cash: {value.Sum(x => x.CashPayment):N2}";
                this.txtAmount.Text += $" POS: {value.Sum(x => x.CardPayment):N2}";
                this.txtAmount.Text += $" Cheque: {value.Sum(x => x.ChequePayment):N2}";
                this.txtAmount.Text += $" Bank: {value.Sum(x => x.BankPayment):N2}";
                this.txtAmount.Text += $" Web: {value.Sum(x => x.WebPayment):N2}";
                // Like the other totals, this needs a non-null value; an empty list shows zeros
                // and a count of 0.
                this.txtAmount.Text += $" Count: {value.Count:N0}";
            }
        }

        #endregion

        #region Events

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                DetailsFilter detailsFilter = new DetailsFilter();
                // The lookup lists are fetched again each time the dialog opens, so the dialog
                // reflects current data.
                detailsFilter.cmbCustomers.ItemsSource = Report.GetTransactors();
                detailsFilter.cmbPOS.ItemsSource = Report.GetPointOfSales();
                detailsFilter.cmbPayments.ItemsSource = Report.GetPaymentType();
                detailsFilter.cmbTypes.ItemsSource = Report.GetJournalTypes();
                detailsFilter.cmbStaff.ItemsSource = Report.GetStaffs(false);
                // Dates go through text in both directions, using the current culture's format for
                // ToString and Convert.ToDateTime.
                detailsFilter.txtFrom.Text = this.from.ToString();
                detailsFilter.txtTo.Text = this.to.ToString();
                // Stored indices restore the last selections, which only match if the lookup lists
                // keep their order.
                detailsFilter.cmbCustomers.SelectedIndex = this.customer;
                detailsFilter.cmbPOS.SelectedIndex = this.pos;
                detailsFilter.cmbPayments.SelectedIndex = this.payment;
                detailsFilter.cmbTypes.SelectedIndex = this.type;
                detailsFilter.cmbStaff.SelectedIndex = this.staff;
                detailsFilter.txtQ.Text = this.receipt;
                detailsFilter.ShowDialog();
                if (detailsFilter.DialogResult.Value)
                {
                    this.from = Convert.ToDateTime(detailsFilter.txtFrom.Text);
                    this.to = Convert.ToDateTime(detailsFilter.txtTo.Text);
                    this.type = detailsFilter.cmbTypes.SelectedIndex;
                    this.customer = detailsFilter.cmbCustomers.SelectedIndex;
                    this.pos = detailsFilter.cmbPOS.SelectedIndex;
                    this.staff = detailsFilter.cmbStaff.SelectedIndex;
                    this.payment = detailsFilter.cmbPayments.SelectedIndex;
                    this.receipt = detailsFilter.txtQ.Text;
                    // Each combo's selected item must be a ListItem; its Id, not the stored index,
                    // is what filters the query.
                    this.Models = Report.GetTaxedTransactions(
                        this.from,
                        this.to,
                        ((ListItem)detailsFilter.cmbTypes.SelectedItem).Id,
                        ((ListItem)detailsFilter.cmbCustomers.SelectedItem).Id,
                        ((ListItem)detailsFilter.cmbStaff.SelectedItem).Id,
                        ((ListItem)detailsFilter.cmbPOS.SelectedItem).Id,
                        ((ListItem)detailsFilter.cmbPayments.SelectedItem).Id,
                        detailsFilter.txtQ.Text).ToList();
                    // The title is rebuilt only after rows load, and Print and ExportToExcel reuse
                    // it as their filter text.
                    this.txTitle.Text = Shared.GetReportTitle(this._title, this.from, this.to);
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
                // The menu item's Uid chooses the output: the export mode writes the rows
                // unchanged, and any other mode maps them to ReportData for Common.Print.
                if (Convert.ToInt16(((MenuItem)sender).Uid) == (int)PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(this.Models, this.txTitle.Text);
                }
                else
                {
                    // TotalTax is nullable and read with .Value, so every row must carry a tax
                    // total.
                    Common.Print("TaxedTransactions", this.Models.Select(x => new ReportData { Amount = x.Amount, Cash = x.Cash, Tax = x.TotalTax.Value, JournalType = x.Type, Transactor = x.Transactor, Date = x.EnteredOn, POS = x.PointOfSale, Staff = x.Staff, ReceiptNo = x.ReceiptNo, CashPayment = x.CashPayment, CardPayment = x.CardPayment, ChequePayment = x.ChequePayment, CreditPayment = x.CreditPayment, BankDeposit = x.BankPayment, WebPayment = x.WebPayment, Filter = this.txTitle.Text }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
                }
            }

            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }

        private void lmStats_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Requires a selected row; the full journal is loaded by that row's JournalId
                // before the stats dialog opens.
                SalesStatsDialog dialog = new SalesStatsDialog(Report.GetJournal(((TaxedTransaction)this.lst.SelectedItem).JournalId));
                dialog.ShowDialog();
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
                if (this.lst.SelectedIndex >= 0)
                {
                    Journal journal = Report.GetJournal(((TaxedTransaction)this.lst.SelectedItem).JournalId);
                    // The details dialog opens only when the journal has at least one item,
                    // refunds included.
                    if (journal.AllItemsWithRefund.Any())
                    {
                        InvoicesDetails dialog = new InvoicesDetails(journal);
                        dialog.ShowDialog();
                    }
                }
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 110 pixels for the rest of the window; the Math.Max call keeps the height
            // from going below zero.
            this.lst.Height = Math.Max(0, this.ActualHeight - 110);
        }

        #endregion
        /// <summary>
        /// Base text that Shared.GetReportTitle combines with the date range.
        /// </summary>
        private readonly string _title;

        /// <summary>
        /// _path and _descending carry sort state between header clicks for OrderGridView.
        /// </summary>
        private string _path;

        private System.DateTime from;

        private System.DateTime to;

        /// <summary>
        /// These hold combo indices only, used to restore the dialog's selections.
        /// </summary>
        private int type;

        private int customer;

        private int pos;

        private int staff;

        private int payment;

        /// <summary>
        /// Last receipt search text, shown again in the dialog and passed to the query.
        /// </summary>
        private string receipt;

        private bool _descending;
    }
}
