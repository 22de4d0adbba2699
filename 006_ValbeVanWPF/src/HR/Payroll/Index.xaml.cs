/*
 * Code-behind for the Index view, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class Index
    {
        public Index()
        {
            InitializeComponent();
        }
    }
}
