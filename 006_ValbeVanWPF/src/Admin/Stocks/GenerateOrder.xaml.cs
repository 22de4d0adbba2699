/*
 * Builds a stock order as a list of OrderItemModel rows and saves it as a pending Order for a
 * supplier or an outlet. Rows come from a reopened saved order, a generation run driven by
 * _options, invoice items, or products the user picks. Users can then edit quantities and remove
 * rows. Every change goes through the Models setter, which rebinds the grid and recomputes the
 * summary totals. _options also carries the order's recipient until submit. After a save, or a
 * confirmed history dialog, Refresh swaps this control for a new instance, so all of this state
 * starts over.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for GenerateOrder.xaml
    /// </summary>
    public partial class GenerateOrder : UserControl
    {
        /// <summary>
        /// One repository instance serves every handler, for loading, generating and saving orders
        /// and for reading products.
        /// </summary>
        readonly Repository.Stocks _rep = new();

        /// <summary>
        /// Holds the current sort column. It is passed by reference to Common.OrderGridView on each
        /// header click, so whatever that call writes back is kept for the next click.
        /// </summary>
        string _path = string.Empty;

        /// <summary>
        /// Holds the current sort direction and is passed by reference alongside _path.
        /// </summary>
        private bool _descending;

        /// <summary>
        /// The recipient set here comes from a reopened order or the generation dialog, or is
        /// prompted for at submit. Clear sets it back to null.
        /// </summary>
        private OrderGenerationOptions _options;

        /// <summary>
        /// Zero means a new order. A positive value makes submit save under that existing id.
        /// </summary>
        int OrderId;

        public GenerateOrder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter returns null if ItemsSource is not a List&lt;OrderItemModel&gt;. For that
        /// reason, the load handler sets an empty list before any other handler reads it.
        /// </summary>
        protected List<OrderItemModel> Models
        {
            get => lst.ItemsSource as List<OrderItemModel>;

            set
            {
                // Clearing ItemsSource first forces the grid to rebind even when the same list
                // instance is passed back in, as the update handler does after editing rows in
                // place.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                // The summary rows are recomputed on every assignment. For example, two rows with
                // StockValue 100 and 50.5 give an Estimated Value of "150.50" under N2 formatting;
                // the separators depend on the current culture.
                var cart = new[] {
                    new {Key = "No of Products", Value = value.Count.ToString() },
                    new {Key = "Estimated Value", Value = value.Sum(x => x.StockValue).ToString("N2") },
                    new {Key = "Projected Value", Value = value.Sum(x => x.Projected).ToString("N2") },
                    new {Key = "Estimated Profit", Value = value.Sum(x => x.Estimated).ToString("N2") }
                }.ToList();

                lstCart.ItemsSource = cart;
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                OrderId = 0;

                // The list is set before anything that can throw, so the getter has a list for the
                // other handlers even if reading the order fails.
                Models = new List<OrderItemModel>();
                // The defaults are an order period and a reorder threshold taken from config as
                // day counts, an end date of now, selection by reorder level, no store factor and
                // a six-month validity.
                _options = new OrderGenerationOptions
                {
                    Days = new Period(App.Config.OrderPeriod, PeriodOptions.Days),
                    History = new Period(App.Config.ReorderThreshold, PeriodOptions.Days),
                    EndDate = Shared.Now,
                    SelectMode = ProductSelectMode.ReorderLevel,
                    ApplyStoreFactor = false,
                    Validity = new Period(6,PeriodOptions.Months)
                };

                // A positive App.OrderId asks this control to reopen that order. It is reset to
                // zero after loading, so the next load starts a blank order.
                if (App.OrderId > 0)
                {
                    var order = _rep.GetOrder(App.OrderId);
                    OrderId = order.OrderId;
                    // The supplier link is checked first. The outlet is used only when no supplier
                    // link exists, and with neither link the recipient stays unset.
                    if (order.SupplierOrder is not null)
                        _options.Recipient = new() { Id = order.SupplierOrder.SupplierId, Description = order.SupplierOrder.Supplier.Name, GroupId = (int)OrderRecipientType.Supplier };
                    else if (order.OutletOrder is not null)
                        _options.Recipient = new() { Id = order.OutletOrder.OutletId, Description = order.OutletOrder.Outlet.Description, GroupId = (int)OrderRecipientType.Outlet };
                    // Product details come from each item's Product, while quantity and agreed
                    // price come from the saved item itself.
                    Models = order.OrderItems.Select(x => new OrderItemModel
                    {
                        ProductId = x.ProductId,
                        Code = x.Product.Code,
                        Description = x.Product.Description,
                        Quantity = x.Quantity,
                        Unit = x.Product.Unit,
                        Price = x.Product.Price,
                        AgreedPrice = x.AgreedPrice,
                        Cost = x.Product.Cost,
                        AllowFractions = x.Product.AllowFractions
                    }).ToList();
                    App.OrderId = 0;
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void History_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog shares this control's repository. A true result rebuilds the control
                // through Refresh, so its load handler runs again.
                var d = new OrderHistoryDialog(_rep);
                d.ShowDialog();
                if (d.DialogResult ?? false)
                {
                    Refresh();
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void Generate_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is restored after the try/catch, so an error shown by the catch
            // still puts the arrow back.
            Cursor = Cursors.Wait;
            try
            {
                var d = new GenerateOrderDialog(_options);
                d.ShowDialog();
                if (d.DialogResult ?? false)
                {
                    // The dialog's model replaces _options only when it is confirmed, so
                    // cancelling keeps the earlier options and recipient.
                    _options = d.Model;
                    var items = _rep.GenerateOrder(_options);
                    // An empty result leaves the current rows as they were and only shows a
                    // message.
                    if (items.Any())
                        Models = items.Select(x => new OrderItemModel(x)).OrderBy(x => x.Description).ToList();
                    else
                        App.Alert("You already have sufficient stocks of all selected products");
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
            Cursor = Cursors.Arrow;
        }

        private void lmAddProducts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Products whose ids are already in the order are left out of the choices, so the
                // dialog cannot add the same product twice.
                var d = new AddOrderProductsDialog { oProducts = _rep.GetProducts().Where(x => !Models.Select(o => o.ProductId).ToList().Contains(x.ProductId)).ToList() };
                d.Products = d.oProducts;
                d.ShowDialog();
                if (d.DialogResult ?? false)
                {
                    // The picked rows are appended to the current list, which is then copied with
                    // ToList so the setter receives a new list.
                    var items = Models;
                    items.AddRange(d.Models);
                    Models = items.ToList();
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void lmPreOrder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var items = _rep.GetInvoicesItemsForOrder();
                // This replaces the whole order instead of merging with it. AgreedPrice is not
                // set, so it keeps the model's default.
                Models = items.Select(x => new OrderItemModel
                {
                    ProductId = x.ProductId,
                    Code = x.Code,
                    Description = x.Description,
                    Quantity = x.Quantity,
                    Unit = x.Unit,
                    Price = x.Price,
                    Cost = x.Cost,
                    AllowFractions = x.AllowFractions
                }).ToList();
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog works on the first selected row; nothing happens without a selection.
                if (lst.SelectedIndex >= 0)
                {
                    var item = lst.SelectedItem as OrderItemModel;
                    var d = new UpdateQuantityDialog(item);
                    d.ShowDialog();
                    if (d.DialogResult.Value)
                    {
                        var models = Models;
                        // Rows are found by ProductId and edited in place. Reassigning the list
                        // then rebuilds the grid and the totals.
                        models.First(x => x.ProductId == item.ProductId).Quantity = d.UpdatedItem.Quantity;
                        models.First(x => x.ProductId == item.ProductId).AgreedPrice = d.UpdatedItem.AgreedPrice;
                        Models = models;
                    }
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void lmRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // Every selected row is removed by ProductId, but only after the user
                    // confirms.
                    var ids = lst.SelectedItems.Cast<OrderItemModel>().Select(x => x.ProductId).ToList();
                    if (App.Alert("Are you sure you want to remove the selected product(s) from this order", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        Models = Models.Where(x => !ids.Contains(x.ProductId)).ToList();
                    }
                        
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void lmClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.Alert("Are you sure you want to remove all product(s) from this order", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Models = new List<OrderItemModel>();
                    // Clearing also drops the recipient, so the next submit asks for one.
                    _options.Recipient = null;
                }
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                // At least one row needs a positive quantity. Otherwise the message is raised as
                // an exception and shown by the catch, and nothing is saved.
                if (!Models.Exists(x => x.Quantity > 0)) errors.Add("You cannot saved this order until you have added at-least one product with quantity!");

                if (errors.Any()) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // Zero-quantity rows trigger a warning, and answering No stops the submit before
                // anything is saved.
                if (Models.Exists(x => x.Quantity == 0) && App.Alert("There's are items with zero quantity these items will be skipped,"
                    + Environment.NewLine + "Do you want to continue", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;

                if (_options.Recipient is null)
                {
                    // Cancelling the recipient choice throws, so the catch shows the message and
                    // no order is saved.
                    var d = new SelectDialog(Shared.GetOrderRecipients(), string.Empty);
                    d.ShowDialog();
                    if (!(d.DialogResult ?? false)) throw new InvalidOperationException("Please selected a receipient for the order!");

                    _options.Recipient = d.Item;
                }

                var order = new Order
                {
                    EnteredBy = App.CurrentUser.Username,
                    StatusId = (int)OrderStatus.Pending,
                    Remarks = $"Order request to {_options.Recipient.Description} by {App.CurrentUser.Username}"
                };

                // A GroupId other than Supplier or Outlet links the order to neither a supplier nor an outlet.
                if (_options.Recipient.GroupId == (int)OrderRecipientType.Supplier) order.SupplierOrder = new() { SupplierId = _options.Recipient.Id };
                if (_options.Recipient.GroupId == (int)OrderRecipientType.Outlet) order.OutletOrder = new() { OutletId = _options.Recipient.Id };

                // Only rows with a quantity above zero become order items.
                order.OrderItems.AddRange(Models.Where(x => x.Quantity > 0).Select(x => new OrderItem
                {
                    ProductId = x.ProductId,
                    Quantity = x.Quantity,
                    AgreedPrice = x.AgreedPrice
                }));

                // A reopened order keeps its id here. Otherwise OrderId stays at its default when
                // passed to Save.
                if (OrderId > 0) order.OrderId = OrderId;
                _rep.Save(order);

                // The order shown in the confirmation is re-read from the repository by the
                // order's id after saving.
                var dialog = new OrderConfirmDialog(_rep.GetOrder(order.OrderId));
                dialog.ShowDialog();

                Refresh();
            }
            catch (Exception exc)
            {
                App.Alert(exc.Message);
            }
        }

        /// <summary>
        /// Replaces this control in its parent with a new instance of the same runtime type, sized
        /// to the parent's height. The parent must be a StackPanel, or the cast throws. The new
        /// instance's load handler resets every field.
        /// </summary>
        public void Refresh()
        {
            var parent = (StackPanel)Parent;
            var child = (UserControl)Activator.CreateInstance(GetType());
            child.Height = parent.ActualHeight;
            parent.Children.Clear();
            parent.Children.Add(child);
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fixed offsets leave room for the elements around each part. Math.Max stops negative
            // heights: an ActualHeight of 80 gives a list height of 0 instead of -8.
            lst.Height = Math.Max(0, ActualHeight - 88);
            cartWrp.Height = Math.Max(0, ActualHeight - 135);
            cartScroll.MaxHeight = Math.Max(0, ActualHeight - 158);
        }  

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The sorted result goes through the setter, so the grid and the summary totals are
            // rebuilt together.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }       
       
    }
}
