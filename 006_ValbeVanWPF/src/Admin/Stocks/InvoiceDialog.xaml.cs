/*
 * Modern UI dialog for invoices whose code-behind only loads its XAML layout and creates a stocks
 * repository when constructed.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for InvoiceDialog.xaml
    /// </summary>
    public partial class InvoiceDialog : ModernDialog
    {
        Repository.Stocks rep = new Repository.Stocks();

        public InvoiceDialog()
        {
            InitializeComponent();
        }
    }
}
