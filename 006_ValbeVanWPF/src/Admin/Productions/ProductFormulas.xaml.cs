/*
 * Loads product formulas sorted by description and filters them in memory by code and description.
 * It also creates them, changes their quantity, adds materials and deletes them, each through the
 * products repository followed by a reload. _models holds the last full load, and the Models
 * setter rebinds the list for both reloads and filters. Every action except Add needs a selected
 * row and does nothing without one. Failures appear as alerts and leave the list as it was.
 */
using ValbeVan.Entities;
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
    /// Interaction logic for ProductFormulas.xaml: the formulas of Products.GetProductFormulas.
    /// Add gives a product without a formula (GetNoneFormulas) one with the quantity it yields,
    /// Edit Quantity changes that quantity (GetProductFormula, Save(ProductFormula)), Add Material
    /// adds a material as the product details' formula tab does (Save(ProductFormulaMaterial)),
    /// Delete removes a formula with its materials (DeleteFormula).
    /// </summary>
    public partial class ProductFormulas : UserControl
    {
        /// <summary>
        /// One repository serves every action and is also handed to Common.AddFormulaMaterial.
        /// </summary>
        private readonly Repository.Products _rep = new Repository.Products();
        /// <summary>
        /// The last unfiltered load, which txtQ_KeyUp filters without querying again.
        /// </summary>
        protected List<ProductFormulaView> _models;

        /// <summary>
        /// Clearing ItemsSource first forces a rebind even when the same list is assigned again.
        /// </summary>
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
            // Case-insensitive substring match on code and description joined by a space, so 'flo'
            // keeps a row described as 'Flour Mix'.
            Models = _models.Where(x => (x.Code + " " + x.Description).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog offers only the products that GetNoneFormulas returns.
                var diag = new ServiceProductDialog(_rep.GetNoneFormulas()) { Title = "New Formula" };
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    // Formula rows share the product's id.
                    var product = diag.ServiceProduct;
                    // The quantity from the dialog becomes the formula's quantity, and the new
                    // formula gets no materials here.
                    _rep.Save(new ProductFormula { Id = product.ProductId, ProductId = product.ProductId, Quantity = product.Quantity });
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The full formula is loaded with its materials, instead of using the list
                    // row.
                    var formula = _rep.GetProductFormula(((ProductFormulaView)lst.SelectedItem).Id);
                    // formula.Id is used as the product id, the same way btnAdd_Click creates
                    // formulas. The dialog opens at the current quantity and checks it against the
                    // product's fraction rule.
                    var diag = new ProductionQuantityDialog(_rep.GetProduct(formula.Id), formula.Quantity);
                    diag.ShowDialog();
                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        // Save replaces the formula's materials with the model's, so they are carried over.
                        var model = new ProductFormula { Id = formula.Id, ProductId = formula.Id, Quantity = diag.Quantity };
                        // New material objects are built without their own ids, copying material,
                        // description, formula and quantity from the stored ones.
                        model.ProductFormulaMaterials.AddRange(formula.ProductFormulaMaterials.Select(x => new ProductFormulaMaterial
                        {
                            MaterialId = x.MaterialId,
                            Description = x.Description,
                            FormulaId = x.FormulaId,
                            Quantity = x.Quantity
                        }));
                        _rep.Save(model);
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void lmAddMaterial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The list reloads only when AddFormulaMaterial returns true.
                    if (Common.AddFormulaMaterial(_rep, ((ProductFormulaView)lst.SelectedItem).Id))
                        RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (ProductFormulaView)lst.SelectedItem;
                    // Only a Yes answer to the confirmation, which names the formula, deletes it.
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
            // The list takes the control's height less 108 pixels, and never goes below zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
