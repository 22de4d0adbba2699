/*
 * A dialog whose content comes only from its markup. The code does nothing beyond
 * InitializeComponent.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class PackedItemsDialog : ModernDialog
    {
        public PackedItemsDialog()
        {
            InitializeComponent();

        }

    }
}
