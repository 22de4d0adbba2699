/*
 * Shows an income statement for a date range. Filter asks for the range in a DateRangeFilter and
 * fetches a statement. The statement's Items feed the list, and its Credit, Debit and Balance
 * totals fill the summary line. The title is built from the range, and Print sends the current
 * rows with that title.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Accounts
{
    public partial class ProfitLoss : UserControl
    {
        /// <summary>
        /// The start defaults to the first day of the current month, built by formatting today with
        /// day 01 and parsing the result; the end defaults to now.
        /// </summary>
        DateTime from = Convert.ToDateTime(DateTime.Now.ToString("01/MMM/yyy")), to = DateTime.Now;
        readonly string _title = "Income Statement";
        public ProfitLoss()
        {
            InitializeComponent();
        }

        protected List<ProfitLossItem> Models
        {
            get
            {
                return lst.ItemsSource as List<ProfitLossItem>;
            }
            set
            {
                lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new DateRangeFilter("Profit and Loss Filter");
                dlg.txtFrom.SelectedDate = from;
                dlg.txtTo.SelectedDate = to;
                dlg.ShowDialog();
                if (dlg.DialogResult.Value)
                {
                    from = dlg.txtFrom.SelectedDate.Value;
                    to = dlg.txtTo.SelectedDate.Value;
                    var model = Report.GetIncomeStatement(from, to);
                    this.Models = model.Items;
                    // The summary is cleared first because each total is appended to it, so text
                    // from an earlier run does not remain.
                    txtTotals.Text = "";

                    txtTotals.Text += string.Format("Total Credit: {0:N2}  ", model.Credit);
                    txtTotals.Text += string.Format("Total Debit:  {0:N2}  ", model.Debit);
                    // Net Profit shows the statement's own Balance rather than a sum computed
                    // here.
                    txtTotals.Text += string.Format("Net Profit: {0:N2}  ", model.Balance);
                    txtTotals.Text += string.Format("Records: {0:N0}", model.Items.Count);
                    txTitle.Text = Shared.GetReportTitle(_title, from, to);
                    dlg = null;
                }
            }
            catch (Exception ex) { App.Alert(ex.ToString()); }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each row's Group becomes the report category, and every row carries the
                // on-screen title as its Filter text.
                Common.Print("ProfitLoss", this.Models.Select(x => new ReportData
                {
                    Category = x.Group,
                    Description = x.Description,
                    SalesString = x.Sales,
                    CostString = x.Cost,
                    CreditString = x.Credit,
                    DebitString = x.Debit,
                    BalanceString = x.Balance,
                    Filter = txTitle.Text
                }), Common.Pmode((MenuItem)sender), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Here 105 units are reserved instead of 108, so a 500-high control gives the list
            // 395.
            lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
