/*
 * Collects a description and a cash-or-bank choice for an account and saves it through the account
 * repository. The first constructor wires the Submit button. The second constructor chains to it,
 * then loads an existing account's fields so the same form edits that account. On Submit, Model
 * rebuilds an entity from the form and Save receives it. Any thrown error, including the
 * blank-description check, is shown by App.Alert and the dialog stays open.
 */
using ValbeVan.Common.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Entity = ValbeVan.Entities;
using Repository = ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    /// <summary>
    /// Interaction logic for BankAccountDialog.xaml
    /// </summary>
    public partial class BankAccountDialog
    {
        private readonly Repository.Account _rep;

        /// <summary>
        /// Stays 0 unless the editing constructor copies an existing AccountId here; Model passes
        /// it on to Save.
        /// </summary>
        public int _itemId;

        public BankAccountDialog(Repository.Account rep)
        {
            InitializeComponent();
            _rep = rep;
            Buttons = new[]
                      {
                          new Button {Content = "Submit", IsDefault = true},
                          CancelButton
                      };

            // First() is the Submit button built just above, so only Submit gets this handler.
            Buttons.First().Click += Submit_Click;
        }

        public BankAccountDialog(Repository.Account rep, Entity.Account account)
            : this(rep)
        {
            _itemId = account.AccountId;
            Title = "Update Cash / Bank Account";
            txtDescription.Text = account.Description;
            // Only the Bank type ticks the box; any other type leaves it unticked, which Model
            // saves back as Cash.
            chkBank.IsChecked = account.Type == AccountType.Bank;
        }

        private Entity.Account Model
        {
            get
            {
                // Built fresh on each read. The ledger is always current assets, and a null or
                // unticked checkbox maps to Cash.
                return new Entity.Account
                       {
                           AccountId = _itemId,
                           NominalId = (int)ValbeVan.Common.Enums.NominalLedgers.CurrentAssets,
                           Description = txtDescription.Text,
                           TypeId = (int)(chkBank.IsChecked == true ? AccountType.Bank : AccountType.Cash),
                           UniversalId = "",
                       };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtDescription.Text))
                {
                    throw new InvalidOperationException("please describe this account");
                }

                _rep.Save(Model);

                // Reached only after Save returns without throwing, so a failed save keeps the
                // form open with its input.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
