/*
 * Asks for remarks before a named staff member is disengaged. Submit closes the dialog with a true
 * result only when the remarks box is not empty. A caller then reads Remarks.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class DisengageDialog : ModernDialog
    {
        public DisengageDialog(string staffName)
        {
            this.InitializeComponent();
            this.txtStaff.Text = staffName;
            // Puts the cursor in the remarks box so typing can start at once.
            this.txtRemarks.Focus();
            this.Buttons = new Button[] { new Button() { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        public string Remarks => this.txtRemarks.Text;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsNullOrEmpty lets text made only of spaces through.
                if (String.IsNullOrEmpty(this.txtRemarks.Text))
                {
                    throw new InvalidOperationException("please enter some remarks");
                }
                else
                {
                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
