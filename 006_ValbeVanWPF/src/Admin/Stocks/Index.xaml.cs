/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{

    public partial class Index : UserControl
    {
        public Index()
        {
            InitializeComponent();
        }
    }
}
