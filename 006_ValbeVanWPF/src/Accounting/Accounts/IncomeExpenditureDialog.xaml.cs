/*
 * Records one income (credit) or expenditure (debit) entry against a single account, chosen by the
 * isIncome flag given to the constructor. The constructor stores the repository, the flag and the
 * account, presets the date and voucher boxes, and writes a title and prompt that name the
 * account. Submit checks the amount, voucher and narration in that order, then calls SaveIncome or
 * SaveExpenditure. The first failed check throws, App.Alert shows its message, and the dialog
 * stays open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Entity = ValbeVan.Entities;
using Repository = ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    /// <summary>
    /// Interaction logic for IncomeExpenditureDialog.xaml
    /// </summary>
    public partial class IncomeExpenditureDialog
    {
        private readonly Repository.Account _rep;
        private readonly bool _isIncome;
        private readonly Entity.AccountBalance _account;

        public IncomeExpenditureDialog(Repository.Account rep, bool isIncome, Entity.AccountBalance account)
        {
            _rep = rep;
            _account = account;
            _isIncome = isIncome;
            // The fields are assigned before InitializeComponent, but the controls used below
            // exist only after it runs.
            InitializeComponent();
            txtDate.SelectedDate = Shared.Now;
            txtVoucher.Text = Shared.MinutesSince2014;
            if (isIncome)
            {
                Title = "Record Income (Credit)";
                // The two branches differ only in title and wording; the same flag also picks the
                // save call in Submit_Click.
                txDesc.Text = "Use the form below to record a new income on the " + account.Description + ". Click on submit when done.";

            }
            else
            {
                Title = "Record Expenditure (Debit)";
                txDesc.Text = "Use the form below to record a new expenditure on the " + account.Description + ". Click on submit when done.";
            }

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
                // IsNumeric runs first, so the Convert.ToDecimal calls after it only see text it
                // accepts. A zero amount is then rejected, e.g. "0.00" converts to 0 and fails.
                if (!App.IsNumeric(txtAmount.Text))
                {
                    throw new InvalidOperationException("you must enter a valid amount");
                }
                
                if (Convert.ToDecimal(txtAmount.Text) == 0)
                {
                    throw new InvalidOperationException("Deposit amount cannot be zero");
                }

                // The voucher is only checked for emptiness; neither the voucher nor the selected
                // date is passed to either save call.
                if (string.IsNullOrEmpty(txtVoucher.Text))
                {
                    throw new InvalidOperationException("you must enter a valid voucher number");
                }

                // ReSharper disable once UnusedVariable
                var amount = Convert.ToDecimal(txtAmount.Text);

                if (string.IsNullOrEmpty(txtRemarks.Text))
                {
                    throw new InvalidOperationException("you must enter a valid narration");
                }

                if (_isIncome)
                {
                    // Income passes the store id from App.AppSettings along with the user and POS;
                    // the expenditure call below takes no store argument.
                    _rep.SaveIncome(
                        Convert.ToDecimal(txtAmount.Text),
                        txtRemarks.Text,
                        _account.AccountId,
                        App.AppSettings.Store.Id,
                        App.CurrentUser,
                        App.CurrentPOS
                        );
                }
                else
                {
                    _rep.SaveExpenditure(
                        Convert.ToDecimal(txtAmount.Text),
                        txtRemarks.Text,
                        _account.AccountId,
                        App.CurrentUser,
                        App.CurrentPOS
                        );
                }

                // Set only after the chosen save call returns, so a failing save leaves the entry
                // on screen.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
