/*
 * Asks the user for one date through a date picker and closes with a true result once the picker
 * holds text. The caller reads the choice through Date after ShowDialog returns. The second
 * constructor preselects a date before the dialog is shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;

namespace ValbeVan.WPF.Dialogs
{
    public partial class DateDialog : ModernDialog
    {
        //tx == Title, lbl = Label, txt = DatePicker
        public DateDialog()
        {
            InitializeComponent();
            // Focus goes to the picker, so the user can type a date straight away.
            txt.Focus();
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += new RoutedEventHandler(this.Submit_Click);
        }

        public DateDialog(DateTime date) : this()
        {
            txt.SelectedDate = date;
        }

        public DateTime Date
        {
            get { return txt.SelectedDate.Value; }
            set { txt.SelectedDate = value; }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The check uses the picker's text rather than SelectedDate. The error message
                // names whatever the label currently shows.
                if (string.IsNullOrEmpty(txt.Text))
                {
                    throw new InvalidOperationException(string.Format("Please enter a valid {0}", lbl.Content));
                }
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
