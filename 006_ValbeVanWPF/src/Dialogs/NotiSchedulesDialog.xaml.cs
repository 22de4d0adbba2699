/*
 * Shows a list of payment schedules and lets the user sort it by column or settle the selected
 * schedule. Every change to the list goes through the Models setter, which rebinds the ListView to
 * a new list. Sorting builds a reordered copy, and settling removes the row by Id. A schedule is
 * settled either by deleting its installment after a confirmation (Paid) or by a deposit dialog
 * preset with the schedule's data (Pay).
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Dialogs
{
    using Account = ValbeVan.Repository.Account;
    /// <summary>
    /// Interaction logic for NotiSchedulesDialog.xaml
    /// </summary>
    public partial class NotiSchedulesDialog :
         FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        /// <summary>
        /// The sort column's binding path and direction are kept between header clicks so that a
        /// repeat click can flip the order.
        /// </summary>
        string Path = string.Empty; bool Descending = false;

        public NotiSchedulesDialog(List<PaymentScheduleView> schedules)
        {
            InitializeComponent();
            this.Models = schedules;
        }

        protected IEnumerable<PaymentScheduleView> Models
        {
            get
            {
                return (IEnumerable<PaymentScheduleView>)lst.ItemsSource;
            }
            set
            {
                try
                {
                    // Clearing ItemsSource first makes the ListView rebind even when the same
                    // collection is assigned again.
                    lst.ItemsSource = null;
                    lst.ItemsSource = value;
                    CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                }
                catch { }
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader column = (sender as GridViewColumnHeader);
                string path = ((Binding)column.Column.DisplayMemberBinding).Path.Path;
                // Clicking the current column again flips the direction, and a new column always
                // starts ascending. Paths are compared ignoring case.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else Descending = false;

                Path = path;
                // Sorts by reading the property named by the binding path through reflection. A
                // path that is not a plain property name makes GetProperty return null, and the
                // resulting exception is shown through App.Alert.
                Models = Descending ?
                    Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList() :
                    Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Paid(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;
                var model = (PaymentScheduleView)lst.SelectedItem;
                if (App.Alert("Are you sure you want to make the selected schedule as paid?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The installment is deleted by the schedule's Id, and the row is then dropped
                    // locally rather than reloaded.
                    new Account().DeleteInstallment(model.Id);
                    App.Alert("Account was successfully credited");
                    RemoveFromList(model.Id);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Pay(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;
                var model = (PaymentScheduleView)lst.SelectedItem;

                var win = new Accounting.Accounts.DepositDialog(new Account(), false, new CustomerModel { Description = model.FullName, Id = model.CustomerId })
                {
                    InstallmentId = model.Id
                };

                // Format N2 shows two decimals with group separators, e.g. 1500 becomes "1,500.00"
                // under an en-US culture.
                win.txtAmount.Text = model.Amount.ToString("N2");
                win.btnSearch.Visibility = Visibility.Collapsed;
                win.cmbTransactors.IsEditable = false;
                win.cmbTransactors.IsReadOnly = true;
                win.cmbTransactors.Width = 309;

                win.txtRemarks.Text = "Payment from " + model.FullName;
                win.ShowDialog();
                // Only a true DialogResult counts as paid. A closed or cancelled deposit dialog
                // leaves the row in place.
                if (win.DialogResult.GetValueOrDefault())
                {
                    App.Alert("Account was successfully credited");
                    RemoveFromList(model.Id);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void RemoveFromList(int id)
        {
            // The cast holds because the constructor, the sort and this method all assign a List.
            // Any rows with a matching Id are dropped.
            var temp = (List<PaymentScheduleView>)lst.ItemsSource;
            Models = temp.Where(x => x.Id != id).ToList();
        }
    }
}
