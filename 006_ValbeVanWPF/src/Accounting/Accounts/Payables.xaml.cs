/*
 * Shows payables from the Account repository sorted by full name, with a text filter, column
 * sorting and pay or refund actions that open a PaymentDialog. _payables keeps the last full load,
 * while Models is what the list shows. Filtering therefore always starts from the loaded data, and
 * each successful dialog triggers a fresh load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Repository;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Accounting.Accounts
{
    public partial class Payables
    {
        /// <summary>
        /// One repository instance is used for loading and is handed to every PaymentDialog opened
        /// here.
        /// </summary>
        readonly Account _rep = new Account();
        /// <summary>
        /// _path and _descending hold the sort state between header clicks and are passed by
        /// reference to Common.OrderGridView.
        /// </summary>
        string _path = string.Empty;

        List<ValbeVan.Entities.Payable> _payables;
        protected List<ValbeVan.Entities.Payable> Models
        {
            get { return lst.ItemsSource as List<ValbeVan.Entities.Payable>; }
            // Clearing ItemsSource first forces a rebind even when the same list instance is
            // assigned again.
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Payables()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        void RefreshList()
        {
            try
            {
                // Load errors are shown as an alert, and the previous list stays on screen.
                _payables = _rep.GetPayables().OrderBy(x => x.FullName).ToList();
                Models = _payables;
                lst.Focus();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private bool _descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, sender as GridViewColumnHeader, ref _path, ref _descending);
        }

        private void txtQ_KeyUp(object sender, string e)
        {
            // Filters the full loaded list on each key release, so any column sort is replaced by
            // the name order of the load.
            Models = _payables.Where(x => x.SearchText.Search(txtQ.Text)).ToList();
        }

        private void lmPayTo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection nothing opens.
                if (lst.SelectedIndex < 0) return;
                var window = new PaymentDialog(_rep, lst.SelectedItem as ValbeVan.Entities.Payable);
                window.ShowDialog();

                if (window.DialogResult == true)
                {

                    App.Alert("Account was successfully credited");
                    RefreshList();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }


        private void lmRefundFrom_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;
                // The extra true argument opens the dialog on its refund path, which is why
                // success is reported as "debited".
                var window = new PaymentDialog(_rep, lst.SelectedItem as ValbeVan.Entities.Payable, true);
                window.ShowDialog();

                if (window.DialogResult == true)
                {

                    App.Alert("Account was successfully debited");
                    RefreshList();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // If the control is shorter than 105, the height stays 0.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
