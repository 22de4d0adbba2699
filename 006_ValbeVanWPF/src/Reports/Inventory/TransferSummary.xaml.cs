/*
 * Shows per-outlet transfer totals for a date range. Filter opens TransferSummaryFilter with the
 * saved dates and the type and outlet indexes. On OK it saves them, loads rows from
 * Repository.Report, and binds them through Models, whose setter also rewrites the totals line.
 * Header clicks re-sort the rows, and Print sends them as ReportData in the print mode chosen from
 * a menu.
 */
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class TransferSummary : UserControl
    {
        private DateTime from;
        private DateTime to;
        private int type;
        private int outlet;
        private string _path;
        private bool _descending;

        public TransferSummary()
        {
            from = DateTime.Now.Date;
            // From midnight today to midnight tomorrow, so the default range covers all of today.
            to = DateTime.Now.AddDays(1).Date;
            _path = string.Empty;
            InitializeComponent();
        }

        protected List<OutletTransferSummary> Models
        {
            get { return lst.ItemsSource as List<OutletTransferSummary>;}
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                // Totals are recomputed on every assignment, including after sorting, e.g. gross
                // values 10 and 5.5 give "Gross: 15.50".
                txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
                txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
                txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));
                txtTotals.Text += string.Format("Records: {0:N0}", value.Count);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var frm = new TransferSummaryFilter(from, to, type, outlet);
                frm.ShowDialog();
                if (frm.DialogResult == true)
                {
                    from = frm.txtFrom.SelectedDate.Value;
                    to = frm.txtTo.SelectedDate.Value;
                    // The indexes only restore the dialog next time; the query uses the dialog's
                    // Type and Outlet.Id.
                    type = frm.cmbType.SelectedIndex;
                    outlet = frm.cmbOutlet.SelectedIndex;
                    // ToList is needed because the Models getter casts ItemsSource to a List and
                    // would return null for any other sequence.
                    Models = Repository.Report.GetTransferSummary(from, to, frm.Type, frm.Outlet.Id).ToList();                 
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Print(object sender, RoutedEventArgs e)
        { 
            try
            {
                // The clicked menu item's Uid, parsed as Int16, selects the print mode, and every
                // row carries the same upper-cased date-range description as its Filter.
                Common.Print("TransferSummary", this.Models.Select(x => new ReportData() { Description = x.Description, Quantity = x.Quantity, Gross = x.Gross, Discount = x.Discount, Net = x.Net, Filter = Shared.GetDateRangeDescription(from, to).ToUpper() }), (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), ValbeVan.Common.Enums.PrintOrientations.Landscape, ValbeVan.Common.Enums.PrintSize.A5);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            
        }      

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 108 pixels are left for the content around the list, including the totals line.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
