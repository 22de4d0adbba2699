/*
 * Shows a loan's amount, installments and dates, and offers actions that depend on its status and
 * the user's roles. Setting Loan fills the fields and replaces the dialog buttons. Approve and Pay
 * record the chosen status in NewStatus, while Reject marks the loan itself as deleted. Each
 * action closes the dialog with true, after which the caller reads Loan and NewStatus.
 */
namespace ValbeVan.WPF.HR.Payroll
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using ValbeVan.Common.Enums;
    using FirstFloor.ModernUI.Windows.Controls;
    using FirstFloor.ModernUI.Windows.Navigation;
    using ValbeVan.Entities;

    public partial class LoanDialog
    {
        private LoanStatus _newStatus;
        private Loan loan;

        public LoanDialog()
        {
            InitializeComponent();
            // Reloads the current user by username through Shared.GetUser, so the role check in
            // the Loan setter uses the reloaded roles.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
        }

        public LoanStatus NewStatus => _newStatus;

        /// <summary>
        /// Must be set before the dialog is shown, because the setter is what installs the action
        /// buttons.
        /// </summary>
        public Loan Loan
        {
            get
            {
                return loan;
            }
            set
            {
                // Reads the first name through PayrollStaff, Staff and Transactor, so all three
                // must be present on the loan.
                Title = "Loan details for " + value.PayrollStaff.Staff.Transactor.FirstName;
                txtAmount.Text = value.Amount.ToString("N2");
                txtInstallment.Text = value.Installments.ToString("N2");
                // "yyy" prints the full year, so a date appears as, for example, 05-Mar-2024.
                txtEffectiveDate.Text = value.StartOffDate.ToString("dd-MMM-yyy");
                txtValueDate.Text = value.ValueDate.ToString("dd-MMM-yyy");
                // Stored before the buttons are wired, so every handler works on this loan.
                loan = value;
                switch ((LoanStatus)value.StatusId)
                {
                    // Pending loans get Approve and Reject only for users with the Authorise role.
                    // Other users, and statuses other than Pending and Approved, keep whatever
                    // buttons the dialog already has.
                    case LoanStatus.Pending:
                        if (App.CurrentUser.HasRole(Roles.Authorise))
                        {
                            Buttons = new[]
                                  {
                                      new Button
                                          {
                                              Content = "Approve",
                                              Margin = new Thickness(4, 0, 0, 0)
                                          },
                                      new Button
                                          {
                                              Content = "Reject",
                                              Margin = new Thickness(4, 0, 0, 0)
                                          },
                                      CancelButton
                                  };
                            // ReSharper disable once PossibleNullReferenceException
                            Buttons.First().Click += Authorize;
                            // Wires by position: index 0 is Approve, index 1 is Reject, and the
                            // last is the standard cancel.
                            Buttons.ToList()[1].Click += Reject;
                        }

                        break;
                    case LoanStatus.Approved:
                        {
                            Buttons = new[]
                                  {
                                      new Button
                                          {
                                              Content = "Confirm Payment"
                                          },
                                      CancelButton
                                  };
                            Buttons.First().Click += Pay;
                            break;
                        }
                }
            }
        }

        private void Authorize(object sender, RoutedEventArgs e)
        {
            try
            {
                _newStatus = LoanStatus.Approved;
                loan.ApprovedBy = App.CurrentUser.Username;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Reject(object sender, RoutedEventArgs e)
        {
            try
            {
                // NewStatus is left unchanged on rejection; the deletion flag and the user name
                // are the only record of it.
                loan.IsDeleted = true;
                loan.DeletedBy = App.CurrentUser.Username;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Pay(object sender, RoutedEventArgs e)
        {
            try
            {
                _newStatus = LoanStatus.Paid;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
