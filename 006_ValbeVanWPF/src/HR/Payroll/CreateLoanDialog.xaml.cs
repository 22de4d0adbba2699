/*
 * Collects the staff member, amount, installment, value date and start date for a new loan. The
 * Submit button checks every input and sets DialogResult to true only when all of them pass;
 * otherwise it shows the collected messages and the dialog stays open. The caller then reads
 * Model, which builds the Loan from the controls at that moment, so it is only reliable after a
 * successful submit.
 */
using System;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class CreateLoanDialog : ModernDialog
    {
        public CreateLoanDialog()
        {
            InitializeComponent();
            // Submit is placed first and the cancel button second, so Buttons.First() on the next
            // line always picks Submit.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public int LoanId { get; set; }

        public Loan Model
        {
            get
            {
                // Each read creates a new Loan with a Pending status. The cast, the decimal
                // conversions and the .Value calls throw if no staff is selected, the text is not
                // numeric or a date is empty, and these are the cases Submit_Click rejects first.
                return new Loan
                {
                    StaffId = ((ValbeVan.Entities.PayrollStaff)cmbStaffs.SelectedItem).StaffId,
                    Amount = Convert.ToDecimal(txtAmount.Text),
                    Installments = Convert.ToDecimal(txtInstallment.Text),
                    StartOffDate = txtEffectiveDate.SelectedDate.Value,
                    EnteredBy = App.CurrentUser.Username,
                    EnteredOn = Shared.Now,
                    StatusId = (int)LoanStatus.Pending,
                    ValueDate = txtValueDate.SelectedDate.Value,
                    IsDeleted = false,
                    Active = true
                };
            }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                // Every check runs before any throw, so all the problems show together; for
                // example, no staff and an empty amount give two messages, one per line.
                if (cmbStaffs.SelectedIndex < 0) errors.Add("Please select a Staff from the list");
                if (!App.IsNumeric(txtAmount.Text)) errors.Add("please enter a valid amount");
                if (!App.IsNumeric(txtInstallment.Text)) errors.Add("please enter a valid installment");
                if (!txtValueDate.SelectedDate.HasValue) errors.Add("please select a valid value date");
                if (!txtEffectiveDate.SelectedDate.HasValue) errors.Add("please select a valid kickoff date");

                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // This is reached only when errors is empty. Setting DialogResult closes the
                // dialog and hands control back to the caller.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
