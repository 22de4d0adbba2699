/*
 * Shows pending supplier refunds and lets the user update the selected ones through the Stocks
 * repository the caller passes in. Clicking a column header re-sorts the list through
 * Common.OrderGridView, which keeps the sort column and direction in two fields between clicks.
 * After an update the list is reloaded from the repository's pending-refund query.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for PendingRefundDialog.xaml
    /// </summary>
    public partial class PendingRefundDialog : ModernDialog
    {
       
        /// <summary>
        /// Passed by ref, so OrderGridView can store the column path and direction for the next
        /// header click.
        /// </summary>
        string _path = string.Empty;
        bool _descending;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        { this.Models = Common.OrderGridView(this.Models, (System.Windows.Controls.GridViewColumnHeader)sender, ref _path, ref _descending); }

        public PendingRefundDialog(List<SupplyRefundView> refunds, ValbeVan.Repository.Stocks rep)
        {
            InitializeComponent();
            _rep = rep;
            
            this.Models = refunds;
        }
        protected List<SupplyRefundView> Models
        {
            get { return (List<SupplyRefundView>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                ICollectionView viw = CollectionViewSource.GetDefaultView(lst.ItemsSource);
                viw.Refresh();
                // Shows how many refunds are listed, formatted with two decimals.
                txtTotals.Text = value.Count.ToString("N2");
            }
        }

        readonly ValbeVan.Repository.Stocks _rep;
        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing when no row is selected; several rows can be updated in one call.
                if (lst.SelectedItems.Count > 0)
                {
                    var refunds = lst.SelectedItems.Cast<SupplyRefundView>();
                    
                    // Sends the current user's username along with the chosen refunds.
                    _rep.UpdateSupplierRefund(refunds.ToList(), App.CurrentUser.Username);
                    

                    this.Models = _rep.GetPendingSupplyRefund(); 
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
