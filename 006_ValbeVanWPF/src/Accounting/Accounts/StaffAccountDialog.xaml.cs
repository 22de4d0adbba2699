/*
 * Creates a cash account tied to one staff member picked from a list loaded from the repository at
 * construction. Submit first checks that an item is selected. Model then builds the account, with
 * a description taken from the staff member's full name and a single StaffAccount link, and the
 * repository saves it. Errors are shown by App.Alert and keep the dialog open.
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
    /// Interaction logic for StaffAccountDialog.xaml
    /// </summary>
    public partial class StaffAccountDialog
    {
        private readonly Repository.Account _rep;

        /// <summary>
        /// Not set in this class, so Model sends 0 unless a caller assigns it.
        /// </summary>
        public int _itemId;

        public StaffAccountDialog(Repository.Account rep)
        {
            InitializeComponent();
            _rep = rep;
            // Loaded once here, so staff added while the dialog is open do not appear.
            cmbStaffs.ItemsSource = _rep.GetStaffs();
            Buttons = new[]
                      {
                          new Button {Content = "Submit", IsDefault = true},
                          CancelButton
                      };

            Buttons.First().Click += Submit_Click;
        }

        private Entity.Account Model
        {
            get
            {
                // The cast assumes the combo holds StaffView items from GetStaffs. Submit_Click
                // checks SelectedIndex first, so this is only read when an item is selected.
                var staff = (Entities.StaffView)cmbStaffs.SelectedItem;
                // StaffAccounts uses collection-initializer syntax, which adds to the collection
                // the new Account already holds instead of assigning a new one. A full name "A B"
                // gives the description "A B Account".
                return new Entity.Account
                       {
                           AccountId = _itemId,
                           NominalId = (int)ValbeVan.Common.Enums.NominalLedgers.CurrentAssets,
                           Description = staff.FullName + " Account",
                           TypeId = (int)ValbeVan.Common.Enums.AccountType.Cash,
                           UniversalId = "",
                           StaffAccounts =
                           {
                               new Entity.StaffAccount {StaffId = staff.StaffId}
                           }
                       };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbStaffs.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("please select a staff from the list");
                }

                _rep.Save(Model);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
