/*
 * Lists payment journals so the user can filter, sort or reverse them. RefreshList loads the full
 * list into Transactions and shows it through Models. The filter box always starts again from
 * Transactions, while a header click sorts whatever Models currently shows. Reversing a payment
 * goes through the repository and then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Entities;
using System.Windows.Data;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    using Account = ValbeVan.Repository.Account;
    /// <summary>
    /// Interaction logic for PaymentJournals.xaml
    /// </summary>
    public partial class PaymentJournals
    {
        /// <summary>
        /// This view creates its own repository instead of receiving one.
        /// </summary>
        private readonly Account _rep = new Account();

        /// <summary>
        /// Descending and Path together hold the current sort: the property path of the last column
        /// clicked and its direction.
        /// </summary>
        private bool Descending;

        private string Path = string.Empty;

        public PaymentJournals()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The unfiltered list as last loaded, which the filter works from.
        /// </summary>
        protected List<Transaction> Transactions { get; set; }
        /// <summary>
        /// The rows currently shown, which can be filtered or sorted.
        /// </summary>
        protected List<Transaction> Models
        {
            get
            {
                return (List<Transaction>)this.lst.ItemsSource;
            }

            set
            {
                // Clearing ItemsSource first forces the list to rebind even when the same list
                // instance is set again.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }
        
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                // The column must be bound with a Binding whose path is a plain property of
                // Transaction. For any other path GetProperty returns null, and the exception that
                // follows is shown as an alert.
                var binding = (Binding)header.Column.DisplayMemberBinding;
                var value = binding.Path.Path;
                // Clicking the same column again flips the direction, and a new column starts
                // ascending. For example Amount gives ascending, Amount again gives descending,
                // and Date gives ascending.
                if (this.Path.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.Descending = !this.Descending;
                }
                else
                {
                    this.Descending = false;
                }
                this.Path = value;
                if (this.Descending == true)
                {
                    this.Models = this.Models.OrderByDescending(o => o.GetType().GetProperty(this.Path).GetValue(o, null))
                        .ToList();
                }
                else
                {
                    this.Models = this.Models.OrderBy(o => o.GetType().GetProperty(this.Path).GetValue(o, null)).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }
        

        private void RefreshList()
        {
            try
            {
                this.Transactions = this._rep.GetPaymentJournals();
                this.Models = this.Transactions;
                this.lst.Focus();
            }
            catch (Exception e)
            {
                App.Alert(e.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Tags. Any exception, such as one from a row
                // with null Tags, is ignored and leaves the current rows as they are.
                this.Models = this.Transactions.Where(x => x.Tags.ToLower().Contains(this.txtQ.Text.ToLower()))
                    .ToList();
            }
            catch { }
        }

        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmReverse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless a row is selected and the user answers Yes. The selected
                // row's JournalId is reversed and the list is reloaded.
                if (this.lst.SelectedIndex >= 0 && App.Alert("Are you sure you want to reverse this payment?", buttons: MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this._rep.ReversePayment(((Transaction)this.lst.SelectedItem).JournalId, App.CurrentUser, App.CurrentPOS);
                    App.Alert("Transaction reversed");
                    this.RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the view minus 105 pixels and never goes below zero. For example, a
            // height of 400 gives 295.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
