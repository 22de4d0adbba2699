using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for Index.xaml
    /// </summary>
    public partial class Index : UserControl
    {
        /// <summary>
        /// Placeholder page for the accounts section; it has no content of its own.
        /// </summary>
        public Index()
        {
            InitializeComponent();
        }
    }
}
