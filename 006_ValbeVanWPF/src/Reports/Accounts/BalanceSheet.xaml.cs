/*
 * Shows a balance sheet as at a chosen date. Filter asks for the date and loads the rows sorted by
 * heading, then nominal account. Assigning them to Models also recomputes the asset and liability
 * totals. Print reuses those rows and totals, so it needs Filter to have run first; before that
 * Models is null, and the resulting exception is reported through App.Alert.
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
    public partial class BalanceSheet : UserControl
    {
        /// <summary>
        /// Sums of Balance for the rows under the Assets and Liabilities headings. The Models
        /// setter sets them and Print reads them again for its equity row.
        /// </summary>
        decimal _assets, _liabilities;
        DateTime date = Shared.Now;

        public BalanceSheet()
        {
            InitializeComponent();
        }

        protected List<BalanceSheetItem> Models
        {
            get
            {
                return lst.ItemsSource as List<BalanceSheetItem>;
            }
            set
            {
                // Clearing the source first makes the list rebind even when the same list instance
                // is assigned again.
                lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                _assets = value.Where(x => x.HeadingId == (int)AccountHeads.Assets).Sum(x => x.Balance);
                _liabilities = value.Where(x => x.HeadingId == (int)AccountHeads.Liabilities).Sum(x => x.Balance);

                txtTotals.Text = string.Format("Total Assets: {0:N2}  ", _assets);
                txtTotals.Text += string.Format("Total Liabilities: {0:N2}  ", _liabilities);
                // Equity is derived here, not read from the rows: with assets of 500 and
                // liabilities of 200 it shows 300.
                txtTotals.Text += string.Format("Total Equity: {0:N2}  ", _assets - _liabilities);
                txtTotals.Text += string.Format("Records: {0:N0}", value.Count);
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new DateFilter("Balance Sheet", date);
                dlg.ShowDialog();
                // A cancelled or closed dialog gives a null or false result, which
                // GetValueOrDefault treats as no change, so the previous date and rows stay in
                // place.
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    date = dlg.txtDate.SelectedDate.Value;
                    this.Models = Report.GetBalanceSheet(date).OrderBy(x => x.HeadingId).ThenBy(x => x.NominalId).ToList();
                    txTitle.Text = string.Format("Statement of Financial Position as at {0:dd MMM yyy}", date).ToUpper();
                    dlg = null;
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                var items = Models.ToList();
                // Two empty rows separate the report body from a closing Total Equity row, whose
                // Credit and Debit carry the stored asset and liability totals.
                items.AddRange(new[]
                {
                    new BalanceSheetItem(),
                    new BalanceSheetItem(),
                    new BalanceSheetItem
                    { Description = "Total Equity", Credit = _assets, Debit = _liabilities }
                });
                Common.Print("BalanceSheet", items.Select(x => new ReportData
                {
                    Description = x.Description,
                    Credit = x.Credit,
                    Debit = x.Debit,
                    Balance = x.Balance,
                    Type = x.NominalLedger,
                    Filter = txTitle.Text
                }), Common.Pmode((MenuItem)sender), PrintOrientations.Portrait, PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height less 108, so 600 gives 492. It never goes below
            // zero.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
