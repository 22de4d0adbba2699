/*
 * Modal dialog that collects a bank code and name and checks that neither is blank. When both are
 * filled in it closes with a true DialogResult, and the caller then reads Model to build the
 * PayrollBank to save.
 */
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for BankDialog.xaml
    /// </summary>
    public partial class BankDialog : ModernDialog
    {
        public BankDialog()
        {
            InitializeComponent();

            // Replaces the default buttons with Submit plus the built-in Cancel. Only Submit runs
            // the checks below.
            this.Buttons = new Button[] { new Button{Content="Submit",IsDefault=true}, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Stays 0 unless the caller sets it, as the edit path in Banks does.
        /// </summary>
        public int BankId { get; set; }

        /// <summary>
        /// Built fresh on each read from the trimmed text boxes, the current user and the current
        /// time, so read it only after Submit has passed.
        /// </summary>
        public PayrollBank Model =>
            new PayrollBank{
                BankId = BankId,
                Code = txtCode.Text.Trim(),
                Name = txtName.Text.Trim(),
                UpdatedBy = App.CurrentUser.Username,
                UpdatedOn = Shared.Now,
        };

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var message = new List<string>();
                if (string.IsNullOrEmpty(txtCode.Text.Trim()))
                {
                    message.Add("you must enter a code");
                }
                if (string.IsNullOrEmpty(txtName.Text.Trim()))
                {
                    message.Add("you must enter a name");
                }

                if (message.Count > 0)
                {
                    // Every failed check goes into one alert, one per line. The throw skips
                    // setting DialogResult, so the dialog stays open.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, message));
                }

                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
