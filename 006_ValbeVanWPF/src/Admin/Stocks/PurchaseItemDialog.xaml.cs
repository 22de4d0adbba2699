/*
 * Edits one SupplyItem line of a stock posting: its quantity, its unit or total cost, its expiry
 * and batch number, and how much of it goes to each store or outlet. The constructor reads the
 * product once, fills the fields from the item, and builds one row of boxes for each store and
 * outlet transfer. Key handlers write typed values straight into the shared _item and refresh the
 * derived figures. The _isTotal flag records whether unit cost or total cost was typed last, and
 * so decides which of the two is computed. Submit validates, copies the final values into _item,
 * prices every transfer at the new unit cost and closes with DialogResult true; the caller then
 * reads Item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Extensions;
using ValbeVan.Common.Utilities;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Admin.Products;
using ValbeVan.Common;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for PurchaseItemDialog.xaml
    /// </summary>
    public partial class PostingItemDialog
    {
        private readonly ValbeVan.Repository.Stocks _stockRep;
        private readonly ValbeVan.Repository.Products _productRep;
        private readonly bool _allowTransferToStores;
        private readonly bool _allowTransferToOutlets;
        private readonly SupplyItem _item;
        private readonly Product _product;
        /// <summary>
        /// True after the total-cost box was last edited and false after the unit-cost box was;
        /// CalculateCost and Submit_Click both use it to decide which cost is computed from the
        /// other.
        /// </summary>
        private bool _isTotal;

        public PostingItemDialog(ValbeVan.Repository.Stocks stockRep, ValbeVan.Repository.Products productRep, bool allowTransferToStores,
            bool allowTransferToOutlets, SupplyItem supplyItem)
        {
            InitializeComponent();
            _stockRep = stockRep;
            _productRep = productRep;
            _item = supplyItem;
            // The product is loaded once and kept so that btnCalQty_Click can open its price list;
            // the calculator button only appears when the product has prices.
            _product = _productRep.GetProduct(_item.ProductId);
            if (_product.Prices.Any()) btnCalQty.Visibility = Visibility.Visible;

            _allowTransferToStores = allowTransferToStores;
            _allowTransferToOutlets = allowTransferToOutlets;

            txHeading.Text = _item.Description;
            txtCurrentCost.Text = _item.LastCost.ToString("N2");
            txtCurrentStock.Text = _item.ExistingStock.ToString();
            lblCurrentStock.Text = _item.FutureBalance.ToString();
            txtCurrentPrice.Text = _item.CurrentPrice.ToString("N2");
            txtNewCost.Text = _item.NewCost.ToString("N2");
            txtTotalCost.Text = _item.TotalCost.ToString("N2");
            txtQuantity.Text = _item.Quantity.ToString();

            // The first profit figures come from the item's own values, because the text boxes may
            // still hold formatted strings at this point.
            SetProfitDisplay(_item.CurrentPrice, _item.NewCost, _item.Quantity);
            if (_item.ExpiryDate.HasValue) txtExpiryDate.SelectedDate = _item.ExpiryDate;
            if (!string.IsNullOrEmpty(_item.BatchNo)) txtBatchNo.Text = _item.BatchNo;

            if (_allowTransferToStores && _item.StoreTransfers.Any())
            {
                stkStoreTransfer.Visibility = Visibility.Visible;
                foreach (var item in _item.StoreTransfers)
                {
                    var storeId = $"{item.StoreId}";
                    var panel = new WrapPanel()
                    {
                        Width = 255,
                        Name = "pnStore_" + storeId,
                        Margin = new Thickness(0, 0, 0, 5)
                    };

                    panel.Children.Add(new Label
                    {
                        Width = 110, Padding = new Thickness(3),
                        Content = item.StoreDescription
                    });

                    // Uid holds the store id so that Store_KeyUp can find the matching transfer
                    // entry, since the box itself carries no other link to it.
                    var txtTransferQty = new TextBox
                    {
                        Name = "txtStore_" + storeId,
                        Uid = item.StoreId.ToString(),
                        Width = 69,
                        Margin = new Thickness(0, 0, 1, 0),
                        Text = item.Quantity.ToString()
                    };
                    txtTransferQty.GotFocus += txt_GotFocus;
                    txtTransferQty.KeyUp += Store_KeyUp;

                    panel.Children.Add(txtTransferQty);

                    // Child order in each row must stay label, quantity box, balance box:
                    // Store_KeyUp writes into Children[2] and Submit_Click reads Children[1].
                    panel.Children.Add(new TextBox
                    {
                        Name = "txtStoreEx_" + storeId,
                        Width = 69,
                        Text = item.ExistingStock.ToString(),
                        IsReadOnly = true,
                        IsTabStop = false
                    });

                    pnStoreTransfer.Children.Add(panel);
                }
            }

            if (_allowTransferToOutlets && _item.OutletTransfers.Any())
            {
                stkOutletTransfer.Visibility = Visibility.Visible;
                foreach (var item in _item.OutletTransfers)
                {
                    var panel = new WrapPanel()
                    {
                        Width = 255,
                        ToolTip = $"Consumption rate in {item.OutletDescription}: {item.DailyRate:N4} per day",
                        Name = $"pnOutlet_{item.OutletId}",
                        Margin = new Thickness(0, 0, 0, 5)
                    };
                    panel.Children.Add(new Label
                        {Width = 110, Padding = new Thickness(3), Content = item.OutletDescription});

                    // Outlet rows use the same three-child layout as store rows, and Outlet_KeyUp
                    // and Submit_Click rely on it in the same way.
                    var txtTransferQty = new TextBox
                    {
                        Name = $"txtOutlet_{item.OutletId}",
                        Uid = item.OutletId.ToString(),
                        Width = 69,
                        Margin = new Thickness(0, 0, 1, 0),
                        Text = item.Quantity.ToString()
                    };
                    txtTransferQty.KeyUp += Outlet_KeyUp;
                    txtTransferQty.GotFocus += txt_GotFocus;

                    panel.Children.Add(txtTransferQty);
                    panel.Children.Add(new TextBox
                    {
                        Name = $"txtOutletEx_{item.OutletId}", Width = 69,
                        Text = item.ExistingStock.ToString(), IsReadOnly = true, IsTabStop = false
                    });

                    pnOutletTransfer.Children.Add(panel);
                }
            }

            // This overrides the visibility set above: a section is shown whenever its transfer
            // kind is allowed, even with no rows, and hidden when it is not allowed.
            stkStoreTransfer.Visibility = _allowTransferToStores ? Visibility.Visible : Visibility.Collapsed;
            stkOutletTransfer.Visibility = _allowTransferToOutlets ? Visibility.Visible : Visibility.Collapsed;
            // The dialog's buttons are replaced here; the first is the default "Add to List"
            // button, so Enter submits through Submit_Click.
            Buttons = new[] {new Button {Content = "Add to List", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Profit is price minus cost, and the margin is that profit as a percentage of cost. For
        /// example, price 12 and cost 10 give 2.00 (20.00%), and quantity 5 gives a total of 10.00
        /// (20.00%). A cost of zero or less shows a 0% margin instead of dividing by it.
        /// </summary>
        private void SetProfitDisplay(decimal price, decimal cost, double quantity)
        {
            var profit = price - cost;
            var marginPercent = cost > 0 ? profit / cost * 100 : 0;
            txSingleProfit.Text = $"{profit:N2} ({marginPercent:N2}%)";
            txTotalProfit.Text = $"{profit * (decimal) quantity:N2} ({marginPercent:N2}%)";
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // The user is reloaded before any role check, so the price button reflects the roles
            // as they are now and not as they were at login.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            if (App.CurrentUser.HasRole(Roles.CanSellAtLowerPrice) ||
                App.CurrentUser.HasRole(Roles.CanChangePrices)) btnPrice.Visibility = Visibility.Visible;
            if (stkOutletTransfer.Visibility == Visibility.Visible && stkStoreTransfer.Visibility == Visibility.Visible)
            {
                // When both transfer sections are visible, each scroll area is capped at 70 or 105
                // depending on a row count, so that both fit in the dialog.
                scrlStore.MaxHeight = _item.OutletTransfers.Count > 2 ? 70 : 105;
                scrlOutlet.MaxHeight = _item.StoreTransfers.Count > 2 ? 70 : 105;
            }

            txtQuantity.Focus();
            txtQuantity.SelectAll();
        }

        /// <summary>
        /// This is the same SupplyItem instance that was passed in. The key handlers write quantity
        /// and transfer changes into it as the user types, so those changes are already on it even
        /// when the dialog is cancelled.
        /// </summary>
        public SupplyItem Item => _item;

        private void btnPrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The product is fetched fresh and given the typed new cost when that is numeric,
                // so the price dialog starts from the cost being entered here.
                var p = _productRep.GetProduct(_item.ProductId);
                p.Cost = App.IsNumeric(txtNewCost.Text) ? Convert.ToDecimal(txtNewCost.Text) : p.Cost;
                var win = new PriceChangeDialog(_productRep, p);
                win.ShowDialog();
                if (win.DialogResult.Value)
                {
                    // Only the displayed cost and the item's CurrentPrice are updated;
                    // CalculateCost later reads the price back from txtCurrentPrice.
                    txtCurrentCost.Text = Convert.ToDecimal(win.txtCost.Text).ToString("N2");
                    txtCurrentPrice.Text = win.txtPrice.Price.ToString("N2");
                    _item.CurrentPrice = win.txtPrice.Price;
                }
            }
            catch (Exception ex)
            {
                App.Alert("Price could not be changed, " + ex.Message);
            }
        }

        private void btnSupplyHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var win = new SupplyHistoryDialog();
                win.lstPurchases.ItemsSource = _stockRep.GetRecentPurchases(_item.ProductId, 1000);
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnCalQty_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_product.Prices.Any())
                {
                    // If the price dialog is accepted, its quantity replaces the item quantity,
                    // and the balance and cost are recalculated just as if the quantity had been
                    // typed.
                    var win = new Sales.PricesDialog(_product, 0, false);
                    win.ShowDialog();
                    if (win.DialogResult.Value)
                    {
                        txtQuantity.Text = win.Quantity.ToString();
                        _item.Quantity = win.Quantity;
                        DisplayQuantity();
                        CalculateCost();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void DisplayQuantity()
        {
            // FutureBalance is computed by the item from its quantity and transfers, so this is
            // called after any of those change.
            lblCurrentStock.Text = _item.FutureBalance.ToString();
        }

        private void CalculateCost()
        {
            // The profit fields show "--" until the calculation finishes; if a conversion throws
            // first, the callers swallow it and the placeholders stay. Unit mode: cost 2.50 and
            // quantity 4 give total 10.00. Total mode: total 10 and quantity 4 give cost 2.50,
            // while quantity 0 throws a divide-by-zero error.
            txSingleProfit.Text = "--";
            txTotalProfit.Text = "--";
            if (_isTotal)
                txtNewCost.Text = (Convert.ToDecimal(txtTotalCost.Text) /
                                   Convert.ToDecimal(txtQuantity.Text)).ToString("N2");
            else
                txtTotalCost.Text = (Convert.ToDecimal(txtNewCost.Text) *
                                     Convert.ToDecimal(txtQuantity.Text)).ToString("N2");

            SetProfitDisplay(
                Convert.ToDecimal(txtCurrentPrice.Text), Convert.ToDecimal(txtNewCost.Text),
                Convert.ToDouble(txtQuantity.Text));
        }

        /// <summary>
        /// Shared by the transfer boxes created in the constructor, so that typing replaces their
        /// whole value.
        /// </summary>
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            var txt = (TextBox) sender;
            txt.SelectAll();
        }

        private void txtQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Partial or non-numeric input throws here and is ignored, so the item keeps the
                // last quantity that parsed.
                _item.Quantity = Convert.ToDouble(txtQuantity.Text);
                DisplayQuantity();
                CalculateCost();
            }
            catch
            {
                // ignored
            }
        }

        private void txtNewCost_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                _isTotal = false;
                CalculateCost();
            }
            catch
            {
                // ignored
            }
        }

        private void txtTotalCost_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                _isTotal = true;
                CalculateCost();
            }
            catch
            {
                // ignored
            }
        }

        private void Store_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // First throws when no transfer matches the Uid, and Convert throws on non-numeric
                // text; either error is ignored, leaving the item and the balance box unchanged.
                var txt = (TextBox) sender;
                _item.StoreTransfers.First(x => x.StoreId == Convert.ToInt32(txt.Uid))
                    .Quantity = Convert.ToDouble(txt.Text);
                ((TextBox) ((WrapPanel) txt.Parent).Children[2]).Text
                    = _item.StoreTransfers.First(x => x.StoreId == Convert.ToInt32(txt.Uid)).FutureStock.ToString();
                //^the non-user editable textbox that shows the remaining balance after transfer
                DisplayQuantity();
            }
            catch
            {
                // ignored
            }
        }

        private void Outlet_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                var txt = (TextBox) sender;
                _item.OutletTransfers.First(x => x.OutletId == Convert.ToInt32(txt.Uid))
                    .Quantity = Convert.ToDouble(txt.Text);
                ((TextBox) ((WrapPanel) txt.Parent).Children[2]).Text
                    = _item.OutletTransfers.First(x => x.OutletId == Convert.ToInt32(txt.Uid)).FutureStock.ToString();
                //^the non-user editable textbox that shows the remaining balance after transfer
                DisplayQuantity();
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Validation runs in two passes, each collecting messages and throwing them as one
        /// exception. The catch shows the message and leaves DialogResult unset, so the dialog
        /// stays open.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(txtQuantity.Text))
                    errors.Add("Please enter product quantity");
                else if (!App.IsNumeric(txtQuantity.Text))
                    errors.Add("Quantity must be numeric");
                else
                {
                    var qty = Convert.ToDouble(txtQuantity.Text);
                    if (qty <= 0)
                    {
                        errors.Add("Quantity cannot be zero or less");
                    }
                    // Convert.ToInt32 rounds, so a fractional quantity such as 2.5 becomes 2, does
                    // not equal 2.5, and is rejected for whole-item products.
                    if (!_item.AllowFractions && Convert.ToInt32(qty) != qty)
                    {
                        errors.Add("This is a whole item product, therefore only whole numbers are allowed for quantity");
                    }
                }

                if (string.IsNullOrEmpty(txtNewCost.Text))
                    errors.Add("Please enter product cost price");
                else if (!App.IsNumeric(txtNewCost.Text))
                    errors.Add("Cost price must be numeric");
                else if (Convert.ToDecimal(txtNewCost.Text) <= 0)
                    errors.Add("Cost Price cannot be zero or less");
                if (!Utils.IsValidExpiryDate(txtExpiryDate.SelectedDate, App.Config.EnforceExpiry, Shared.Now))
                    errors.Add("Please select a valid expiry date");
                // A batch number is accepted only when the expiry date box has text.
                if (!string.IsNullOrEmpty(txtBatchNo.Text) && string.IsNullOrEmpty(txtExpiryDate.Text))
                    errors.Add("Can't have batch no without expiry date");

                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));


                // Quantity must be stored before NewCost, because in total mode NewCost is divided
                // by it. For example, total 100 and quantity 8 give 12.5.
                _item.Quantity = Convert.ToDouble(txtQuantity.Text);

                _item.NewCost = _isTotal
                    ? Convert.ToDecimal(txtTotalCost.Text) / (decimal) _item.Quantity
                    : Convert.ToDecimal(txtNewCost.Text);
                _item.ExpiryDate = txtExpiryDate.SelectedDate;
                _item.BatchNo = txtBatchNo.Text;
                // Every transfer is priced at the new unit cost.
                if (_item.OutletTransfers.Any()) _item.OutletTransfers.ForEach(x => x.Price = _item.NewCost);
                if (_item.StoreTransfers.Any()) _item.StoreTransfers.ForEach(x => x.Price = _item.NewCost);
                // This second pass runs after _item has already been updated above, so a transfer
                // error still leaves the new quantity, cost, expiry and batch on the item.
                var tErrors = new List<string>();
                foreach (WrapPanel panel in pnStoreTransfer.Children)
                {
                    // Children[1] is the editable quantity box. Only its text is checked here; the
                    // quantity on the transfer entry was set earlier by the key handlers.
                    var txt = (TextBox) panel.Children[1];
                    if (!App.IsNumeric(txt.Text))
                        tErrors.Add("Transfer quantity must be numeric");
                    else
                    {
                        var qty = Convert.ToDouble(txt.Text);
                        if (qty < 0)
                            tErrors.Add("Transfer quantity cannot be less than zero");
                        if (!_item.AllowFractions && Convert.ToInt32(qty) != qty)
                        {
                            tErrors.Add(
                                "This is a whole item product, therefore only whole numbers are allowed for transfer quantity");
                        }
                    }
                }

                foreach (WrapPanel panel in pnOutletTransfer.Children)
                {
                    var txt = (TextBox) panel.Children[1];
                    if (!App.IsNumeric(txt.Text))
                        tErrors.Add("Transfer quantity must be numeric");
                    else
                    {
                        var qty = Convert.ToDouble(txt.Text);
                        if (qty < 0)
                            tErrors.Add("Transfer quantity cannot be less than zero");
                        if (!_item.AllowFractions && Convert.ToInt32(qty) != qty)
                        {
                            tErrors.Add(
                                "This is a whole item product, therefore only whole numbers are allowed for transfer quantity");
                        }
                    }
                }

                // A negative FutureBalance means the store and outlet transfers add up to more
                // than the stock available.
                if (_item.FutureBalance < 0)
                    tErrors.Add("The transfer quantity cannot be greater than the balance in the store");

                if (tErrors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, tErrors));


                // Setting DialogResult closes the dialog and tells the caller that Item holds
                // accepted values.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
