/*
 * Filter dialog for the transfers report, with a default Submit and the standard Cancel button.
 * Submit accepts only when both date pickers hold text. Otherwise the thrown message is shown
 * through App.Alert and DialogResult stays unset, so the dialog remains open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for TransferFilter.xaml
    /// </summary>
    public partial class TransferFilter : ModernDialog
    {
        public TransferFilter()
        {
            InitializeComponent();
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After Submit the caller reads SelectedDate.Value from both pickers, so each one
                // needs a date.
                if (string.IsNullOrEmpty(txtFrom.Text))
                {
                    throw new InvalidOperationException("Please enter a start date");
                }
                if (string.IsNullOrEmpty(txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }
    }
}
