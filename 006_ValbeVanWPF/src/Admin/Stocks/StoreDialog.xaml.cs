/*
 * Creates or edits a store record. The one-argument constructor builds a blank form for a new
 * store. The two-argument one chains to it first, so the buttons and role-based visibility are set
 * up before it loads the store's values and switches to update mode. On Submit the fields are
 * validated, turned into a Store and passed to the repository together with the update flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class StoreDialog : ModernDialog
    {
        private readonly Repository.Stores _rep;
        /// <summary>
        /// Stays 0 for a new store and is taken from the edited store otherwise.
        /// </summary>
        private readonly int _storeId;
        private readonly bool _updateExisting;

        public StoreDialog(Repository.Stores rep)
        {
            InitializeComponent();

            _rep = rep;
            _updateExisting = false;

            this.Buttons = new[] { new Button() { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += this.Submit_Click;

            // Only directors can see or change the controlled flag. For others the box stays
            // hidden, but the value loaded from an edited store is still sent on save.
            chkIsControlled.Visibility = App.CurrentUser.HasRole(Roles.Director)
                ? Visibility.Visible
                : Visibility.Collapsed;

            txtName.Focus();
        }

        public StoreDialog(Repository.Stores rep, Entities.Store store) : this(rep)
        {
            this.Title = "Update Store";

            this._storeId = store.StoreId;
            _updateExisting = true;

            this.txtName.Text = store.Name;
            this.chkAllowSales.IsChecked = store.AllowSales;
            this.chkIsControlled.IsChecked = store.IsControlled;
        }

        private Entities.Store GetStore()
        {
            // The outlet, the active flag and the audit fields come from the current session, not
            // from the form.
            return new Entities.Store
            {
                StoreId = this._storeId,
                Name = this.txtName.Text,
                AllowSales = this.chkAllowSales.IsChecked.Value,
                IsControlled = this.chkIsControlled.IsChecked.Value,

                OutletId = App.CurrentOutlet.OutletId,
                Active = true,
                UpdatedBy = App.CurrentUser.Username,
                UpdatedOn = Shared.Now
            };
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (string.IsNullOrEmpty(this.txtName.Text)) errors.Add("you must enter a description");

                // A controlled store may not also allow sales, so having both boxes checked adds
                // an error.
                if (this.chkIsControlled.IsChecked.GetValueOrDefault())
                {
                    if (this.chkAllowSales.IsChecked.GetValueOrDefault()) errors.Add("you cannot sell from a controlled store");
                }

                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // The flag set by the chosen constructor goes with the store, so the repository
                // can tell a new record from an edit.
                _rep.Save(GetStore(), _updateExisting);
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
