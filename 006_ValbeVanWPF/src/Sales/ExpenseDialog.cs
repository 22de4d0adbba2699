/*
 * Modal dialog that collects one expense entry: an expense-type account item chosen from a list
 * loaded through the passed repository, a cost, a quantity and remarks. Submit validates the
 * inputs and closes with a true DialogResult only when all of them pass. The caller then reads
 * Model and Remarks, which are built from the controls at the moment they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Sales
{
    using Account = ValbeVan.Repository.Account;
    /// <summary>
    /// Interaction logic for ExpenseDialog.xaml
    /// </summary>
    public partial class ExpenseDialog : ModernDialog
    {
        private readonly Account _rep;

        public ExpenseDialog(Account rep)
        {
            InitializeComponent();
            _rep = rep;
            // Only items of the Expense type are offered, and they are fetched once at
            // construction.
            cmbItems.ItemsSource = _rep.GetAccountItems(AccountItemTypes.Expense);
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public int StaffId { get; set; }

        public Payment Payment { get; private set; }

        public string Remarks => txtRemarks.Text;

        /// <summary>
        /// Converts raw control values on every read, so reading it before a successful Submit can
        /// throw on an empty selection or a non-numeric cost.
        /// </summary>
        public Expense Model
        {
            get
            {
                return new Expense
                {
                    Cost = Convert.ToDecimal(txtCost.Text),
                    Quantity = Convert.ToInt32(txtQuantity.Quantity),
                    ItemId = ((AccountItem)cmbItems.SelectedItem).ItemId,
                    Description = ((AccountItem)cmbItems.SelectedItem).Description
                };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Messages are collected rather than thrown one at a time, so the user sees every
                // problem at once, joined on separate lines by the alert in the catch.
                var validation = new List<string>();
                if (cmbItems.SelectedIndex < 0)
                {
                    validation.Add("Please select an item from the list");
                }
                if (!App.IsNumeric(txtCost.Text))
                {
                    validation.Add("you must enter a valid cost");
                }
                else if (Convert.ToDecimal(txtCost.Text) == 0)
                {
                    validation.Add("Expense cost cannot be zero");
                }
                if (!txtQuantity.IsValid)
                {
                    validation.Add("you must enter a valid quantity");
                }
                if (validation.Count > 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, validation));
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
