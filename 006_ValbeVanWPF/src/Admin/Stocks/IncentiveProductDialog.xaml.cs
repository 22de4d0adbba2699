/*
 * Shows a modal dialog for picking one of a store's stock items and entering a quantity, and in
 * receive mode an expiry date. The constructor loads the store's stock once for the chosen
 * departments. Typing in the search box filters that cached list, and the list is always shown
 * sorted by Description. Submit checks the input and sets DialogResult, after which the caller
 * reads Model. Send mode hides the expiry date, priced items by Price instead of CostPrice, and
 * also checks stock on hand.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Sales;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
	/// <summary>
	/// Interaction logic for IncentiveProductDialog.xaml
	/// </summary>
	public partial class IncentiveProductDialog : ModernDialog
	{
		readonly Repository.Stocks _rep;
		readonly List<StoreStockListItem> _products;
		readonly List<int> _departments = new List<int>();
		readonly ListItem _store;
		readonly bool _sendMode;

		public IncentiveProductDialog(Repository.Stocks rep, ListItem store, bool sendMode)

		{
			InitializeComponent();
			_rep = rep;
			_store = store;
			_sendMode = sendMode;

			// Configured department ids win if any is positive; otherwise the single app setting
			// is used, and if neither applies an empty array is passed.
			if (App.Config.DefaultDepartmentIds.Any(x => x > 0)) _departments.AddRange(App.Config.DefaultDepartmentIds);
			else if (App.AppSettings.DefaultDepartmentId > 0) _departments.Add(App.AppSettings.DefaultDepartmentId);

			_products = rep.GetStoreStocks (store.Id, _departments.ToArray ());

			if (_sendMode)
			{
				lblExpiry.Visibility = Visibility.Hidden;
				txtExpiryDate.Visibility = Visibility.Hidden;
			}

			// The Submit button must stay first in this array, because the next line wires Click
			// on Buttons.First().
			Buttons = new[]{new Button(){Content = "Submit", IsDefault = true}, CancelButton};
			Buttons.First().Click += Submit_Click;
		}

		private void This_Loaded (object sender, RoutedEventArgs e)
		{
			try
			{
				Products = _products;
			}
			catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		public IncentiveModelItem Model
		{
			get
			{
				// Read this only after a successful submit, since it dereferences SelectedProduct.
				return new IncentiveModelItem
				{
					ExpiryDate = txtExpiryDate.SelectedDate,
					ProductId = SelectedProduct.ProductId,
					Description = SelectedProduct.Description,
					ProductCost = _sendMode ? SelectedProduct.Price : SelectedProduct.CostPrice, 
					Quantity = Quantity
				};
			}
		}

		List<StoreStockListItem> Products
		{
			set
			{
				// Clearing ItemsSource before assigning the sorted copy makes the list rebind from
				// scratch.
				lst.ItemsSource = null;
				lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
				CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
			}
		}

		public StoreStockListItem SelectedProduct
		{
			get { return (StoreStockListItem) lst.SelectedItem; }
		}

		double Quantity
		{
			get
			{
				try
				{
					// If reading the quantity box throws, Quantity falls back to 0.
					return txtQuantity.Quantity;
				}
				catch (Exception)
				{
					return 0;
				}
			}
		}

		private void txtQ_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// Matches the search text anywhere in Tags, ignoring case; empty text matches
				// every product.
				Products = _products.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void txtExpiryDate_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				e.Handled = false;
				// Pressing Enter in the date box submits, going through the same validation.
				Submit_Click(sender, e);
			}
		}

		private void btnCalQty_Click (object sender, RoutedEventArgs e)
		{
			try
			{
				if (lst.SelectedIndex < 0)
					throw new InvalidOperationException("Please select a product from the list");

				var p = SelectedProduct;
				var product = _rep.GetProduct(p.ProductId);

				// PricesDialog opens only when the product has price entries, and its quantity
				// replaces the box only if accepted.
				if(product.Prices.Any())
				{
					var dialog = new PricesDialog(product, p.Quantity, _sendMode);
					dialog.ShowDialog();
					if(dialog.DialogResult.Value)
						txtQuantity.Quantity  =  dialog.Quantity;
				}
			}
			catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var errors = new List<string>();

				if (lst.SelectedIndex < 0) errors.Add("Please select a product from the list");

				var product = SelectedProduct;

				if (!txtQuantity.IsValid) errors.Add("Quantity must be numeric");
				else if (product != null)
				{
					var qty = txtQuantity.Quantity;
					//check whether whole
					if (!product.AllowFractions && Convert.ToInt32(qty) != qty) errors.Add("This is a whole item product, therefore only whole numbers are allowed");
					if (_sendMode && Quantity > product.Quantity) errors.Add("You don't have enough quantity " + product.Description + " in " + _store.Description + " to continue");
				}

				// All messages are shown in one alert, and DialogResult stays unset, so the dialog
				// remains open.
				if (errors.Any()) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

				e.Handled = false;
				DialogResult = true;
			}
			catch(Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
	}
}
