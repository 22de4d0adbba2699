using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    /// <summary>
    /// Interaction logic for Loader.xaml
    /// </summary>
    public partial class Loader : UserControl
    {
        /// <summary>
        /// Holds no logic beyond loading its layout.
        /// </summary>
        public Loader()
        {
            InitializeComponent();
        }
    }
}
