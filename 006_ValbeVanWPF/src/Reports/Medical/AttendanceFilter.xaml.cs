/*
 * Submit-or-cancel dialog for a report filter. Submit just closes it with a true DialogResult and
 * leaves the caller to read the dialog's controls, while cancelling goes through ModernDialog's
 * CancelButton.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using ValbeVan.Repository;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Medical
{
    /// <summary>
    /// Interaction logic for AttendanceFilter.xaml
    /// </summary>
    public partial class AttendanceFilter : ModernDialog
    {
        public AttendanceFilter()
        {
            InitializeComponent();
            Buttons = new Button[]
            {
                new Button { Content = "Submit",IsDefault=true},
                CancelButton
            };

            // First() is the Submit button, because the array places it ahead of CancelButton.
            Buttons.First().Click += Submit_Click;
        }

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
