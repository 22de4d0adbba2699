/*
 * Collects a supplier's name, representative, address, phone and email, checks them on Submit, and
 * saves them through the Stocks repository as a Supplier wrapping a Transactor. The one-argument
 * constructor builds the buttons and wires Submit_Click. The editing constructor chains to it
 * first, so the buttons exist before the boxes are filled. The dialog closes only after a save
 * returns without throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Utilities;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common;

namespace ValbeVan.WPF.Admin.Transactors
{
    using Stocks = ValbeVan.Repository.Stocks;
    public partial class SupplierDialog : ModernDialog
    {
        private readonly Stocks _rep;
        /// <summary>
        /// Stays 0 when the dialog is opened through the one-argument constructor; otherwise it is
        /// taken from the supplier being edited.
        /// </summary>
        private readonly int _supplierId;
        public SupplierDialog(Stocks rep)
        {
            _rep = rep;
            InitializeComponent();
            Buttons = new[] {new Button { Content = "Submit", IsDefault = true },
                CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        public SupplierDialog(Stocks rep, SupplierView supplier) : this(rep)
        {
            Title = "Update Supplier";
            _supplierId = supplier.SupplierId;
            txtName.Text = supplier.FullName;
            txtRep.Text = supplier.Rep;
            txtAddress.Text = supplier.Address;
            txtPhone.Text = supplier.MobileNo;
            txtEmail.Text = supplier.EmailAddress;
        }

        private Supplier GetSupplier()
        {
            // The same id goes to both the supplier and its transactor. The single name box fills
            // FirstName, while LastName and UniversalId are left empty.
            return new Supplier
            {
                SupplierId = _supplierId,
                Rep = txtRep.Text,
                Transactor = new Transactor
                  {
                      TransactorId = _supplierId,
                      FirstName = txtName.Text,
                      LastName = string.Empty,
                      Address = txtAddress.Text,
                      MobileNo = txtPhone.Text,
                      EmailAddress = txtEmail.Text,
                      UniversalId = string.Empty,
                      LastActivityDate = Utils.GetDefaultLastActivityDate(),
                      UpdatedBy = App.CurrentUser.Username,
                      UpdatedOn = Shared.Now
                  }
            };
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                // Trimmed values are written back into the boxes, so both the checks below and
                // GetSupplier read the trimmed text. A name made only of spaces becomes empty and
                // is rejected.
                txtName.Text = txtName.Text.Trim();
                txtRep.Text = txtRep.Text.Trim();
                txtAddress.Text = txtAddress.Text.Trim();
                txtPhone.Text = txtPhone.Text.Trim();
                txtEmail.Text = txtEmail.Text.Trim();
                if (string.IsNullOrEmpty(txtName.Text))
                {
                    errors.Add("you must enter a name");
                }
                if (string.IsNullOrEmpty(txtPhone.Text) || !Utils.IsValidPhoneNumber(txtPhone.Text))
                {
                    errors.Add("Please enter a valid phone number");
                }
                // Email is optional: an empty box passes, and anything else must pass the format
                // check.
                if (!string.IsNullOrEmpty(txtEmail.Text) && !Utils.IsValidateEmailAddress(txtEmail.Text))
                {
                    errors.Add("Please enter a valid email address");
                }
                if (errors.Any())
                {
                    // All failed checks are reported together, one per line, through the catch
                    // below, which keeps the dialog open for correction. An exception from the
                    // save is shown the same way.
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }

                _rep.Save(GetSupplier());
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
