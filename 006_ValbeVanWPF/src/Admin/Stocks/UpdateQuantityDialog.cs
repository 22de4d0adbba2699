/*
 * Edits an order item's quantity, its agreed price and, where packs apply, its pack choice.
 * Changes are written directly into the passed-in item, which UpdatedItem returns. The constructor
 * fills the fields from the item and builds a pack list that begins with a base-units entry. It
 * sets _initializing so the pack handler ignores selections made during setup. A pack change
 * updates SelectedPriceId on the item as soon as it is picked, while Submit validates the
 * quantity, stores it and any parsed agreed price, then sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class UpdateQuantityDialog : ModernDialog
    {
        private readonly OrderItemModel _item;
        /// <summary>
        /// True only during construction, so Pack_SelectionChanged ignores the selection the
        /// constructor sets.
        /// </summary>
        private bool _initializing;

        public UpdateQuantityDialog(OrderItemModel item)
        {
            _initializing = true;
            InitializeComponent();

            _item = item;

            lblHeading.Text = $"Update order quantity for {item.Description} in the current order";
            txtCurrentCost.Text = item.Cost.ToString("N2");
            // With pack selection, "current" shows RecommendedBaseQuantity rather than Quantity,
            // matching the relabelled caption.
            txtCurrentQty.Text = (item.PackSelectionSpecified ? item.RecommendedBaseQuantity : item.Quantity).ToString();
            txtQuantity.Quantity = item.Quantity;
            txtAgreedPrice.Text = item.AgreedPrice?.ToString("N2") ?? string.Empty;
            pnlPack.Visibility = item.PackSelectionSpecified ? Visibility.Visible : Visibility.Collapsed;
            lblPackSummary.Visibility = pnlPack.Visibility;

            if (item.PackSelectionSpecified)
            {
                lblCurrentQuantity.Content = "Recommended Quantity";
                var offerings = new List<OrderPackOffering>
                {
                    new OrderPackOffering
                    {
                        // PriceId 0 marks the base-unit entry (pack size 1) placed ahead of the
                        // item's own offerings.
                        PriceId = 0,
                        ProductId = item.ProductId,
                        Description = "Base units",
                        PackSize = 1
                    }
                };
                offerings.AddRange(item.PackOfferings);
                cboPack.ItemsSource = offerings;
                // A null SelectedPriceId selects the base-units entry.
                cboPack.SelectedItem = offerings.First(x => x.PriceId == (item.SelectedPriceId ?? 0));
            }

            // Cleared before the summary update so later pack changes by the user are handled.
            _initializing = false;
            UpdatePackSummary();

            if (item.PackSelectionSpecified)
            {
                cboPack.Focus();
            }
            else
            {
                txtQuantity.Focus();
                txtQuantity.SelectAll();
            }


            // Submit is the default button, so Enter triggers it; CancelButton comes from
            // ModernDialog.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// The same instance passed to the constructor, changed in place.
        /// </summary>
        public OrderItemModel UpdatedItem => _item;

        private void Pack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = cboPack.SelectedItem as OrderPackOffering;
            if (_initializing || selected == null)
            {
                return;
            }

            // PriceId 0 maps back to null.
            _item.SelectedPriceId = selected.PriceId == 0 ? (int?)null : selected.PriceId;
            // Reloads the box from _item.Quantity so it shows what the item reports after the pack
            // change.
            txtQuantity.Quantity = _item.Quantity;
            UpdatePackSummary();
        }

        private void UpdatePackSummary()
        {
            if (!_item.PackSelectionSpecified)
            {
                return;
            }

            // Prefixes a notice when the item reports its saved pack as unavailable.
            lblPackSummary.Text = (_item.PackPreferenceUnavailable ? "Saved pack unavailable. " : string.Empty) +
                                  _item.PackSummary;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                // Whole-number check example: 2.5 with AllowFractions false gives
                // Convert.ToInt32(2.5) = 2, which differs from 2.5, so it is rejected.
                if (!txtQuantity.IsValid)
                {
                    errors.Add("Please enter a valid new quantity");
                }
                else
                {
                    var quantity = txtQuantity.Quantity;
                    if (quantity <= 0)
                    {
                        errors.Add("Quantity cannot be zero or less");
                    }
                    else if (!_item.AllowFractions && Convert.ToInt32(quantity) != quantity)
                    {
                        errors.Add(
                            "This is a whole item product, therefore only whole numbers are allowed");
                    }
                }

                if (errors.Count > 0)
                {
                    // All messages are joined on new lines and shown by the catch below;
                    // DialogResult is not set on this path.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                _item.Quantity = txtQuantity.Quantity;
                txtQuantity.Quantity = _item.Quantity;
                // Empty or unparsable text leaves the existing AgreedPrice as it was.
                if (!string.IsNullOrEmpty(txtAgreedPrice.Text) &&
                    decimal.TryParse(txtAgreedPrice.Text, out var agreedPrice))
                {
                    _item.AgreedPrice = agreedPrice;
                }

                // Setting DialogResult closes the dialog and tells the caller to read UpdatedItem.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
