/*
 * Creates or edits a customer in a modal dialog. The plain constructor sets up a new customer with
 * id 0. The editing constructor chains to it, keeps the customer's id and price profile in
 * readonly fields and fills the inputs. Submit validates the name and limits, then builds a
 * Customer with a nested Transactor that shares the same id. It saves it and keeps the id that
 * Save returns in CustomerId.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Data;
using ValbeVan.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Transactors
{
    public partial class CustomerDialog : ModernDialog
    {
        public CustomerDialog(Repository.Customers rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            Title = "New Customer";
        }

        private readonly Repository.Customers _rep;
        /// <summary>
        /// 0 for a new customer; Submit uses it as both the customer id and the transactor id.
        /// </summary>
        private readonly int _customerId;
        /// <summary>
        /// Not editable here; it is carried through so that saving an edit keeps the customer's
        /// price profile, and it is null for a new customer.
        /// </summary>
        private readonly int? _priceProfileId;

        /// <summary>
        /// The saved customer's id, set by Submit (the till selects the new customer by it).
        /// </summary>
        public int CustomerId { get; private set; }

        public CustomerDialog(Repository.Customers rep, ICustomerView customer) : this(rep)
        {
            _customerId = customer.Id;
            _priceProfileId = customer.PriceProfileId;
            Title = "Edit Customer";
            txtCode.Text = customer.Code;
            txtFirstName.Text = customer.FirstName;
            txtLastName.Text = customer.LastName;
            txtAddress.Text = customer.Address;
            txtMobileNo.Text = customer.MobileNo;
            txtEmail.Text = customer.EmailAddress;
            // A null birthday leaves the date picker empty.
            txtBirthday.SelectedDate = customer.Birthday;
            // N2 text such as 1,500.00 reads back in Submit because decimal.TryParse accepts group
            // separators.
            txtCreditLimit.Text = customer.CreditLimit.ToString("N2");
            txtDaysLimit.Text = customer.DaysLimit.ToString();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal creditLimit;
                int daysLimit;
                // Only the first name is required; the other text fields may be saved as empty
                // strings.
                if (string.IsNullOrWhiteSpace(txtFirstName.Text))
                    throw new InvalidOperationException("Please enter the customer's name");
                // Both limits must parse; no range is enforced on either value.
                if (!decimal.TryParse(txtCreditLimit.Text, out creditLimit) || !int.TryParse(txtDaysLimit.Text, out daysLimit))
                    throw new InvalidOperationException("Please enter valid credit and days limits");
                // Every save, edits included, sets LastActivityDate to
                // Utils.GetDefaultLastActivityDate(). CustomerId takes Save's return value before
                // DialogResult is set, so it is valid whenever ShowDialog returns true.
                CustomerId = _rep.Save(new Customer
                {
                    CustomerId = _customerId,
                    // A blank code is no code, so customers without one do not clash in Save's check.
                    Code = string.IsNullOrWhiteSpace(txtCode.Text) ? null : txtCode.Text.Trim(),
                    PriceProfileId = _priceProfileId,
                    Birthday = txtBirthday.SelectedDate,
                    CreditLimit = creditLimit,
                    DaysLimit = daysLimit,
                    Transactor = new Transactor
                    {
                        TransactorId = _customerId,
                        FirstName = txtFirstName.Text.Trim(),
                        LastName = txtLastName.Text.Trim(),
                        Address = txtAddress.Text.Trim(),
                        MobileNo = txtMobileNo.Text.Trim(),
                        EmailAddress = txtEmail.Text.Trim(),
                        LastActivityDate = Utils.GetDefaultLastActivityDate(),
                        UpdatedBy = App.CurrentUser.Username,
                        UpdatedOn = Shared.Now
                    }
                });
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
