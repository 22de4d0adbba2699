/*
 * Asks the user to pick a store. Unless authorization is skipped, a pharmacist sign-in through
 * UserDialog is required before the dialog closes with true, and callers read the choice through
 * Store.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Models;
using ValbeVan.Entities;
using ValbeVan.Enums;
using Shared = ValbeVan.Shared;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for StoreSetupDialog.xaml
    /// </summary>
    public partial class StoreSetupDialog
    {
        private readonly bool _skipAuth;

        public StoreSetupDialog(bool skipAuthorization = false)
        {
            InitializeComponent();
            _skipAuth = skipAuthorization;
            Buttons = new[]
            {
                new Button {Content = "Submit", IsDefault = true},
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Casts the selected item directly; it is null when nothing is selected.
        /// </summary>
        public Store Store => (Store) cmbStores.SelectedItem;

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // An index of -1 means no selection, which is reported instead of closing.
                if (cmbStores.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("Please select a store from the list");
                }

                if (_skipAuth)
                {
                    DialogResult = true;
                    return;
                }

                System.Windows.Window window = new UserDialog(Roles.Pharmacist, false);

                window.ShowDialog();

                // Only a true result closes this dialog; false keeps it open for another try, and
                // a missing result makes Value throw, which the catch shows as a message.
                if (window.DialogResult.Value) DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
