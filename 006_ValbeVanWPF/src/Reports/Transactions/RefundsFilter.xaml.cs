/*
 * Provides the refunds filter dialog with a default Submit button placed before the cancel button.
 * Submit closes the dialog with a true result only when both dates have text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactions
{
    public partial class RefundsFilter
    {
        public RefundsFilter()
        {
            InitializeComponent();
            // IsDefault lets Enter trigger Submit. It sits first in Buttons, which the next line
            // relies on.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failed check throws a message that the catch block shows as an alert. The
                // dialog then stays open.
                if (String.IsNullOrEmpty(txtFrom.Text))
                {
                    throw new InvalidOperationException("Please enter a start date");
                }
                if (String.IsNullOrEmpty(txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }

                // Setting DialogResult closes a dialog opened with ShowDialog and reports true to
                // the caller.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }
    }
}
