/*
 * Gathers an amount and remarks for an opening balance without saving anything. Submit only
 * validates, and the caller reads Amount and Remarks after a true DialogResult.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Accounting.Accounts
{
    public partial class OpeningBalanceDialog
    {
        /// <summary>
        /// Not used inside this class; callers may set and read it.
        /// </summary>
        public int ItemId { get; set; }

        /// <summary>
        /// Converts the text on every read, so read it only after Submit has accepted the amount;
        /// before that, unparseable text makes Convert.ToDecimal throw.
        /// </summary>
        public decimal Amount
        {
            get { return Convert.ToDecimal(txtAmount.Text); }
        }

        public string Remarks
        {
            get { return txtRemarks.Text; }
        }

        public OpeningBalanceDialog()
        {
            InitializeComponent();
            Buttons = new[]
                      {
                          new Button {Content = "Submit", IsDefault = true},
                          CancelButton
                      };

            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.IsNumeric(txtAmount.Text))
                {
                    throw new InvalidOperationException("you must enter a valid amount");
                }

                if (Convert.ToDecimal(txtAmount.Text) == 0)
                {
                    throw new InvalidOperationException("Amount cannot be zero");
                }

                if (string.IsNullOrEmpty(txtRemarks.Text))
                {
                    throw new InvalidOperationException("please enter some remarks");
                }

                // Reached only when the amount is numeric and nonzero and remarks are present,
                // which are the conditions Amount and Remarks rely on.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


    }
}
