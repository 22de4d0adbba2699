/*
 * A modal dialog that asks for a start and an end date. It closes with a positive result only when
 * both date fields hold text. The constructor replaces the default buttons with Submit and the
 * dialog's Cancel button, and connects Submit to that check.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactions { 

    public partial class ExpenseDetailsFilter : ModernDialog
    {
        public ExpenseDetailsFilter() : base()
        {
           

            InitializeComponent();

            // define the dialog buttons
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            // First() is the Submit button created on the line above, so only Submit runs the date
            // check.
            this.Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw (new InvalidOperationException("Please enter a start date"));
                if (string.IsNullOrEmpty(txtTo.Text))
                    throw (new InvalidOperationException("Please enter an end date"));
                // Setting DialogResult closes the dialog, while an empty field throws, shows an
                // alert and leaves the dialog open.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
