using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for Index.xaml
    /// </summary>
    public partial class Index : UserControl
    {
        /// <summary>
        /// A placeholder view whose markup holds only an empty grid.
        /// </summary>
        public Index()
        {
            InitializeComponent();
        }
    }
}
