/*
 * Lets the user pick products for a stock transfer from a searchable list, working like the
 * order-product picker. The caller fills oProducts, key-ups in the search box filter it into the
 * list sorted by description, and Submit closes with a true result once something is selected.
 * Models then turns each selected product into a transfer item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class AddTransferProductsDialog : ModernDialog
    {
        public List<Product> oProducts { get; set; }
        
        public List<Product> Products
		{
			get
			{
				return (List<Product>)lst.ItemsSource;
			}
			set
			{
				lst.ItemsSource = null;
				lst.ItemsSource = value.OrderBy(x => x.Description).ToList(); System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
			}
		}
        public AddTransferProductsDialog()
        {
            InitializeComponent();
            
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public IEnumerable<TransferItem> Models
		{
			get
			{
                // Deferred projection over the current selection. Each item starts with zero
                // quantity and takes the product's cost as its price.
                return lst.SelectedItems.Cast<Product>().Select(x => new TransferItem
            {
                ProductId = x.ProductId,
                Description = x.Description,
                Quantity = 0,
                Price = x.Cost
            });
			}
		}

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Uses the same case-insensitive match over code, description, category,
				// department and manufacturer. Any failure, such as oProducts not yet being set,
				// is shown as an alert.
				Products = oProducts.Where(x => x.Code.ToLower().Contains(txtQ.Text.ToLower()) || x.Description.ToLower().Contains(txtQ.Text.ToLower()) || x.Category.Description.ToLower().Contains(txtQ.Text.ToLower()) || x.Category.Department.Description.ToLower().Contains(txtQ.Text.ToLower()) || x.Manufacturer.Name.ToLower().Contains(txtQ.Text.ToLower())).ToList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

        private void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var errors = new List<string>();
				// SelectedIndex stays at -1 when nothing is selected.
				if (lst.SelectedIndex < 0)
				{
					errors.Add("Please search for and select a brand");
				}
				if (errors.Count != 0)
					throw new InvalidOperationException($"{string.Join(Environment.NewLine, errors)}");
				DialogResult = true;
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
    }
}
