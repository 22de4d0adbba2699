/*
 * Trial balance report view. Filter opens a DateRangeFilter filled with the stored range, which
 * starts as January 1 of the current year through now. On Submit it keeps the chosen dates, loads
 * trial balance items for that range sorted by account, and sets the upper-case title from the
 * range description. Print turns the loaded items into ReportData rows that carry the same range
 * text as their filter. The from and to fields are the state the two handlers share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for TrialBalance.xaml
    /// </summary>
    public partial class TrialBalance : UserControl
    {
        DateTime from = new DateTime(DateTime.Now.Year, 1, 1);
        DateTime to = DateTime.Now;

        public TrialBalance()
        {
            InitializeComponent();
        }

        protected IEnumerable<TrialBalanceItem> Models
        {
            get { return (IEnumerable<TrialBalanceItem>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                DateRangeFilter diag = new DateRangeFilter("Trail Balance Filter") { txtFrom = { SelectedDate = from }, txtTo = { SelectedDate = to } };
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    // If a date picker is left empty, .Value throws and the catch reports it; an
                    // empty To box leaves from already updated while the list stays as it was.
                    from = diag.txtFrom.SelectedDate.Value;
                    to = diag.txtTo.SelectedDate.Value;
                    Models = Repository.Report.GetTrialBalance(from, to).OrderBy(x => x.Account).ToList();
                    txTitle.Text = String.Format("Trial Balance {0}", Shared.GetDateRangeDescription(from, to)).ToUpper();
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
                // Models is null until a filter has been submitted, so Select throws here and the
                // catch shows the message.
                Common.Print("TrialBalance", Models.Select(x => new ReportData()
                {
                    Description = x.Account,
                    NominalLedger = x.NominalLedger,
                    Credit = x.TotalCredit,
                    Debit = x.TotalDebit,
                    Balance = x.Balance,
                    Filter = Shared.GetDateRangeDescription(from, to).ToUpper()
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same sizing rule as the list height in the other report views: 108 units less than
            // the control, never below zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
