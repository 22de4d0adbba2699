/*
 * Reports supply refunds for a date range, product and store, with a total and count shown above
 * the list. Filter opens a TrackerFilter seeded with the previous dates, search text, product and
 * list positions. It stores the confirmed choices back into fields and reloads rows through
 * Models, whose setter also rewrites the summary text. Print labels its output with the stored
 * date range, and column-header clicks hand sorting to a shared helper.
 */
namespace ValbeVan.WPF.Reports.Inventory
{
    #region NAMESPACES

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ValbeVan.Common;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using ComboBox = System.Windows.Controls.ComboBox;

    #endregion

    /// <summary>
    ///     Interaction logic for ReturnOutward.xaml
    /// </summary>
    public partial class ReturnOutward
    {
        #region CONSTRUCTORS

        public ReturnOutward()
        {
            InitializeComponent();
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Clearing ItemsSource first forces a rebind even for the same list instance. The summary
        /// uses N0; for example, refunds of 1500 and 2000 give "Total: 3,500 | Count: 2" under an
        /// English culture.
        /// </summary>
        protected List<RPTSupplyRefund> Models
        {
            get => (List<RPTSupplyRefund>) lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtAmount.Text = string.Empty;
                txtAmount.Text += $@"Total: {value.Sum(x => x.Amount):N0} | ";
                txtAmount.Text += $@"Count: {value.Count:N0}";
            }
        }

        #endregion

        #region METHODS

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing the saved search text, indices and product lets the reopened dialog show
                // the previous selection.
                var filter = new TrackerFilter("Return Outward Filter", from, to, Report.GetProducts(),
                    Report.GetStaffs(false), productSearchText, productIndex, product, storeIndex);
                filter.ShowDialog();
                if (filter.DialogResult.Value)
                {
                    from = filter.StatDate.Value;
                    to = filter.EndDate.Value;
                    productSearchText = filter.SearchText;
                    product = filter.Product;
                    productIndex = filter.lst.SelectedIndex;
                    storeIndex = filter.cmbStores.SelectedIndex;
                    // The product and store ids come from the dialog's current selections, not
                    // from the saved indices.
                    Models = Report.GetSupplyRefunds(from, to, filter.Product.Id, filter.Store.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private DateTime from = DateTime.Now;
        private ValbeVan.Entities.ListItem product;
        private int productIndex;
        private string productSearchText = string.Empty;
        private int storeIndex;
        private DateTime to = DateTime.Now;

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                Common.Print("ReturnOutward", Models.Select(x => new ReportData
                {
                    Date = x.EnteredOn,
                    Product = x.Product,
                    Quantity = x.Quantity,
                    Price = x.Price,
                    Gross = x.Amount,
                    Description = x.Remarks,
                    Staff = x.StaffName,
                    Filter = $"From {from:MMM dd, yyy} to {to:MMM dd, yyy}"
                }), (ValbeVan.Common.Enums.PrintMode) Convert.ToInt16(((MenuItem) sender).Uid));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the same 108-pixel allowance as the proforma list, clamped at zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }

        private string _path = string.Empty; 
        private bool _descending;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // There is nothing to sort before the first filter has loaded rows.
            if (this.Models == null) return;
            // Path and direction are passed by reference so the helper can update them, which
            // keeps the sort state between clicks.
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref this._path, ref this._descending);
        }

        #endregion
    }
}
