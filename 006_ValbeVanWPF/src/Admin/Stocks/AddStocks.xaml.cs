/*
 * Holds only the content defined in XAML; the constructor just builds it.
 */
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class AddStocks : UserControl
    {
        public AddStocks()
        {
            InitializeComponent();
        }
    }
}
