/*
 * Shows transactor accounts sorted by full name, filtered by their Tags, with column sorting.
 * Deposit and Payment actions pick a dialog by transactor kind. Deposit opens a DepositDialog for
 * a customer and otherwise a refund PaymentDialog; Payment opens a PaymentDialog for a supplier
 * and otherwise a refund DepositDialog. Each path validates the transactor first and reloads the
 * list after a successful dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Configuration;
using ValbeVan.Repository;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Accounting.Accounts
{
    public partial class TransactorAccounts
    {
        /// <summary>
        /// Shared with the DepositDialog and PaymentDialog windows opened from this list.
        /// </summary>
        readonly Account _rep = new Account();
        string _path = string.Empty;

        List<ValbeVan.Entities.TransactorAccount> _accounts;
        protected List<ValbeVan.Entities.TransactorAccount> Models
        {
            get { return lst.ItemsSource as List<ValbeVan.Entities.TransactorAccount>; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public TransactorAccounts()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // RefreshList has no catch of its own, so load errors are caught here and, after
                // dialogs, by the menu handlers.
                RefreshList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        void RefreshList()
        {
            _accounts = _rep.GetTransactorAccounts().OrderBy(x => x.FullName).ToList();
            Models = _accounts;
            lst.Focus();
        }


        private bool _descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, sender as GridViewColumnHeader, ref _path, ref _descending);
        }

        private void txtQ_KeyUp(object sender, string e)
        {
            // Searches Tags rather than the name, always over the full loaded list.
            Models = _accounts.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        void ValidateTransactor(ValbeVan.Entities.TransactorAccount transactor)
        {
             // Rejects a null selection and system transactor ids.
             if(transactor == null || transactor.TransactorId <= Defaults.Transactors.MaxSystemId){ throw new Exception("Please select a valid transactor account from the list"); }
        }


        /// <summary>
        /// Validation throws before any dialog opens; the menu handler's catch shows the message.
        /// </summary>
        void CustomerTransaction(ValbeVan.Entities.TransactorAccount transactor, bool isRefund)
        {
            ValidateTransactor(transactor);

            var window = new DepositDialog(_rep, transactor, isRefund);
            window.ShowDialog();

            if (window.DialogResult == true)
            {
                // The same "credited" message is shown whether or not the dialog was a refund.
                App.Alert("Account was successfully credited");
                RefreshList();
            }
        }

        void SupplierTransaction(ValbeVan.Entities.TransactorAccount transactor, bool isRefund)
        {
            ValidateTransactor(transactor);

            var window = new PaymentDialog(_rep, transactor, isRefund);
            window.ShowDialog();

            if (window.DialogResult == true)
            {

                App.Alert("Account was successfully credited");
                // This reload is sorted by name and refreshes _accounts, so a later
                // search filters the current data.
                RefreshList();
            }
        }

        private void lmDeposit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;
                var transactor = lst.SelectedItem as ValbeVan.Entities.TransactorAccount;

                #region Customer transactions

                // The customer check comes first. Any other transactor gets a refund through
                // PaymentDialog, not a deposit.
                if (_rep.IsCustomer(transactor.TransactorId))
                {
                    CustomerTransaction(transactor, false);
                    return;
                }
                
                #endregion

                SupplierTransaction(transactor, true);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;

                var transactor = lst.SelectedItem as ValbeVan.Entities.TransactorAccount;
                
                #region Supplier transactions

                // Mirror of the deposit action: suppliers get a PaymentDialog payment, and every
                // other transactor gets a refund through DepositDialog.
                if (_rep.IsSupplier(transactor.TransactorId))
                {
                    SupplierTransaction(transactor, false);
                    return;
                }

                #endregion

                CustomerTransaction(transactor, true);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // If the control is shorter than 105, the height is held at zero.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
