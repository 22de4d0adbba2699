/*
 * Only loads its XAML-defined components and adds no logic of its own.
 */
namespace ValbeVan.WPF.HR.Payroll
{
    using FirstFloor.ModernUI.Windows.Controls;

    public partial class FreeDaysDialog
    {
        public FreeDaysDialog()
        {
            InitializeComponent();
        }
    }
}
