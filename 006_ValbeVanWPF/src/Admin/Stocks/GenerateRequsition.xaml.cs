/*
 * Screen for drafting a stock requisition: picking a store loads its retail items into a
 * filterable product list, and double-clicking a product opens AddRequsitionItemDialog to add or
 * change its quantity in the draft list. The draft can also be filled in one step from
 * GenerateOrder, then edited or trimmed. On submit it is saved as a pending Order for a store
 * chosen in RequestStoreDialog, and the control replaces itself with a fresh instance.
 * App.RequestStoreId lets other screens open it with a store preselected and the draft generated.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class GenerateRequsition : UserControl
    {
        readonly Repository.Stocks rep = new Repository.Stocks();
        protected List<StoreSalesItem> Models
        {
            set
            {
                // Clearing first forces a rebind even when the same list instance is assigned
                // again.
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
            }
        }

        protected List<OrderItem> OrderItems
        {
            get
            {
                // Returns the bound list itself, so callers edit it in place and assign it back to
                // show the change.
                return (List<OrderItem>)lst.ItemsSource;
            }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        /// <summary>
        /// Full item set for the selected store; the search box filters this, not the rows
        /// currently shown.
        /// </summary>
        public List<StoreSalesItem> _salesItems;
        public GenerateRequsition()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A repeat call with stores already loaded and no pending request leaves the
                // selection and draft untouched.
                if (cmbStores.ItemsSource != null && App.RequestStoreId < 0)
                {
                    return;
                }
                if (cmbStores.ItemsSource == null)
                {
                    OrderItems = new List<OrderItem>();
                    cmbStores.ItemsSource = rep.GetStores(true);
                }
                if (App.RequestStoreId >= 0)
                {
                    cmbStores.SelectedItem = ((IEnumerable<Store>)cmbStores.ItemsSource).First(x => x.StoreId == App.RequestStoreId);
                    btnGenerate_Click(this, null);
                    // Reset so the request is acted on once; a later call takes the early return
                    // above.
                    App.RequestStoreId = -1;
                }
                else
                {
                    cmbStores.SelectedIndex = 0;
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The flag passed is whether the current user holds the Backoffice role. Picking
                // another store discards the draft lines.
                _salesItems = rep.GetRetailItems(((Store)cmbStores.SelectedItem).StoreId,App.CurrentUser.HasRole(Roles.Backoffice)).ToList();
                Models = _salesItems;
                OrderItems = new List<OrderItem>();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on the full set, e.g. typing "mil" keeps a
                // description containing "Milk"; deleting characters widens the list again.
                Models = _salesItems.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lstProducts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    AddOrUpdateProduct((StoreItem)lstProducts.SelectedItem);

                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // Finds the shown product row whose ProductId matches the selected draft line,
                    // so the dialog reopens with that line's quantity.
                    AddOrUpdateProduct(((IEnumerable<StoreItem>)lstProducts.ItemsSource).First(x => x.ProductId == ((OrderItem)lst.SelectedItem).ProductId));
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void AddOrUpdateProduct(StoreItem pr)
        {
            var oit = OrderItems;
            var diag = new AddRequsitionItemDialog();
            diag.Heading.Text = $"Add {pr.Description}";
            diag.ProductId = pr.ProductId;
            diag.ProductDescription = pr.Description;
            diag.txtProduct.Text = pr.Description;
            if (oit.Exists(x => x.ProductId == pr.ProductId))
            {
                diag.txtQuantity.Quantity = oit.First(x => x.ProductId == pr.ProductId).Quantity;
            }
            diag.txtQuantity.Focus();
            diag.txtQuantity.SelectAll();
            diag.ShowDialog();
            if (diag.DialogResult.Value)
            {
                // A product already in the draft gets its quantity replaced; otherwise a line is
                // appended, keeping one line per product.
                if (oit.Exists(x => x.ProductId == diag.Model.ProductId))
                {
                    oit.First(x => x.ProductId == diag.Model.ProductId).Quantity = diag.Model.Quantity;
                }
                else
                {
                    oit.Add(diag.Model);
                }
                OrderItems = oit;
            }
        }
        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    if (App.Alert($"Are you sure you want to remove the selected product from the list?"
                         , MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        var oi = OrderItems;
                        oi.RemoveAt(lst.SelectedIndex);
                        OrderItems = oi;
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new RequestStoreDialog();
                diag.Title = "Select Store";
                diag.Desc.Text = $"Select the Store to which the requisition will be sent";
                diag.cmbStores.ItemsSource = rep.GetStores(App.CurrentUser);
                diag.ShowDialog();
                if (diag.DialogResult == true)
                {
                    // The new order starts as Pending and names the chosen store in its remarks.
                    var o = new Order()
                    {
                        EnteredBy = App.CurrentUser.Username,
                        StatusId = (int)OrderStatus.Pending,
                        Remarks = $"New requisition to {diag.Model.Name} by {App.CurrentUser.Username}"
                    };
                    o.OrderItems.AddRange(OrderItems);
                    rep.Save(o);
                    // Rebuilding the screen clears the draft and selections for the next
                    // requisition.
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fixed offsets leave room for the other controls, clamped at zero: at ActualHeight
            // 500 the draft list gets 342 and the product list 390; at 100 both get 0.
            lst.Height = Math.Max(0, ActualHeight - 158);
            lstProducts.Height = Math.Max(0, ActualHeight - 110);
        }
        public void Refresh()
        {
            // Requires the control to sit directly in a StackPanel. The replacement is created
            // from the runtime type, given the panel's height, and swapped in for all of the
            // panel's children.
            var parent = (StackPanel)Parent;
            var w = (UserControl)Activator.CreateInstance(GetType());
            w.Height = parent.ActualHeight;
            parent.Children.Clear();
            parent.Children.Add(w);
        }

        private void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Replaces any hand-built draft with the lines generated for the selected store.
                OrderItems = rep.GenerateOrder((Store)cmbStores.SelectedItem).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
