/*
 * Collects a new customer's code, first and last name and phone number, and checks them when
 * Submit is pressed. Submit_Click gathers every failed check, shows them together, and closes the
 * dialog with a true result only when none fail. Callers then read Model, which builds a Customer
 * from the current field values and the CustomerId they set beforehand.
 */
namespace ValbeVan.WPF.Sales
{
    using ValbeVan.Entities;
    using FirstFloor.ModernUI.Windows.Controls;
    using ValbeVan.Common.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ValbeVan.Common;

    public partial class CustomerDialog : ModernDialog
    {
        /// <summary>
        /// Fills the code box with a generated code, which Submit still runs through the same
        /// checks as a typed one.
        /// </summary>
        private void btnGenerateCode_Click(object sender, RoutedEventArgs e)
        {
            this.txtCode.Text = Shared.GenerateLoyaltyCode();
        }

        public CustomerDialog()
        {
            this.InitializeComponent();
            // Puts Submit first and the base Cancel button second, so the next line's First()
            // lookup attaches the handler to Submit.
            base.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, base.CancelButton };
            base.Buttons.First<Button>().Click += new RoutedEventHandler(this.Submit_Click);
        }

        /// <summary>
        /// Copied into Transactor.TransactorId each time Model is read.
        /// </summary>
        public int CustomerId { get; set; }

        public Customer Model
        {
            get
            {
                // Reads the time once so that CreatedOn and UpdatedOn hold the same value.
                DateTime now = Shared.Now;
                // Each read builds a separate object from the fields as they are at that moment.
                return new Customer
                {
                    Code = this.txtCode.Text,
                    CreatedOn = now,
                    CreditLimit = 0m,
                    DaysLimit = 0,
                    Active = true,
                    Transactor = new Transactor
                    {
                        TransactorId = this.CustomerId,
                        FirstName = this.txtFirstName.Text,
                        LastName = this.txtLastName.Text,
                        MobileNo = this.txtPhone.Text,
                        EmailAddress = "",
                        UpdatedBy = App.CurrentUser.Username,
                        UpdatedOn = now,
                        LastActivityDate = Utils.GetDefaultLastActivityDate(),
                        Address = "",
                        UniversalId = string.Empty
                    }
                };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checks do not stop at the first failure, so a 3-character code adds the length
                // message alongside any other messages that apply.
                List<string> errors = new List<string>();
                if (string.IsNullOrEmpty(this.txtCode.Text))
                {
                    errors.Add("you must enter a customer code");
                }
                if (!App.IsNumeric(this.txtCode.Text))
                {
                    errors.Add("customer code can only contain numbers");
                }
                if (this.txtCode.Text.Length < 5)
                {
                    errors.Add("Code is too short, must be at-least 5 characters long");
                }
                if (string.IsNullOrEmpty(this.txtFirstName.Text))
                {
                    errors.Add("you must enter a first name");
                }
                if (string.IsNullOrEmpty(this.txtPhone.Text))
                {
                    errors.Add("you must enter a phone number");
                }
                if (errors.Any<string>())
                {
                    // Thrown only to reach the catch below, which shows the messages one per line;
                    // DialogResult stays unset, so the dialog stays open for corrections.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }
                base.DialogResult = true;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    }
}
