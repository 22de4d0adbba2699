using ValbeVan.Entities;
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
    /// Interaction logic for ProductFormulas.xaml: the formulas of Products.GetProductFormulas;
    /// Delete removes a formula with its materials (DeleteFormula).
    /// </summary>
    public partial class ProductFormulas : UserControl
    {
        private readonly Repository.Products _rep = new Repository.Products();
        protected List<ProductFormulaView> _models;

        protected List<ProductFormulaView> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public ProductFormulas()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _models = _rep.GetProductFormulas().OrderBy(x => x.Description).ToList();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            Models = _models.Where(x => (x.Code + " " + x.Description).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (ProductFormulaView)lst.SelectedItem;
                    if (App.Alert("Are you sure you want to delete the formula of " + model.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.DeleteFormula(model.Id);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = ActualHeight - 108;
        }
    }
}
