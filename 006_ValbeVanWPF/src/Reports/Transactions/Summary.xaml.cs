/*
 * Shows a transaction summary for a date range and summary type, with a totals line, column
 * sorting and printing, plus the SummaryFilter dialog that collects the range. Filter seeds the
 * dialog with the last range and type index, reads the edited values back and loads rows from
 * Report into Models. The Models setter rebinds the ListView and rebuilds the totals text, so
 * every load or sort refreshes the totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF;
using ValbeVan.WPF.Customs;

namespace ValbeVan.WPF.Reports.Transactions
{
    public partial class Summary : UserControl
    {
        DateTime from = DateTime.Now.Date;
        /// <summary>
        /// The default range runs from today's midnight to tomorrow's midnight.
        /// </summary>
        DateTime to = DateTime.Now.AddDays(1).Date;
        /// <summary>
        /// Index into the type combo after it is sorted by Description, not a
        /// TransactionSummaryKeys value.
        /// </summary>
        int type = 2;
        string _path = string.Empty;
        bool _descending;

        public Summary()
        {
            InitializeComponent();
            Shared.NormalizeReceipts();
        }
        protected List<TranxSummary> Models
        {
            get
            {
                return (List<TranxSummary>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtAmount.Text = string.Empty;
                // The setter needs a non-null list, because Sum on null throws. Each total sums
                // one payment column over all rows, and Count uses N0 so it shows no decimals.
                txtAmount.Text = string.Format("Cash Account: {0:N2} ", value.Sum(x => x.Cash));
                txtAmount.Text += string.Format(" Cash: {0:N2}", value.Sum(x => x.CashPayment));
                txtAmount.Text += string.Format(" POS: {0:N2}", value.Sum(x => x.CardPayment));
                txtAmount.Text += string.Format(" Cheque: {0:N2}", value.Sum(x => x.ChequePayment));
                txtAmount.Text += string.Format(" Bank: {0:N2}", value.Sum(x => x.BankPayment));
                txtAmount.Text += string.Format(" Web: {0:N2}", value.Sum(x => x.WebPayment));
                txtAmount.Text += string.Format(" Count: {0:N0}", value.Count());
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                SummaryFilter f = new SummaryFilter();
                f.cmbTypes.ItemsSource=Report.GetTransactionSummaryKeys().OrderBy(x=>x.Description);
                // Dates pass to the dialog as text through ToString and come back through
                // Convert.ToDateTime, so both sides rely on the current culture's date format;
                // text that won't parse throws and is alerted.
                f.txtFrom.Text = from.ToString();
                f.txtTo.Text = to.ToString();
                f.cmbTypes.SelectedIndex = type;
                f.ShowDialog();
                if (f.DialogResult.Value)
                {
                    from = Convert.ToDateTime(f.txtFrom.Text);
                    to = Convert.ToDateTime(f.txtTo.Text);
                    type =f.cmbTypes.SelectedIndex;
                    // The selected ListItem's Id is cast to TransactionSummaryKeys to pick which
                    // summary Report builds.
                    this.Models = Report
                        .GetTransactionSummary(from, to, (TransactionSummaryKeys)((ListItem)f.cmbTypes.SelectedItem).Id).ToList();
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
                // There is no Excel branch here: every Uid value is cast to PrintMode and sent to
                // Common.Print, and BankPayment is printed under BankDeposit.
                Common.Print("TransactionSummary", this.Models
                   .Select(x => new ReportData
                   {
                             Description= x.Description,
                             Amount= x.Amount,
                             Cash = x.Cash,
                             CashPayment = x.CashPayment,
                             CardPayment= x.CardPayment,
                             ChequePayment= x.ChequePayment,
                             CreditPayment= x.CreditPayment,
                             BankDeposit = x.BankPayment,
                            WebPayment= x.WebPayment,
                             Filter=string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}",from,to)
                             
                   }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), 
                   PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }
        private void ViewDetails(object sender, RoutedEventArgs e)
        {

        }

      
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            lst.Height = Math.Max(0, this.ActualHeight - 110);
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e) { if (Models == null) return; Models = Common.OrderGridView<TranxSummary>(Models, sender as GridViewColumnHeader, ref _path, ref _descending); }
    }

    public partial class Index : UserControl
    {
        public Index()
        {
            InitializeComponent();
        }
    }

    public partial class SummaryFilter : ModernDialog
    {
        public SummaryFilter()
        {
            InitializeComponent();
            // Administrators and senior administrators are exempt. For everyone else, a positive
            // ReportLimit blacks out every From date up to and including ReportLimit days before
            // Shared.Now; with a limit of 30, the earliest selectable start is 29 days back. The
            // To date is not restricted.
            if (!(App.CurrentUser.HasRole(Roles.Administrator) || App.CurrentUser.HasRole(Roles.SeniorAdministrator)) && App.Config.ReportLimit>0)
            {
                DateTime min = Shared.Now.AddDays(-1 * App.Config.ReportLimit);
                CalendarDateRange blackoutRange = new CalendarDateRange(min.AddYears(-100), min);
                txtFrom.txtDate.BlackoutDates.Add(blackoutRange);
            }
                
            // Replaces the dialog's buttons with a default Submit button, which Enter triggers,
            // and the dialog's own Cancel button.
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Missing dates throw and are shown by the catch, leaving DialogResult unset so
                // the dialog stays open. Only emptiness is checked; whether the text parses is
                // left to the caller's Convert.ToDateTime.
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");

                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }


        }
    }

}
