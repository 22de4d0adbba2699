/*
 * Takes a recounted quantity for an item and, optionally, the box it was counted in. The caller
 * constructs the dialog with the current quantity and whether fractions are allowed, and may call
 * SetBoxes to fill the box list. After a true DialogResult it reads Quantity and BoxId.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class RecountQuantityDialog : ModernDialog
    {
        public RecountQuantityDialog(double quantity, bool allowFractions)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _allowFractions = allowFractions;
            // ToString uses the current culture, which is the same culture double.TryParse reads
            // with on submit.
            txtQuantity.Text = quantity.ToString();
            txtQuantity.Focus();
            txtQuantity.SelectAll();
        }

        private readonly bool _allowFractions;

        public double Quantity { get; private set; }

        /// <summary>
        /// The value is null when nothing is selected or SetBoxes was never called; otherwise it is
        /// the selected int from boxIds.
        /// </summary>
        public int? BoxId => cmbBoxes.SelectedItem as int?;

        public void SetBoxes(System.Collections.Generic.List<int> boxIds, int? boxId)
        {
            cmbBoxes.ItemsSource = boxIds;
            // If boxId is null or not in boxIds, nothing ends up selected, so BoxId returns null.
            cmbBoxes.SelectedItem = boxId;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                double qty;
                // Zero passes; negative values and unparsable text are refused before the fraction
                // check runs.
                if (!double.TryParse(txtQuantity.Text, out qty) || qty < 0)
                    throw new InvalidOperationException("Please enter a valid quantity");
                // qty % 1 is the fractional part, so 2.5 gives 0.5 and is refused, while 3.0 gives
                // 0 and passes.
                if (!_allowFractions && qty % 1 != 0)
                    throw new InvalidOperationException("This item does not allow fractions");
                Quantity = qty;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
