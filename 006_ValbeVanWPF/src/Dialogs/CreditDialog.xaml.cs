/*
 * Takes a credit sale. It lists only credit customers and preselects the given one. Submit builds
 * a payment for that customer plus a CreditInterest from the rate and amount. When the schedule
 * box is ticked it also builds a PaymentSchedule whose amount is that CreditInterest's Total.
 * After a true result, callers read Payment, CreditInterest and, when ScheduleAdded is true,
 * PaymentSchedule.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class CreditDialog : ModernDialog, IPaymentDialog
    {
        public CreditDialog(decimal amount, int customerId)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            var customers = new Repository.Customers().GetCustomers(true).Where(x => x.IsCredit).ToList();
            cmbCustomers.ItemsSource = customers;
            // A customerId that is not among the credit customers leaves no customer selected, so
            // Submit will ask for one.
            cmbCustomers.SelectedItem = customers.FirstOrDefault(x => x.Id == customerId);
            // Distinct drops repeated values that Enum.GetValues returns when two names share a
            // number.
            cmbInterval.ItemsSource = Enum.GetValues(typeof(Interval)).Cast<Interval>().Distinct();
            cmbInterval.SelectedItem = Interval.Monthly;
            txtStartDate.SelectedDate = Shared.Now.Date;
            txtAmount.Text = amount.ToString("N2");
        }

        public CreditDialog(decimal amount, PaymentModel payment, int customerId) : this(amount, customerId)
        {
            if (payment != null) txtAmount.Text = payment.Amount.ToString("N2");
        }

        public PaymentModel Payment { get; private set; }

        public CustomerView Customer => (CustomerView)cmbCustomers.SelectedItem;

        public bool ScheduleAdded => chkSchedule.IsChecked == true;

        public PaymentSchedule PaymentSchedule { get; private set; }

        public CreditInterest CreditInterest { get; private set; }

        public void DisableAmount()
        {
            txtAmount.IsEnabled = false;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks run in the order customer, amount, rate, then the schedule fields. Any
                // failure shows an alert and keeps the dialog open.
                decimal amount, rate;
                int installments;
                if (Customer == null)
                    throw new InvalidOperationException("Please select a credit customer");
                if (!decimal.TryParse(txtAmount.Text, out amount) || amount < 0)
                    throw new InvalidOperationException("Please enter a valid amount");
                if (!decimal.TryParse(txtInterest.Text, out rate) || rate < 0)
                    throw new InvalidOperationException("Please enter a valid interest rate");
                // The sale is booked to the Receivables account for the selected customer. A zero
                // amount or a zero rate passes the checks.
                Payment = new PaymentModel
                {
                    Type = PaymentMode.Credit,
                    Amount = amount,
                    AccountId = (int)Accounts.Receivables,
                    CustomerId = Customer.Id,
                    Description = string.Format("Credit {0}", Customer.FullName),
                    Date = Shared.Now
                };
                // This is built before the schedule checks, so a failed schedule check leaves
                // Payment and CreditInterest set without a DialogResult. The next Submit
                // overwrites them.
                CreditInterest = new CreditInterest { Rate = rate, Amount = amount };
                if (ScheduleAdded)
                {
                    // An installment count that is below 1 or not a whole number is refused.
                    if (!int.TryParse(txtInstallments.Text, out installments) || installments < 1)
                        throw new InvalidOperationException("Please enter the number of installments");
                    if (!txtStartDate.SelectedDate.HasValue)
                        throw new InvalidOperationException("Please select the start date");
                    // The schedule amount comes from CreditInterest.Total rather than the bare
                    // amount typed in.
                    PaymentSchedule = new PaymentSchedule
                    {
                        Interval = (Interval)cmbInterval.SelectedItem,
                        Amount = CreditInterest.Total,
                        Installments = installments,
                        StartDate = txtStartDate.SelectedDate.Value
                    };
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
