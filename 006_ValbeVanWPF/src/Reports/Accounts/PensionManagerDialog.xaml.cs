/*
 * A modal dialog for choosing one pension manager from cmbManager. After ShowDialog returns true,
 * the caller reads Manager, which is the selected item cast to ListItem. Submit closes the dialog
 * with a true result only when an item is selected; otherwise it shows a message through App.Alert
 * and the dialog stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for PensionManagerDialog.xaml
    /// </summary>
    public partial class PensionManagerDialog : ModernDialog
    {
        #region Properties
        
        /// <summary>
        /// Gets the manager.
        /// </summary>
        /// <value>The manager.</value>
        public ListItem Manager { get { return (ListItem)cmbManager.SelectedItem; } }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PensionManagerDialog" /> class.
        /// </summary>
        public PensionManagerDialog()
        {
            InitializeComponent();

            // add custom dialog buttons
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            // Buttons.First() is the Submit button built on the line above, so only Submit gets
            // this handler.
            Buttons.First().Click += Submit_Click;
        }
        #endregion

        #region Methods

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is chosen. The throw jumps to the catch, so
                // DialogResult is never set and the caller never sees true with a null Manager.
                if (cmbManager.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a pension manager from the list");

                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion

    }
}
