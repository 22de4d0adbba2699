namespace ValbeVan.WPF.Reports.Transactors
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Index.xaml
    /// </summary>
    public partial class Index : UserControl
    {
        /// <summary>
        /// Placeholder page with no content or logic of its own.
        /// </summary>
        public Index()
        {
            InitializeComponent();
        }
    }
}
