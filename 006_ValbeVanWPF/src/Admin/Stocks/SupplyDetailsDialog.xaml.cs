/*
 * Creates the supply details dialog by loading its XAML content, with no other code-behind logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for SupplyDetailsDialog.xaml
    /// </summary>
    public partial class SupplyDetailsDialog
    {
        public SupplyDetailsDialog()
        {
            InitializeComponent();
        }
    }
}
