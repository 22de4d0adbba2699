/*
 * Loads external loans from the repository into a list view, filters them as the user types, sorts
 * them on column header clicks and opens a dialog to add a loan. _loans holds the full loaded
 * list, while Models reads and replaces what the list view shows, so sorting works on the
 * displayed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    using Account = ValbeVan.Repository.Account;
    public partial class ExternalLoans : UserControl
    {
        /// <summary>
        /// The same repository instance is handed to the add dialog.
        /// </summary>
        private readonly Account _rep = new Account();
        protected List<ExternalLoanView> _loans;
        /// <summary>
        /// Sort column and direction persist between header clicks because OrderGridView receives
        /// them by ref.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending;

        public ExternalLoans()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        // Load list
        private void RefreshList()
        {
            try
            {
                // _loans keeps the unfiltered list that typing filters from.
                _loans = _rep.GetExternalLoans();
                Models = _loans;
                lst.Focus();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }


        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Filtering always restarts from _loans, so any column sort is dropped; empty text
            // matches every loan.
            Models = _loans.Where(x => x.Tags.Contains(txtQ.Text.ToLower())).ToList();
        }

        // Column header sorting
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }


        // List view context menu
        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Window dlg = new ExternalLoanDialog(_rep);
                dlg.ShowDialog();
                // A cancelled or closed dialog gives null, read as false, so the list reloads only
                // after a confirmed add.
                if (dlg.DialogResult.GetValueOrDefault()) RefreshList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lPay_Click(object sender, RoutedEventArgs e)
        {

        }

        private void lRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For example, ActualHeight 400 gives 295; below 105 the height stays 0 instead of
            // going negative.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }

        protected List<ExternalLoanView> Models
        {
            get { return (List<ExternalLoanView>)lst.ItemsSource; }
            set
            {
                // Clearing first makes the list view rebind even when the same list instance is
                // assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
    }
}
