/*
 * Offers the available serial port names in an editable list and, once Submit accepts a non-empty
 * value, returns the chosen or typed name through SerialPort.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Models;
using Shared = ValbeVan.Shared;

namespace ValbeVan.WPF.Dialogs
{
    using SerialPortHelper = CALVONOR.ECRPlugin.SerialPortHelper;
    /// <summary>
    /// Interaction logic for SerialPortDialog.xaml
    /// </summary>
    public partial class SerialPortDialog
    {
        public SerialPortDialog()
        {
            InitializeComponent();
            // Port names come from SerialPortHelper when the dialog is built and are not refreshed
            // later.
            cmbPort.ItemsSource = SerialPortHelper.GetPortNameValues();

            Buttons = new[]
            {
                new Button {Content = "Submit", IsDefault = true},
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Reads Text, so a name typed by hand that is not in the list is returned as well.
        /// </summary>
        public string SerialPort => cmbPort.Text;

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Only emptiness is checked; the name is not validated against the port list.
                if (string.IsNullOrEmpty(cmbPort.Text))
                    throw new InvalidOperationException("Please enter a valid port name");

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
