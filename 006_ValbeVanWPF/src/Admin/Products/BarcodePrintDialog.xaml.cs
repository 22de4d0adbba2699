/*
 * Asks which price profile and how many copies to use for printing barcodes, with the print mode's
 * name as the title. Callers read ProfileId and Copies after the dialog closes with success.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Extensions;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class BarcodePrintDialog : ModernDialog
    {
        public BarcodePrintDialog(BarcodePrintMode mode, List<ListItem> profiles, bool hideCopies = false)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            Title = mode.GetName();
            // Id 0, labelled as the current price, comes first ahead of the caller's profiles and
            // is preselected.
            var items = new List<ListItem> { new ListItem(0, "Current Price") };
            items.AddRange(profiles);
            cmbProfiles.ItemsSource = items;
            cmbProfiles.SelectedIndex = 0;
            txtCopies.Quantity = 1;
            // A hidden copies box keeps its value of 1, so Copies still returns a usable count.
            if (hideCopies) pnCopies.Visibility = Visibility.Collapsed;
        }

        public short Copies => (short)txtCopies.Quantity;

        /// <summary>
        /// Returns 0, the current price entry, when nothing is selected.
        /// </summary>
        public int ProfileId => cmbProfiles.SelectedItem is ListItem item ? item.Id : 0;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // At least one copy is required, and the alert keeps the dialog open.
                if (!txtCopies.IsValid || txtCopies.Quantity < 1)
                    throw new InvalidOperationException("Please enter the number of copies");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
