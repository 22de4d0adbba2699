/*
 * Loads the raw-material products sorted by description and filters them in memory by code and
 * description. It opens the product dialog for the selected product and reloads only when that
 * dialog returns true.
 */
using ValbeVan.Data;
using ValbeVan.WPF.Admin.Products;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Productions
{
    /// <summary>
    /// Interaction logic for RawMaterials.xaml: the active products marked as raw material
    /// (ProductView.RawMaterial); Edit opens ProductDialog as the product list does.
    /// </summary>
    public partial class RawMaterials : UserControl
    {
        private readonly Repository.Products _rep = new Repository.Products();
        protected List<ProductView> _models;

        protected List<ProductView> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public RawMaterials()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // All product views are fetched, and the raw-material filter is applied on the
                // client.
                _models = _rep.GetProductViews().Where(x => x.RawMaterial).OrderBy(x => x.Description).ToList();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match on code and description; an empty box shows every
            // loaded row.
            Models = _models.Where(x => (x.Code + " " + x.Description).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The dialog gets the full product from the repository, not the list's view
                    // row, and shares this control's repository.
                    var diag = new ProductDialog(_rep, _rep.GetProduct(((ProductView)lst.SelectedItem).ProductId));
                    diag.ShowDialog();
                    // A cancelled or closed dialog leaves the list as it was loaded.
                    if (diag.DialogResult == true) RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height less 108 pixels, and never goes below zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
