/*
 * Shows presale summary rows for a date range chosen in a dialog, with a totals line and sortable
 * columns. Filter stores the range in from and to, loads rows from Report.GetPresaleSummary and
 * assigns them to Models. The Models setter rebinds the list and rebuilds the totals. A column
 * header click re-sorts Models, and Print sends the current rows with the range text to
 * Common.Print.
 */
using ValbeVan.Common;
using ValbeVan.Common.Desktop;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ValbeVan.Entities;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace ValbeVan.WPF.Reports.Transactions
{
    /// <summary>
    /// Interaction logic for PresaleSummary.xaml
    /// </summary>
    public partial class PresaleSummary : UserControl
    {
        /// <summary>
        /// Sort direction for the column held in Path, reset to ascending when another column is
        /// clicked.
        /// </summary>
        private bool Descending = false; 

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                // The sort key is the path of the column's DisplayMemberBinding, and a column
                // without a Binding there throws into the catch.
                var path = ((System.Windows.Data.Binding)header.Column.DisplayMemberBinding).Path.Path;
                // Repeated clicks on one column alternate: ascending, then descending, then
                // ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                    Descending = !Descending;
                else
                    Descending = false;

                Path = path;
                // Reflection reads the named property on each row, and assigning through Models
                // also rebuilds the totals.
                Models = (Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)) : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o))).ToList();

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


        DateTime from = DateTime.Now;
        DateTime to = DateTime.Now;
        string Path = string.Empty;
        /// <summary>
        /// The rows live only in the list's ItemsSource, so there are none until Filter first
        /// assigns them.
        /// </summary>
        protected List<SalesSummary> Models
        {
            get { return (List<SalesSummary>)lst.ItemsSource; }
            set
            {
                // Clearing the source first forces a rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
                txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
                txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));

                // Cost and margin totals are added only for users with the ReportsStock role.
                if (App.CurrentUser.HasRole(Roles.ReportsStock))
                {
                    txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
                    txtTotals.Text += string.Format("Margin: {0:N2}  ", value.Sum(x => x.Profit));
                }

                txtTotals.Text += string.Format("Records: {0:N0}", value.Count);

            }
        }
        public PresaleSummary()
        {
            InitializeComponent();
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                DateRangeFilter dialog = new DateRangeFilter("Presale Filter");
                // The last chosen range pre-fills the dialog, and a cancelled dialog leaves the
                // range and the rows unchanged.
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate  = to;
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;

                    Models = Report.GetPresaleSummary(from, to).ToList();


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
                // The clicked menu item's Uid holds the numeric PrintMode, and the date range is
                // copied onto every row as its Filter text.
                Common.Print("PresaleSummary", Models.Select(x => new ReportData { Description = x.Description, Quantity = x.Quantity, Gross = x.Gross, Discount = x.Discount, Net = x.Net, TotalCost = x.TotalCost, Profit= x.Profit, Filter = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to) }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Auto, PrintSize.SmallReceipt);

            }
            catch (Exception ex)
            {
                  App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 108 units shorter than the control, clamped at zero because WPF
            // rejects a negative Height.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
