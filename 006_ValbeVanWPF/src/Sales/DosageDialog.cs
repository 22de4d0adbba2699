/*
 * Modal dialog that builds a one-line dosage instruction from three combo box texts. The caller
 * reads Dosage after a true DialogResult.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Sales
{
    /// <summary>
    /// Interaction logic for DosageDialog.xaml
    /// </summary>
    public partial class DosageDialog : ModernDialog
    {
        public DosageDialog()
        {
            InitializeComponent();
            // Replaces the stock buttons with a default Submit, so Enter triggers it, plus the
            // built-in Cancel.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Nothing is validated, so empty combos still yield "Use" followed by spaces.
        /// </summary>
        public string Dosage => "Use " + cmbTabs.Text + " " + cmbFrequency.Text + " " + cmbDay.Text;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
