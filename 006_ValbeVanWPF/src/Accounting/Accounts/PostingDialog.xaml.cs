/*
 * Collects one ledger posting and sends it to `Repository.Account.PostToLedger`. A posting has an
 * amount, remarks, debit and credit accounts, a transactor, a date, a voucher and an optional
 * payment mode. The constructor fills the combos from the caller's repository and from `Shared`
 * lookups, then sets defaults and builds the Submit and Cancel buttons. `Submit_Click` checks the
 * inputs in order and throws `InvalidOperationException` at the first failure; its catch shows the
 * message. Only a successful post sets `DialogResult` to true, and the calling window uses that to
 * reload.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using PaymentMode = ValbeVan.Common.Enums.PaymentMode;

// ReSharper disable once CheckNamespace
namespace ValbeVan.WPF.Accounting.Accounts;

public partial class PostingDialog
{
    /// <summary>
    /// Repository instance supplied by the calling window, so the lookups and the post go through
    /// the same object.
    /// </summary>
    private readonly Repository.Account _rep;

    public PostingDialog(Repository.Account rep)
    {
        _rep = rep;
        InitializeComponent();
        var accounts = _rep.GetAccountsPosting();
        CmbDebitAccount.ItemsSource = accounts;
        CmbCreditAccount.ItemsSource = accounts;
        CmbTransactor.ItemsSource = Shared.SearchTransactorsForPosting("").OrderBy(x => x.FullName);
        var paymentModes = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.Transfer, PaymentMode.Card, PaymentMode.BankTransfer, PaymentMode.USSD);
        // Placeholder at index 0 with Id -1; it is selected by default, and `Submit_Click` treats
        // index 0 as "no payment" by position, not by Id.
        paymentModes.Insert(0, new ListItem { Id = -1, Description = "No Payment" });
        CmbPaymentModes.ItemsSource = paymentModes;
        CmbPaymentModes.SelectedIndex = 0;
        TxtDate.SelectedDate = Shared.Now;
        TxtVoucher.Text = Shared.MinutesSince2014;
        // Submit must stay first, because its Click handler is attached through `Buttons.First()`.
        Buttons = new[]
                              {
                                    new Button { Content = "Submit", IsDefault = true },
                                    CancelButton
                              };
        Buttons.First().Click += Submit_Click;
    }

    /// <summary>
    /// These properties cast or convert the current control values and throw on bad text or an
    /// empty selection. They are read only after `Submit_Click`'s checks pass.
    /// </summary>
    private decimal Amount => Convert.ToDecimal(TxtAmount.Text);
    private string Remarks => TxtRemarks.Text;
    private int AccountToDebit => ((AccountView)CmbDebitAccount.SelectedItem).AccountId;
    private int AccountToCredit => ((AccountView)CmbCreditAccount.SelectedItem).AccountId;
    private int TransactorId => ((TransactorView)CmbTransactor.SelectedItem).TransactorId;
    private DateTime Date => TxtDate.SelectedDate.Value;
    /// <summary>
    /// `as` gives null for a non-`ListItem`, which then throws on `.Id`. It is read only when a
    /// real payment mode, index above 0, is selected.
    /// </summary>
    private PaymentMode PayModeId => (PaymentMode)(CmbPaymentModes.SelectedItem as ListItem).Id;

    private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Searches with the text typed into the transactor combo and selects the first result.
            CmbTransactor.ItemsSource = Shared.SearchTransactorsForPosting(CmbTransactor.Text);
            CmbTransactor.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }

    private void btnGenerateVoucher_Click(object sender, RoutedEventArgs e)
    {
        TxtVoucher.Text = Shared.MinutesSince2014;
    }

    private void Submit_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Checks run in order and stop at the first failure. The numeric check comes before
            // `Convert.ToDecimal`, so "abc" gives the amount message rather than a format error.
            // "0" passes the numeric check but fails the zero check.
            if (!App.IsNumeric(TxtAmount.Text))
                throw new InvalidOperationException("you must enter a valid amount");
            if (Convert.ToDecimal(TxtAmount.Text) == 0)
                throw new InvalidOperationException("Amount cannot be zero");
            if (string.IsNullOrEmpty(TxtVoucher.Text))
                throw new InvalidOperationException("Please enter voucher number");
            if (string.IsNullOrEmpty(TxtRemarks.Text))
                throw new InvalidOperationException("Please enter some remarks");
            // The check reads the date box text; the `Date` property later reads
            // `SelectedDate.Value`.
            if (string.IsNullOrEmpty(TxtDate.Text))
                throw new InvalidOperationException("Please select a date");
            if (CmbDebitAccount.SelectedIndex < 0)
                throw new InvalidOperationException("Please select an account to debit");
            if (CmbCreditAccount.SelectedIndex < 0)
                throw new InvalidOperationException("Please select an account to credit");
            if (CmbTransactor.SelectedIndex < 0)
                throw new InvalidOperationException("Please select a transactor from the list");
            Payment payment = null;
            // Index 0 is the "No Payment" placeholder, so `payment` stays null and `PostToLedger`
            // receives null.
            if (CmbPaymentModes.SelectedIndex > 0)
            {
                // The payment is built against cash and bank accounts, with the other `GetPayment`
                // arguments fixed at false, an empty string and 0.
                var accounts = Shared.GetAccounts(ValbeVan.Common.Enums.AccountType.Cash, ValbeVan.Common.Enums.AccountType.Bank);
                payment = Common.GetPayment(Amount, PayModeId, false, accounts,
                    false, string.Empty, 0);
            }
            // The posting is stamped with the store from the app settings and with the current
            // user and POS.
            _rep.PostToLedger(Amount, Remarks, AccountToDebit, AccountToCredit, Date, TxtVoucher.Text, TransactorId, App.AppSettings.Store.Id, App.CurrentUser, App.CurrentPOS, payment);
            // Setting `DialogResult` closes the modal dialog, and the caller reads true from it.
            DialogResult = true;
        }
        catch (Exception ex)
        {
            App.Alert(ex.Message);
        }
    }
}
