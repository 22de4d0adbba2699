/*
 * Lists loans, newest value date first, and offers menu actions to create, view and approve them
 * through one Payrolls repository. After any action that changes data, it reloads the whole list
 * from the repository through the Models setter. Creating a loan opens CreateLoanDialog with staff
 * limited to the current user's outlet and both dates preset to now. Viewing a loan opens
 * LoanDialog, and its outcome decides between a delete, an approval or a payment update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Payroll
{
    public partial class Loans : UserControl
    {
        /// <summary>
        /// This single repository instance handles loading, saving and status changes for as long
        /// as the control exists.
        /// </summary>
        private Repository.Payrolls rep = new Repository.Payrolls();

        public Loans()
        {
            InitializeComponent();
        }

        protected List<ValbeVan.Entities.Loan> Models
        {
            set
            {
                lst.ItemsSource = null;
                // Each assignment sorts a new list by ValueDate in descending order, so the latest
                // loans appear at the top whatever order the repository returns them in.
                lst.ItemsSource = value.OrderByDescending(x => x.ValueDate).ToList();

                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            Models = rep.GetLoans().ToList();
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var win = new CreateLoanDialog();
                // Staff choices come only from the current user's outlet.
                win.cmbStaffs.ItemsSource = rep.GetPayrollStaffs(App.CurrentUser.Staff.OutletId);
                win.txtValueDate.SelectedDate = DateTime.Now;
                win.txtEffectiveDate.SelectedDate = DateTime.Now;
                win.ShowDialog();
                // The loan is saved and the list reloaded only when the dialog reports success.
                // Model is read after the dialog closes, once Submit has checked its inputs.
                if (win.DialogResult.Value)
                {
                    rep.Save(win.Model);
                    Models = rep.GetLoans().ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var win = new LoanDialog();
                    win.Loan = (ValbeVan.Entities.Loan)lst.SelectedItem;
                    win.ShowDialog();

                    if (win.DialogResult.Value)
                    {
                        // A deleted flag set in LoanDialog takes priority over NewStatus. Only
                        // Approved and Closed lead to a repository call; any other status just
                        // reloads the list.
                        if (win.Loan.IsDeleted) rep.Delete(win.Loan);
                        else switch (win.NewStatus)
                            {
                                case LoanStatus.Approved:
                                    rep.Approve(win.Loan);
                                    break;
                                case LoanStatus.Closed:
                                    // Closing a loan records its payment against the configured
                                    // store, the current user and the current POS.
                                    rep.UpdatePayment(win.Loan, App.AppSettings.Store.Id, App.CurrentUser, App.CurrentPOS);
                                    break;
                                default:
                                    break;
                            }
                        Models = rep.GetLoans().ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmApprove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var item = (ValbeVan.Entities.Loan)lst.SelectedItem;

                    // The confirmation names the borrower through PayrollStaff.Staff, and approval
                    // happens only on Yes.
                    if (App.Alert("Are you sure you want to approve this loan for " + item.PayrollStaff.Staff.FullName,
                                  MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        rep.Approve(item);
                        Models = rep.GetLoans().ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Keeps the list 150 pixels shorter than the control. If the control is less than
                // 150 pixels tall, the height would be negative; that assignment throws and the
                // exception is swallowed.
                lst.Height = this.ActualHeight - 150;
            }
            catch (Exception)
            {
            }
        }

    }
}
