/*
 * Shows its XAML-defined content; the constructor adds no buttons or handlers of its own.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class OrderDialog : ModernDialog
    {
        public OrderDialog()
        {
            InitializeComponent();

        }

    }
}
