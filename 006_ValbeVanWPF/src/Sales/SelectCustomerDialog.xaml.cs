/*
 * Holds two dialogs. SelectCustomerDialog loads all customers once and filters them in memory as
 * the search text changes. It also jumps to a matching customer as the user types letters in the
 * list, with a one-second timer that clears the typed prefix. Choosing a row sets Customer and
 * closes the dialog with a true result. DeliveryInfoDialog shows delivery details, optionally
 * filled from a given model. It requires a name, an address and a phone number on Submit, and
 * returns the entered values through Model.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Entities;
using ValbeVan.WPF.Admin.Transactors;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Repository = ValbeVan.Repository.Customers;

namespace ValbeVan.WPF.Sales
{
    public partial class SelectCustomerDialog
    {
        private List<CustomerModel> _customers;
        /// <summary>
        /// The type-ahead prefix built from key names in lst_KeyUp. It is cleared by the timer
        /// tick, or when the lookup throws.
        /// </summary>
        private string _txt;
        private DispatcherTimer _typeTimer;

        public SelectCustomerDialog()
        {
            InitializeComponent();
            // A one-second interval means the prefix is dropped one second after the last matching
            // key, so a new word starts a fresh search.
            _typeTimer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(1)};
            _typeTimer.Tick += TypeTimer_Tick;
            LoadCustomers();
        }

        private void ModernDialog_Loaded(object sender, RoutedEventArgs e)
        {
            txtSearch.SetFocus();
        }

        private void LoadCustomers()
        {
            // An empty search string loads the full list, which Search and the type-ahead then
            // filter without querying again.
            _customers = Shared.SearchCustomers(string.Empty);
            lst.ItemsSource = _customers;
            lst.Focus();
        }

        public CustomerModel Customer { get; private set; }

        private void Search(object sender, string e)
        {
            try
            {
                // Filters the cached list rather than querying again, so customers added elsewhere
                // appear only after Refresh or Add reloads it.
                lst.ItemsSource = _customers.Where(x => x.Tags.Search(e));
            }
            catch (Exception ex)
            {
                //ignore
            }
        }

        private void lmSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A row's button gives its own customer; the context menu's Select gives the
                // list's selected row.
                Customer = (e.Source is Button button ? button.DataContext : lst.SelectedItem) as CustomerModel;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new Admin.Transactors.CustomerDialog(new Repository.Customers());
                dlg.ShowDialog();
                // Reloads only when the customer dialog closed with a true result, so a newly
                // added customer appears in the list.
                if (dlg.DialogResult.GetValueOrDefault()) LoadCustomers();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadCustomers();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lst_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys whose lowercased names are in Tools.FNKeys are ignored. Any other key adds
                // its lowercased name to the prefix; for example, pressing A then B gives "ab".
                if (Tools.FNKeys.Contains(e.Key.ToString().ToLower())) return;
                _txt += e.Key.ToString().ToLower();
                var item = _customers.FirstOrDefault(x => x.Description.Search(_txt));
                // With no match, the selection stays as it is and the timer is not restarted.
                if (item == null) return;
                _typeTimer.Stop();
                // Clearing the selection first makes the next assignment raise a selection change,
                // even when the same customer is already selected.
                lst.SelectedItem = null;
                lst.SelectedItem = item;
                lst.ScrollIntoView(item);
                // Restarting the timer after each match allows another full second of typing
                // before the prefix is cleared.
                _typeTimer.Start();
            }
            catch
            {
                _txt = string.Empty;
            }
        }

        private void TypeTimer_Tick(object sender, EventArgs e)
        {
            _txt = string.Empty;
            _typeTimer.Stop();
        }
    }

    public partial class DeliveryInfoDialog
    {
        public DeliveryInfoDialog(DeliveryModel deliveryInfo)
        {
            InitializeComponent();
            // A null model leaves all fields empty for a new entry.
            if (deliveryInfo != null)
            {
                txtName.Text = deliveryInfo.Name;
                txtAddress.Text = deliveryInfo.Address;
                txtEmail.Text = deliveryInfo.Email;
                txtPhone.Text = deliveryInfo.Phone;
            }

            Buttons = new[] {new Button {Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Each read builds a new DeliveryModel from the current field texts. Read it after the
        /// dialog closes with a true result to get the submitted values.
        /// </summary>
        public DeliveryModel Model =>
            new DeliveryModel
            {
                Name = txtName.Text,
                Address = txtAddress.Text,
                Email = txtEmail.Text,
                Phone = txtPhone.Text
            };

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                // Email is optional. A field holding only spaces passes these IsNullOrEmpty
                // checks.
                if (string.IsNullOrEmpty(txtName.Text)) errors.Add("you must enter a name");
                if (string.IsNullOrEmpty(txtAddress.Text)) errors.Add("you must enter an address");
                if (string.IsNullOrEmpty(txtPhone.Text)) errors.Add("you must enter a phone number");
                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
