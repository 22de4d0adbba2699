/*
 * Shows price change logs in a list that stays empty until a filter is confirmed. The fields
 * remember the last filter choices for the next dialog, and the sort column and direction for the
 * next header click. Results go through Models, and printing either exports those rows to Excel or
 * maps them into report records.
 */
namespace ValbeVan.WPF.Reports.Inventory
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Entities;
    using Repository;
    using ValbeVan.Data;
    using FirstFloor.ModernUI.Windows.Controls;

    /// <summary>
    /// Interaction logic for PriceLogs.xaml
    /// </summary>
    public partial class PriceLogs
    {
        /// <summary>
        /// The sort state is passed by ref so that Common.OrderGridView can update the remembered
        /// column and direction. The guard skips sorting before any results are loaded.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (this.Models == null) return;
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        /// <summary>
        /// Both ends of the range start at the current time; the stored ints are dialog control
        /// indexes, used only to restore the dialog.
        /// </summary>
        DateTime from = DateTime.Now;
        DateTime to = DateTime.Now;
        int staff;
        int type;
        int pindex;
        string q = string.Empty;
        bool _descending;
        string _path = string.Empty;

        public PriceLogs()
        {
            InitializeComponent();
        }

        protected List<PriceLogView> Models
        {
            get => (List<PriceLogView>)lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new ProductLogFilter("Price Log Filter");
                dialog.SetForPriceLog(this.from, this.to, this.pindex, this.staff, this.type, this.q);
                dialog.ShowDialog();
                // Only a confirmed dialog changes any state. The query uses the type, product and
                // user that the dialog resolves, and on failure the full exception text is shown
                // rather than just the message.
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    this.from = dialog.txtFrom.SelectedDate.Value;
                    this.to = dialog.txtTo.SelectedDate.Value;
                    this.q = dialog.txtQ.Text;
                    this.staff = dialog.cmbStaff.SelectedIndex;
                    this.type = dialog.cmbType.SelectedIndex;
                    this.pindex = dialog.lst.SelectedIndex;
                    this.Models = Report.GetPriceLogs(this.from, this.to, dialog.TypeId, dialog.ProductId, dialog.Username).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.ToString());
            }
        }
        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                var mode = Convert.ToInt16((sender as MenuItem).Uid);
                var filter = $"Price logs from {from:MMM dd, yyy} to {to:MMM dd, yyy}";
                // Excel export takes the raw rows with the filter text. Any other mode maps the
                // rows to report records, with the old price shown as Cost and the new price as
                // Price.
                if (mode == (int)ValbeVan.Common.Enums.PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(Models, filter);
                }
                else
                {
                    Common.Print("PriceLogs",
                      Models.Select(x => new ReportData
                      {
                          Date = x.Date,
                          Type = x.Type,
                          Code = x.Code,
                          Description = x.Description,
                          Cost = x.OldPrice,
                          Price = x.NewPrice,
                          Username = x.Username,
                          Filter = filter
                      }).ToList(),
                      (ValbeVan.Common.Enums.PrintMode)(Convert.ToInt16((sender as MenuItem).Uid)));
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 108 pixels shorter than the page, never below zero.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }

}
