/*
 * Asks for an attendance device and a file, and exposes both to the caller once Submit succeeds.
 * Device is the combo box's index cast to AttendanceDevices, so the order of the items must match
 * the enum's values.
 */
namespace ValbeVan.WPF.HR.Payroll
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ValbeVan.Common.Enums;
    using FirstFloor.ModernUI.Windows.Controls;

    public partial class AttendanceLogsDialog
    {
        public AttendanceLogsDialog()
        {
            InitializeComponent();
            Buttons = new[]
                      {
                          new Button
                              {
                                  Content = "Submit",
                                  IsDefault = true
                              },
                          CancelButton
                      };
            // ReSharper disable once PossibleNullReferenceException
            Buttons.First().Click += Submit_Click;
            // Preselects the first item, so Device starts as the enum's value 0.
            cmbDevices.SelectedIndex = 0;
        }

        public AttendanceDevices Device => (AttendanceDevices)cmbDevices.SelectedIndex;

        public string FileName { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new System.Windows.Forms.OpenFileDialog();
                // The dialog's own result is not checked. A cancelled dialog leaves FileName
                // empty, which reaches the else branch and keeps this dialog open with an alert.
                dlg.ShowDialog();
                if (!string.IsNullOrEmpty(dlg.FileName))
                {
                    FileName = dlg.FileName;
                    DialogResult = true;
                }
                else
                    throw new InvalidOperationException("You must select a file to continue!");
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
