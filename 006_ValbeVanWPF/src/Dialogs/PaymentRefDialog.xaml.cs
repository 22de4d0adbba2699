/*
 * Collects a payee, date and time, and builds an upper-case payment reference from them. The date
 * defaults to now and a Submit button replaces the default buttons. Submit checks that the date
 * and time are present before closing with a true result. Callers read PaymentRef after that.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for PaymentRefDialog.xaml
    /// </summary>
    public partial class PaymentRefDialog : ModernDialog
    {
        protected decimal _amountPayable;
        protected bool _authorize = false;

        #region Constructors

        public PaymentRefDialog()
        {
            InitializeComponent();

            // Pre-filling the date means the date check in Submit only fails if the user clears
            // it.
            txtDate.SelectedDate = DateTime.Now;

            // Submit is the default button, so Enter triggers it; CancelButton is kept as the
            // second button.
            Buttons = new Button[] { new Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        #endregion Constructors

        /// <summary>
        /// Gets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        public string PaymentRef
        {
            get
            {
                // Joins payee, a six-digit yyMMdd date and the time with colons removed. For
                // example, payee "abc" and time "14:30" give "ABC-" plus the date digits plus
                // "1430". With an empty payee the leading "-" is trimmed off; a null date formats
                // as empty.
                return string.Format("{0}-{1:yyMMdd}{2}", txtPayee.Text, txtDate.SelectedDate, txtTime.Text.Replace(":", ""))
                    .Trim().Trim('-').ToUpper();
            }
        }

        /// <summary>
        /// Selecting all on focus lets typing replace the existing text instead of appending to it.
        /// </summary>
        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Handles the Click event of the button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // All failed checks are gathered so one alert lists every problem, one per line.
                List<string> errors = new List<string>();

                if (!txtDate.SelectedDate.HasValue)
                    errors.Add("Please select a valid date!");

                if (string.IsNullOrEmpty(txtTime.Text))
                    errors.Add("Please select a valid time!");

                // Throwing sends the message to the catch, which alerts and leaves the dialog open
                // without a result.
                if (errors.Count > 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // Setting DialogResult closes the dialog and reports success to the caller.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
