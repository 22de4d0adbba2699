/*
 * Lets the user pick an outlet from cmbOutlets and hands it to the caller through Outlet. The
 * constructor replaces the standard buttons with Submit and Cancel and wires Submit to a check
 * that something is selected. Only when that check passes is DialogResult set to true, which
 * closes the dialog. An empty selection instead shows an alert and keeps the dialog open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for OutletSetupDialog.xaml
    /// </summary>
    public partial class OutletSetupDialog : ModernDialog
    {
        public OutletSetupDialog()
        {
            InitializeComponent();

            /// remove close
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            // Buttons.First() is the Submit button built on the line above, so its click runs the
            // selection check rather than closing at once.
            this.Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Reads the combo's selection each time it is called, so callers should read it after the
        /// dialog returns true.
        /// </summary>
        public Outlet Outlet => (Outlet)cmbOutlets.SelectedItem;

        /// <summary>
        /// submit action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is chosen, including when the list is empty.
                if (cmbOutlets.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("Please select a store from the list");
                }
                // Setting DialogResult on a modal WPF window closes it and makes ShowDialog return
                // true.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // The message is shown and DialogResult stays unset, so the user can pick again or
                // cancel.
                App.Alert(ex.Message);
            }
        }
    }
}
