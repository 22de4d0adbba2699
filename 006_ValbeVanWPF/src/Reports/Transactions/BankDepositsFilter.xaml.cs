/*
 * Modal dialog that collects the bank-deposit report filters. The constructor fills the account,
 * status, staff and mode combos from the lists it is given. It then adds a Submit button next to
 * the cancel button. The properties read the controls live, so the caller reads them only after
 * the dialog has closed with a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactions
{
    public partial class BankDepositsFilter
    {
        public BankDepositsFilter(List<ListItem> accounts, List<ListItem> status, List<ListItem> staffs, List<ListItem> modes)
        {
            InitializeComponent();
            this.cmbAccount.ItemsSource = accounts;
            this.cmbStatus.ItemsSource = status;
            this.cmbStaff.ItemsSource = staffs;
            this.cmbMode.ItemsSource = modes;

            // Submit is the default button, so Enter triggers it; only Submit sets DialogResult to
            // true.
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// `.Value` needs a selected date; Submit only checks that the text boxes are not empty.
        /// </summary>
        public DateTime From { get { return txtFrom.SelectedDate.Value; } }
        public DateTime To { get { return txtTo.SelectedDate.Value; } }
        public ListItem Account { get { return (ListItem)cmbAccount.SelectedItem; } }
        public ListItem Staff { get { return (ListItem)cmbStaff.SelectedItem; } }
        public ListItem Status { get { return (ListItem)cmbStatus.SelectedItem; } }
        public ListItem Mode { get { return (ListItem)cmbMode.SelectedItem; } }
        /// <summary>
        /// The text is converted on each read, so text that is not a number raises an exception in
        /// the caller, not in this dialog.
        /// </summary>
        public decimal Amount { get { return Convert.ToDecimal(txtAmount.Text); } }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failed check shows an alert and leaves DialogResult unset, so the dialog stays
                // open for the user to correct it.
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");

                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
