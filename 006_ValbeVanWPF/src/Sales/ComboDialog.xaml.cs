/*
 * Lets the user build a combo or meal from a given list of items, then validates it and checks
 * stock before the dialog closes with a true result. Each item gets a row with its own quantity
 * box, and changes in a box are written back to the matching item. SetView numbers the items' Id
 * from 1, and SetQuatity finds an item by that Id, so SetView must run before any quantity change
 * arrives. Model builds a new ComboModel from the current controls and items each time it is read,
 * and Submit_Click reads it for its price checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.WPF.Customs;

namespace ValbeVan.WPF.Sales
{
    /// <summary>
    /// Interaction logic for ComboProductsDialog.xaml
    /// </summary>
    public partial class ComboDialog
    {
        /// <summary>
        /// Items in this list get their Id overwritten by SetView and their Quantity overwritten by
        /// SetQuatity.
        /// </summary>
        private readonly List<ComboItemModel> _items;

        public ComboDialog(IEnumerable<ComboItemModel> items, List<string> descs)
        {
            InitializeComponent();
            _items = items.ToList();
           
            cmbDescription.ItemsSource = descs;

            // In kitchen mode the type is locked to index 1, which Model reports as IsMeal = true.
            if(App.Config.KitchenMode)
            {
                cmbType.SelectedIndex = 1;
                cmbType.IsEnabled = false;
            }

            // Must run after _items is assigned, because it builds one row per item.
            SetView();
            //set OK button, we don't have to change CancelButton  
            Buttons = new[] { new Button { Content ="Submit",IsDefault =true }, this.CancelButton };
            Buttons.First().Click += Submit_Click; ;
        }

        public ComboModel Model
        {
            get
            {
                // Reading this property throws if txtPrice holds text that Convert.ToDecimal
                // cannot parse.
                return new ComboModel
                {
                    StoreId = App.AppSettings.Store.Id,
                    Price = Convert.ToDecimal(txtPrice.Text),
                    Description = cmbDescription.Text,
                    Quantity = txQty.Quantity,
                    IsMeal =cmbType.SelectedIndex==1,
                    Items = _items
                };
            }
        }


        /// <summary>
        /// Clears and rebuilds every row, so calling it again does not duplicate rows, but it
        /// renumbers the item Ids.
        /// </summary>
        private void SetView()
        {
            wrpItems.Children.Clear();

            var index = 1;
            foreach (var item in _items)
            {
                // Ids are 1-based positions: the third item gets Id 3. SetQuatity relies on each
                // Id being unique.
                item.Id = index;
                

                var cvs = new Canvas{ Uid = index.ToString(),Height=35 };
                 

                cvs.Children.Add(new TextBlock
                {
                    Uid = index.ToString(),
                    Padding = new Thickness(4),
                    FontWeight = FontWeights.Bold,
                    Width = 420,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = string.Format("{0} ({1})", item.Description, item.Unit),
                });

                   

                // The box carries the item's Id so its change event can name the item. It shows 1
                // at first, but the item's own Quantity changes only when OnQuantityChanged
                // reaches SetQuatity.
                var qty = new QuantityBox
                {
                    Id = item.Id,
                    Uid = index.ToString(),
                    Margin = new Thickness(2, 0, 2, 0),
                    Width = 110,
                    VerticalAlignment = VerticalAlignment.Center,
                    Quantity = 1
                };
                // Pins the quantity box to the right edge of the row's canvas.
                Canvas.SetRight(qty,0);
                qty.OnQuantityChanged += SetQuatity;
                cvs.Children.Add(qty);

               
               

                var brd = new Border
                {
                    Margin = new Thickness(0, 0, 0, 5),
                    BorderThickness = new Thickness(0, 0, 0, 1),
                    BorderBrush = new SolidColorBrush{Color = Colors.LightGray},
                    Child = cvs
                };
               
                wrpItems.Children.Add(brd);
                index++;
            }

        }

        private void SetQuatity(object sender, QuantityEventArgs e)
        {
            try
            {
                // First throws if no item has this Id; the catch below turns that into an alert.
                var item = _items.First(x => x.Id == e.Id);
                item.Quantity = e.Quantity;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void CalculatePrice(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sums each item's TotalPrice and shows it with two decimals, e.g. 7.5 + 5 shows
                // "12.50".
                txtPrice.Text = _items.Sum(x => x.TotalPrice).ToString("N2");
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
           
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every check adds to this list, so the user sees all problems at once in one
                // alert, joined by new lines.
                var errors = new List<string>();

                if (string.IsNullOrEmpty(cmbDescription.Text))
                    errors.Add("Please enter a valid description for this item");

                if (txQty.Quantity == 0)
                    errors.Add("Please enter a valid quantity, quantity must be greater than zero");

                if (!App.IsNumeric(txtPrice.Text))
                    errors.Add("Price must be numeric");

                if (_items.Count() == 0)
                    errors.Add("Please make sure the list of items is not empty");

                if (_items.Count(x => x.Quantity == 0) > 0)
                    errors.Add("Please make sure you have entered quantity for all items");

                var model = Model;
                // The price must cover the total cost. When EnforceComboSellingPrice is on, it
                // must also cover the items' total selling price.
                if (model.Price < model.TotalCost)
                    errors.Add($"Can't sell below the cost price of ({model.TotalCost:N2})");

                if(App.Config.EnforceComboSellingPrice)
                {
                    if (model.Price < model.TotalPrice)
                        errors.Add($"Can't sell below the selling price of ({model.TotalPrice:N2})");
                }
                

                // An index below zero means no combo type is selected.
                if (cmbType.SelectedIndex < 0)
                    errors.Add("Please select a combo type from the list");

                if (errors.Any()) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // Stock out per product is the item quantity times the combo quantity, e.g. 2 per
                // combo × 3 combos = 6. DialogResult is set only if CheckStocks returns without
                // throwing.
                Shared.CheckStocks(_items.Select(x => new Stock
                {
                    StoreId = App.AppSettings.Store.Id,
                    ProductId = x.ProductId,
                    StockOut = x.Quantity * model.Quantity,
                }), App.AppSettings.Store.Id,App.Config.NegativeStockType);

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
