/*
 * Date-range dialog whose Submit button confirms only when both the start and end date fields
 * contain text. Otherwise App.Alert names the missing date and the dialog stays open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactors
{
    public partial class LoyalsFilter : ModernDialog
    {

        #region Constructors 

        public LoyalsFilter()
        {
            InitializeComponent();
            // Submit is IsDefault, so Enter submits; CancelButton is the one ModernDialog
            // provides.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        #endregion Constructors 

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                {
                    throw new InvalidOperationException("Please enter a start date");
                }
                if (string.IsNullOrEmpty(txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }
                // Closes the dialog with a true result for the caller to read.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
