/*
 * Shows a per-staff evacuation summary for a chosen date range and prints it. The filter dialog
 * supplies the range, and the repository returns the rows. The rows are sorted by staff name and
 * bound to the list. Printing reads the rows back from the list through Models, so a filter must
 * have run first. The from and to fields keep the last confirmed range, so the dialog reopens with
 * it and the printed heading matches the data.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Desktop.Models;
using System.Collections.Generic;
using Common = ValbeVan.WPF.Common;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for EvacuationSummary.xaml
    /// </summary>
    public partial class EvacuationSummary
    {
        /// <summary>
        /// The default range is the month up to the moment the page is created. Both fields are
        /// overwritten only when the filter dialog is confirmed.
        /// </summary>
        private DateTime from = DateTime.Now.AddMonths(-1);
        private DateTime to = DateTime.Now;

        public EvacuationSummary()
        {
            this.InitializeComponent();
        }

        protected List<ValbeVan.Common.Desktop.Models.EvacuationSummary> Models
        {
            get { return (List<ValbeVan.Common.Desktop.Models.EvacuationSummary>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first forces the list to rebind even when the same list
                // object is assigned again. Refresh then re-applies any sorting or grouping on the
                // default view.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var modal = new DateRangeFilter("Evacuation Filter",null,null)
                {
                    txtFrom = { SelectedDate = from },
                    txtTo = { SelectedDate = to }
                };
                modal.ShowDialog();

                // Only a confirmed dialog reloads the data. Cancelling keeps the previous range
                // and rows.
                if (modal.DialogResult.Value)
                {
                    from = modal.txtFrom.SelectedDate.Value;
                    to = modal.txtTo.SelectedDate.Value;
                    Models = new Repository.Account().GetEvacuationSummary(from, to)
                        .OrderBy(x => x.FullName)
                        .ToList();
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
                // Each row copies one summary, and Cash and CashPayment both take the cash total.
                // Every row carries the same range heading. The print mode is parsed from the
                // clicked menu item's Uid, so a non-numeric Uid throws and ends in the alert.
                // Printing before any filter also ends in the alert, because Models is still null.
                Common.Print("Evacuation",
                    Models.Select(x => new ReportData
                    {
                        Date = x.Date,
                        Staff = x.FullName,
                        TotalSales = x.TotalSales,
                        TotalRefund = x.TotalRefund,
                        TotalPOS = x.TotalCardPayment,
                        TotalCheque = x.TotalChequePayment,
                        TotalCredit = x.TotalCreditPayment,
                        TotalDeposit = x.TotalDeposit,
                        CashPayment = x.TotalCashPayment,
                        Cash = x.TotalCashPayment,
                        BankDeposit = x.TotalBankPayment,
                        WebPayment = x.TotalWebPayment,
                        TotalEvacuated = x.TotalEvacuated,
                        Balance = x.Balance,
                        Filter = string.Format("Evacuation Summary from {0:dd MMM yyy} to {1:dd MMM yyy}", from, to)
                    }),
                    (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Leaves 108 pixels for the toolbar and margins above the list; a window shorter than
            // that gives 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
