/*
 * Shows a sales summary list loaded from ValbeVan.Repository.Report.GetSalesSummary for the date
 * range, grouping key and transaction type picked in the SalesSummaryFilter dialog. Filter stores
 * those picks in fields, so the dialog reopens with them, and ViewDetails reuses them to open the
 * lines behind a selected row in SalesSummaryDetails. Each assignment to Models rebinds the list
 * and rebuilds the totals line, whether the rows come from loading or from sorting. Cost figures
 * appear only for AccessCostPrice holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;


namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for SalesSummary.xaml
    /// </summary>
    public partial class SalesSummary : UserControl
    {
        private DateTime from = DateTime.Now.Date;
        private DateTime to = DateTime.Now.Date.AddDays(1);
        /// <summary>
        /// Selected indexes of the type and transaction combo boxes, written back after each
        /// submitted filter so the dialog reopens on the same choices.
        /// </summary>
        private int type = 2;
        private int trnx = 0;
        /// <summary>
        /// Set together in Filter from the chosen combo items; ViewDetails passes key and tranx to
        /// the details query, so details match the last loaded summary.
        /// </summary>
        private SalesSummaryKeys key;
        private ListItem keyitem;
        private SalesTranx tranx;
        private readonly string _title = "Sales Summary";

        public SalesSummary()
        {
            _path = string.Empty;
            InitializeComponent();
            // Reloads the current user by username so the role checks here and in Models use the
            // user as the store returns it now.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            if (App.CurrentUser.HasRole(Roles.AccessCostPrice))
            {
                this.colCost.Width = 90;
                this.colProfit.Width = 90;
                this.colMarkup.Width = 90;
            }
        }

        protected List<ValbeVan.Entities.SalesSummary> Models
        {
            get { return (List<ValbeVan.Entities.SalesSummary>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first forces the list to rebind even when the same list
                // instance is assigned again, since setting a dependency property to its current
                // value raises no change.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // The totals line is rebuilt from the new list on every assignment; an empty list
                // gives zero sums and Records: 0.
                txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
                txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
                txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));

                if (App.CurrentUser.HasRole(Roles.AccessCostPrice))
                {
                    txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
                    txtTotals.Text += string.Format("Profit: {0:N2}  ", value.Sum(x => x.Profit));
                    txtTotals.Text += string.Format("Margin: {0:N2}  ", Shared.GetPercentProfit(value.Sum(x => x.Net), value.Sum(x => x.TotalCost)));
                }

                txtTotals.Text += string.Format("Records: {0:N0}", value.Count);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            // _path and _descending go by ref so OrderGridView can read and update the remembered
            // sort column and direction across clicks.
            Models = Common.OrderGridView(Models, ((GridViewColumnHeader)sender), ref _path, ref _descending);
        }

        private string _path;
        private bool _descending;


        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var w = new SalesSummaryFilter();
                w.cmbType.ItemsSource = ValbeVan.Repository.Report.GetSalesSummaryKeys();
                w.cmbTranx.ItemsSource = ValbeVan.Repository.Report.GetSalesTranxKeys();
                w.txtFrom.SelectedDate = from;
                w.txtTo.SelectedDate = to;
                w.cmbType.SelectedIndex = type;
                w.cmbTranx.SelectedIndex = trnx;

                w.ShowDialog();
                // Submit sets DialogResult to true only after both date boxes have text, so the
                // SelectedDate values read below are expected to be present.
                if (w.DialogResult.Value)
                {
                    Cursor = Cursors.Wait;
                    from = w.txtFrom.SelectedDate.Value;
                    to = w.txtTo.SelectedDate.Value;
                    type = w.cmbType.SelectedIndex;
                    trnx = w.cmbTranx.SelectedIndex;
                    keyitem = ((ListItem)w.cmbType.SelectedItem);
                    key = (SalesSummaryKeys)keyitem.Id;
                    tranx = (SalesTranx)((ListItem)w.cmbTranx.SelectedItem).Id;
                    Models = (ValbeVan.Repository.Report.GetSalesSummary(from, to, keyitem, tranx));
                    this.txTitle.Text = Shared.GetReportTitle(_title, from, to);
                }
            }
            catch (Exception ex)
            {

                App.Alert(ex.Message);
            }
            Cursor = Cursors.Arrow;
        }



        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var item = ((ValbeVan.Entities.SalesSummary)lst.SelectedItem);
                    // Details are queried with the stored filter values and the row's Id, sorted
                    // by Description, and shown with a window title and a report title line.
                    var w = new SalesSummaryDetails(ValbeVan.Repository.Report.GetSalesSummaryDetails(from, to, key, item.Id, tranx).OrderBy(x => x.Description).ToList(),
                    string.Format("Sales summary for {0}", item.Description), string.Format("{2} - {0:dd MMM yyy} to {1:dd MMM yyy}", from, to, item.Description));
                    w.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            Cursor = Cursors.Arrow;
        }

        #region printing
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds a numeric PrintMode value; a non-numeric Uid makes
                // Convert.ToInt16 throw, which the catch turns into an alert.
                if (Convert.ToInt16(((MenuItem)sender).Uid) == (int)PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(Models, txTitle.Text, null);
                }
                else
                {
                    Common.Print("SalesSummary", Models.Select(x => new ReportData
                    {
                        Description = x.Description,
                        Quantity = x.Quantity,
                        Gross = x.Gross,
                        Discount = x.Discount,
                        Net = x.Net,
                        TotalCost = x.TotalCost,
                        Profit = x.Profit,
                        MarkUp = x.MarkUp,
                        Filter = this.txTitle.Text

                    }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.A4);
                }
            }
            catch (Exception ex)
            {

                App.Alert(ex);
            }

        }
        #endregion
        

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list sized to the control less a fixed 108, with Math.Max stopping a
            // negative Height, which WPF rejects; e.g. ActualHeight 500 gives 392 and 80 gives 0.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
