/*
 * Edits how much of one product goes from this store to each other outlet. The constructor shows
 * the product's price, its cost (only to users with the cost-price role) and its stock. It then
 * builds one row for each other outlet, holding a label, an editable quantity box and a read-only
 * box of projected stock. Typing in a quantity box writes straight into the passed-in
 * TransferProduct and refreshes the projected figures, whether or not the dialog is later
 * submitted. Submit checks every row and the store balance before closing with a true result.
 * Model returns that same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class AddTransferProductDialog : ModernDialog
    {
        private readonly Entities.TransferProduct _item;
        private readonly TextBox TextToFocus;
        public AddTransferProductDialog(Data.StoreStockListItem product, Entities.TransferProduct item)
        {
            InitializeComponent();
            _item = item;
            txtCurrentCost.Text = App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.ViewCostPrice) ? product.CostPrice.ToString("N2") : "--";
            // The text boxes keep the starting stock figures. The matching labels are later
            // overwritten by DisplayQuantity with the projected balances.
            txtCurrentStock.Text = item.ExistingStockInStore.ToString();
            lblCurrentStock.Text = item.ExistingStockInStore.ToString();
            txtTotalStock.Text = item.ExistingStockInTotal.ToString();
            lblTotalStock.Text = item.ExistingStockInTotal.ToString();
            txtCurrentPrice.Text = product.Price.ToString("N2");
            // The panel stays hidden when there are no outlet transfers at all. The current
            // outlet's own entry is skipped in the loop below.
            if (_item.OutletTransfers.Any())
            {
                stkOutletTransfer.Visibility = Visibility.Visible;
                bool firstrun = false;
                foreach (var transfer in _item.OutletTransfers.Where(x => x.OutletId != App.Config.OutletId))
				{
                    var pn = new WrapPanel
					{
						Width = 265,
						ToolTip = $"Consumption rate in {transfer.OutletDescription}: {transfer.DailyRate:N4} per day",
                        Name = $"pnOutlet_{transfer.OutletId}",
						Margin = new Thickness(0, 0, 0, 5)
					}; pn.Children.Add(new Label { Width = 110, Padding = new Thickness(3), Content = transfer.OutletDescription });
					// Row layout is fixed: child 0 is the label, child 1 the quantity box and
					// child 2 the read-only stock box. The key-up and submit handlers find boxes
					// by these positions, and Uid carries the outlet id used for lookup.
					var t = new TextBox
					{
						Name = $"txtOutlet_{transfer.OutletId}",
						Uid = transfer.OutletId.ToString(),
						Width = 74,
						Margin = new Thickness(0, 0, 1, 0),
						Text = transfer.Quantity.ToString()
					};
					// Only the first generated quantity box is remembered, so this_Loaded can
					// focus it and select its text.
					if (!firstrun)
					{
                        TextToFocus = t;
						firstrun = true;
					}
                    t.GotFocus += txt_GotFocus;
					t.KeyUp += txtQuantity_KeyUp;
					pn.Children.Add(t);
					pn.Children.Add(new TextBox
					{
						Name = $"txtOutletEx_{transfer.OutletId}",
						Width = 74,
						Text = transfer.ExistingStock.ToString(),
						IsReadOnly = true,
                        IsTabStop = false
					});
                    pnOutletTransfer.Children.Add(pn);
				}
            }
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            if (TextToFocus == null) return;
            TextToFocus.Focus();
            TextToFocus.SelectAll();
        }

        public Entities.TransferProduct Model => _item;

        void DisplayQuantity()
		{
			lblCurrentStock.Text = _item.FutureBalanceInStore.ToString();
			lblTotalStock.Text = _item.FutureBalanceInTotal.ToString();
		}

        private void txtQuantity_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				var txt = (TextBox)sender;
				// The outlet is found by the id stored in Uid. Text that is not a number, such as
				// an empty box while retyping, throws here and is ignored, which leaves the
				// previous quantity and figures in place.
				_item.OutletTransfers.First(x => x.OutletId == Convert.ToInt32(txt.Uid)).Quantity = Convert.ToDouble(txt.Text);
				((TextBox)((WrapPanel)txt.Parent).Children[2]).Text = _item.OutletTransfers.First(x => x.OutletId == Convert.ToInt32(txt.Uid)).FutureStock.ToString();
				DisplayQuantity();
			}
			catch { }
		}

        private void txt_GotFocus(object sender, RoutedEventArgs e)
		{
			try
			{
				((TextBox)sender).SelectAll();
			}
			catch (Exception) { }
		}

        private void Submit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var errors = new List<string>();

				// check that textboxes have nurmerics
				foreach (var row in pnOutletTransfer.Children)
				{
					var wrap = (WrapPanel)row;
					var txt = (TextBox)wrap.Children[1];
					// The loop stops at the first bad row, so at most one row message is reported.
					if (!App.IsNumeric(txt.Text))
					{
						errors.Add("Transfer quantity must be numeric");
						break;
					}
					var qty = Convert.ToDouble(txt.Text);
					// Convert.ToInt32 rounds, so a fractional value differs from its rounded form.
					// For example, 2.5 becomes 2 and is rejected, while 3 passes.
					if (!_item.AllowFractions && Convert.ToInt32(qty) != qty)
					{
						errors.Add("This is a whole item product, therefore only whole numbers are allowed for transfer quantity");
						break;
					}
				}
				// This is read after the row checks, so a row error and this balance error can
				// appear together in one alert.
				if (_item.FutureBalanceInStore < 0)
                {
                    errors.Add("The transfer quantity cannot be greater than the balance in the store");
                }
				if (errors.Count != 0)
				{
					throw new InvalidOperationException($"{string.Join(Environment.NewLine, errors)}");
				}
				DialogResult = true;
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
    }
}
