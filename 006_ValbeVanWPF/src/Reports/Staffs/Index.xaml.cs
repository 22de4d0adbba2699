using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Staffs
{
    /// <summary>
    /// Interaction logic for Index.xaml
    /// </summary>
    public partial class Index : UserControl
    {
        /// <summary>
        /// Hosts the Staff Logs and Attendance tabs.
        /// </summary>
        public Index()
        {
            InitializeComponent();
        }
    }
}
