/*
 * Records product samples or stock rewards that are either given to a customer or received from a
 * supplier, each tied to a store. The constructor fills both drop-downs and turns each list's
 * first entry into a prompt, so index 0 means "nothing chosen". Products are added one at a time
 * through IncentiveProductDialog and kept in the bound list, sorted by description. Submit checks
 * the selections again, builds an IncentiveModel from the list and saves it through the
 * repository, then marks the dialog dirty and closes it.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ValbeVan.WPF.Admin.Stocks
{
    using ListItem = ValbeVan.Entities.ListItem;
    /// <summary>
    /// Interaction logic for IncentiveDialog.xaml
    /// </summary>
    public partial class IncentiveDialog : ModernDialog
    {
        /// <summary>
        /// Set to true only after a save succeeds, so a caller can tell whether anything was
        /// written.
        /// </summary>
        public bool IsDirty { get; private set; }

        private readonly Repository.Stocks _rep;
        private readonly IncentiveType _type;
        /// <summary>
        /// True means giving to a customer and false means receiving from a supplier; it picks the
        /// list source, the title and the direction passed to the saved model.
        /// </summary>
        private readonly bool _sendMode;
        /// <summary>
        /// Word placed into the validation message: "customer" in send mode and "store" otherwise.
        /// </summary>
        private readonly string _transactor;

        public IncentiveDialog(Repository.Stocks rep, IncentiveType type, bool sendMode)
        {
            InitializeComponent();

            _rep = rep;
            _type = type;
            _sendMode = sendMode;

            // For example, sendMode true with IncentiveType.Sample gives "Give Product Samples",
            // and sendMode false with any other type gives "Receive Stock Reward".
            Title = (sendMode ? "Give" : "Receive") + " " + (type == IncentiveType.Sample ? "Product Samples" : "Stock Reward");

            if (sendMode)
            {
                cmbSuppliers.ItemsSource = Repository.Report.GetCustomers();
                ((List<ListItem>)cmbSuppliers.ItemsSource).First().Description = "Select Customer";
                cmbSuppliers.SelectedIndex = 0;

                _transactor = "customer";
            }
            else
            {
                cmbSuppliers.ItemsSource = Repository.Report.GetSuppliers("All Suppliers");
                ((List<ListItem>)cmbSuppliers.ItemsSource).First().Description = "Select Supplier";
                cmbSuppliers.SelectedIndex = 0;

                _transactor = "store";
            }

            cmbStore.ItemsSource = Repository.Report.GetStores();
            ((List<ListItem>)cmbStore.ItemsSource).First().Description = "Select Store";
            cmbStore.SelectedIndex = 0;

            // Starts with an empty list so the Items getter never hands back null before the first
            // Add.
            Items = new List<IncentiveModelItem>();

            Buttons = new[]
            {
                new Button { Content = "Submit", IsDefault = true },
                CancelButton
            };

            // Only Submit gets a handler here.
            Buttons.First().Click += Submit_Click;
        }

        private ListItem SelectedStore { get { return (ListItem)cmbStore.SelectedItem; } }

        private ListItem SelectedSupplier { get { return (ListItem)cmbSuppliers.SelectedItem; } }

        private List<IncentiveModelItem> Items
        {
            get
            {
                // Returns the list instance the setter bound, so Add changes the bound list but
                // shows nothing until the list is assigned again.
                return (List<IncentiveModelItem>)lst.ItemsSource;
            }
            set
            {
                // Clearing the source first forces the control to rebind; the setter then binds a
                // new copy sorted by Description.
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void btnAddProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ValidateSelection();

                // The chosen store goes to the product dialog, which is why a store must be
                // selected before products can be added.
                var dialog = new IncentiveProductDialog(_rep, SelectedStore, _sendMode);
                dialog.ShowDialog();

                if (dialog.DialogResult.GetValueOrDefault())
                {
                    var items = Items;
                    items.Add(dialog.Model);
                    // Assigning the list back to itself re-sorts it and refreshes the view so the
                    // new line appears in order.
                    Items = items;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Collects every problem before throwing one exception whose lines are joined by newlines.
        /// An index of -1 (no selection) and 0 (the prompt) both fail.
        /// </summary>
        private void ValidateSelection()
        {
            var errors = new List<string>();

            if (cmbSuppliers.SelectedIndex < 1)
                errors.Add("Please select a " + _transactor + " from the list");

            if (cmbStore.SelectedIndex < 1)
                errors.Add("Please select a store from the list");

            if (errors.Count > 0)
                throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                if (cmbSuppliers.SelectedIndex < 1)
                    errors.Add("Please select a " + _transactor + " from the list");

                if (cmbStore.SelectedIndex < 1)
                    errors.Add("Please select a store from the list");

                if (Items.Count() <= 0)
                    errors.Add("Please add at-least one product to the list to continue");

                if (errors.Count > 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // The supplier or customer is passed as the whole ListItem, but the store only by
                // its Id.
                var model = new IncentiveModel(_type, _sendMode, SelectedSupplier, SelectedStore.Id, App.CurrentUser)
                {
                    Items = Items
                };

                // If Save throws, IsDirty and DialogResult stay unchanged and the dialog stays
                // open with an alert.
                _rep.Save(model, App.CurrentPOS);

                IsDirty = true;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
