/*
 * Shows a list of stock entries in a dialog, with a running total cost and record count, and lets
 * the user re-sort the list by column and print it. The Models property is the single path for
 * data: the constructor assigns the list, each column-header click replaces it with a re-ordered
 * list, and Print reads it back. The sort column and direction stay in two fields between header
 * clicks.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for NotiExpiryDialog.xaml
    /// </summary>
    public partial class NotiExpiryDialog : ModernDialog
    {
        /// <summary>
        /// Current sort column and direction, passed by ref to Common.OrderGridView so each header
        /// click can build on the previous one.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        #region Contructors

        public NotiExpiryDialog(List<AvailableStockInEntry> expiringItems)
        {
            InitializeComponent();

            // Users without the ViewCost role get the two cost columns collapsed to zero width.
            if (!App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.ViewCost))
            {
                colCost.Width = 0;
                colTotalCost.Width = 0;
            }

            Models = expiringItems;
        }

        #endregion

        #region Methods

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The re-ordered list goes back through the Models setter, so the totals line is
            // rebuilt too.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        #endregion

        #region Properties

        protected List<AvailableStockInEntry> Models
        {
            get
            {
                // The cast holds only because the setter is the sole place that assigns
                // ItemsSource here.
                return (List<AvailableStockInEntry>)lst.ItemsSource;
            }
            set
            {
                // ItemsSource is cleared before the new list is set, then the default view is
                // refreshed.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                // Value must not be null, since Sum and Count run over it.
                txtTotal.Text = string.Format("Total: {0:N2}", value.Sum(x => x.TotalCost));
                txtTotal.Text += string.Format(" No of Records: {0:N0}", value.Count());
            }
        }

        #endregion

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The PrintMode comes from the clicked MenuItem's Uid parsed as a number. A
                // non-numeric Uid throws, and the catch below shows the message instead.
                Common.Print("Expiring", Models.Select(x => new Entities.ReportData
                {
                    Product = x.Description,
                    ExpiryDate = x.ExpiryDate,
                    Quantity = (double)x.QuantityLeft,
                    Cost = x.Cost,
                    TotalCost = x.TotalCost,
                    Category = x.Category,
                    Department = x.Department,
                    Manufacturer = x.Manufacturer,
                    Date = x.Date,
                    Filter = string.Format("Products expiring within the next ({0}) month", App.Config.NotifyMonthsToExpiry)
                }), (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), ValbeVan.Common.Enums.PrintOrientations.Landscape, ValbeVan.Common.Enums.PrintSize.A5);
            }
            catch (System.Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
