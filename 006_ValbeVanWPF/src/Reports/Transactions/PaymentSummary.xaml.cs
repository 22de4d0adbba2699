/*
 * Shows payment totals per type for a date range, with a grand total and a record count, and
 * prints them. The filter dialog sets from and to, the repository returns the summary rows, and
 * assigning Models rebinds the list and refreshes both labels. Header clicks re-sort the current
 * rows by the clicked column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Reports;
using ValbeVan.Repository;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Reports.Transactions
{
    /// <summary>
    /// Interaction logic for PaymentSummary.xaml
    /// </summary>
    public partial class PaymentSummary : UserControl
    {
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var headerClicked = (GridViewColumnHeader)sender;
                var path = ((Binding)headerClicked.Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column again flips the direction; a different column starts
                // ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = path;

                // The sorted copy is assigned through Models, so the list is rebound and the
                // labels are recomputed.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList() :
                    Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private bool Descending;
        /// <summary>
        /// Both dates start at the current date and time, including the time of day.
        /// </summary>
        private DateTime from = DateTime.Now, to = DateTime.Now;
        private string Path = string.Empty;
        public PaymentSummary()
        {
            InitializeComponent();
            Shared.NormalizeReceipts();
        }

        protected List<ValbeVan.Entities.PaymentSummary> Models
        {
            get { return (List<ValbeVan.Entities.PaymentSummary>)lst.ItemsSource; }
            set
            {
                // Clearing first forces a real rebind even when the same list instance is assigned
                // again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtGross.Text = $"Total: {value.Sum(x => x.Amount):N2}";
                txtCount.Text = $"No of Records: {value.Count():N0}";
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                DateRangeFilter filter = new DateRangeFilter("Payment Filter", null, null);
                filter.txtFrom.SelectedDate = from;
                filter.txtTo.SelectedDate = to;
                filter.ShowDialog();
                if ( filter.DialogResult.Value )
                {
                    // If either date picker has been cleared, .Value throws and the alert shows
                    // the message.
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    Models = Repository.Report.GetPaymentSummary(from, to).ToList();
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
                // Each summary's Type becomes the Description, and every row repeats the range
                // label; the print mode comes from the menu item's Uid.
                Common.Print("PaymentSummary", Models.Select(x => new ReportData
                {
                    Description = x.Type,
                    Amount = x.Amount,
                    Filter = $"{from:dd MMM yyy} to {to:dd MMM yyy}"
                }), (PrintMode)Convert.ToInt16((sender as MenuItem).Uid), PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height less 108 for the header and totals, never below
            // 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
