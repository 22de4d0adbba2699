/*
 * Runs the checkout dialog for a cart. The constructor applies automatic discounts, sets up the
 * controls from config and user roles, and shows the figures. The handlers then add payments,
 * discounts, coupons, expenses, comments and a customer to the shared Cart, and each change is
 * redrawn through UpdateFigures. A short-lived keystroke buffer lets a scanned customer code run a
 * customer search. Submit_Click checks payment, customer and agent rules, then saves the sale (or
 * finalizes a table sale) and deletes the source invoice or layaway. On unload, the cart's bank
 * deposits are released and its payments and expenses are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Admin.Transactors;

using static ValbeVan.WPF.Common;

namespace ValbeVan.WPF.Sales
{
    public partial class SalesDialog : ModernDialog
    {
        /// <summary>
        /// Repository used to check invoices, look up customers and save or finalize the sale.
        /// </summary>
        private readonly Stocks _rep;
        private readonly User _user;
        /// <summary>
        /// When true, stock and cost checks are skipped at payment time and Submit finalizes a
        /// table sale instead of running the normal save path.
        /// </summary>
        private readonly bool _tableMode;
        /// <summary>
        /// Always sorted by Description; the getter casts back the list stored in ItemsSource, so
        /// it reflects the last value assigned through the setter.
        /// </summary>
        protected IReadOnlyList<PaymentModel> Payments
        {
            get => (IReadOnlyList<PaymentModel>)lstPayments.ItemsSource;
            set
            {
                // Clearing ItemsSource before assigning the new sorted list forces the ListView to
                // rebind even when the same payments come back.
                lstPayments.ItemsSource = null; lstPayments.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstPayments.ItemsSource).Refresh();
            }
        }
        /// <summary>
        /// Never assigned, so it stays 0, which is the Submit button's position in Buttons.
        /// </summary>
        private readonly int _submitBtnIndex;
        public Cart Cart { get; private set; }
        /// <summary>
        /// Code of the loyal customer whose coupons are on the cart; when a different customer
        /// applies a coupon, the percentage discount and coupons are reset.
        /// </summary>
        private string LoyaltyCode = string.Empty;
        private readonly int _customerId;
        public string ReceiptNo { get; set; }

        public SalesDialog(Stocks rep, Cart cart, User user, bool tableMode = false)
        {
            InitializeComponent();

            _rep = rep;
            _tableMode = tableMode;
            // The user is reloaded by id so that role checks such as CanCreateCustomer use current
            // data rather than the passed instance.
            _user = Shared.GetUser(user.UserId);
            _barcodeTimer = new System.Windows.Threading.DispatcherTimer ();
            _barcodeTimer.Tick       += new EventHandler(BarcodeTimer_Tick);
            _barcodeTimer.Interval = new TimeSpan(0,0,0,0,100);
            // The agent picker is only offered when the cart has no pre-sale code yet.
            if(App.Config.EnableSalesAgent && string.IsNullOrEmpty(cart.PreSaleCode))
            {
                var staffs = ValbeVan.Repository.Report.GetStaffs(false);
                // The first staff entry is relabelled as a placeholder, so index 0 means no agent;
                // Submit relies on this with its SelectedIndex checks.
                staffs[0].Description = "Select Sales Agent";
                cmbAgent.ItemsSource = staffs;
                cmbAgent.Visibility = Visibility.Visible;
            }
            if (!_user.HasRole(Roles.CanCreateCustomer))
            {
                btnNewCustomer.Visibility = Visibility.Collapsed;
            }
            // A cart built from an invoice that no longer exists is rejected before the dialog is
            // shown, so the constructor itself throws.
            if(cart.InvoiceId > 0 && !_rep.InvoiceExists(cart.InvoiceId))
            {
                throw new InvalidOperationException("The invoice you are trying to complete does not exist,it may have been sold.");
            }
            chkPrintWaybill.Visibility = App.Config.EnableWaybill ? Visibility.Visible : Visibility.Collapsed;
            cbItemNoReceipt.Visibility = App.Config.DisableNoReceipt ? Visibility.Collapsed : Visibility.Visible;
            btnCostOfSale.Visibility = App.Config.ExpenseAtSales ? Visibility.Visible : Visibility.Collapsed;
            CancelButton.Content = "Cancel";
            CancelButton.Style = App.DangerButtonStyle;
            // Submit sits at index 0, which matches _submitBtnIndex; its click goes to
            // Submit_Click.
            Buttons = new Button[]
            {
                new Button{Content = "Submit", IsDefault = true},
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
            if(App.Config.EnableLoyalty)
            {
                btnCoupon.Visibility = Visibility.Visible;
                txCustomer.Visibility = Visibility.Visible;
            }
            cmbPrint.SelectedIndex = App.Config.DefaultReceipt;
            // This overrides the index set just above with the item whose Uid matches the default
            // print size; with no match the selection becomes null, and Submit then uses the "-1"
            // print type.
            cmbPrint.SelectedItem = cmbPrint.Items.Cast<ComboBoxItem>().FirstOrDefault(x => x.Uid == App.DefaultPrintSize.ToString());
            // From here on Cart holds the discounted cart; every handler reads and writes this
            // property.
            Cart = Common.ApplyAutoDiscount(cart);
            txtGross.Text = cart.Gross.ToString("N2");
            txtTax.Text = cart.TotalTax.ToString("N2");
            UpdateFigures();
            // A registered customer locks the combo to that one entry; otherwise the dialog starts
            // as a walk-in "Cash Customer" whose name can be typed in.
            if (cart.Customer?.Id > 0)
            {
                SetOneCustomer(Shared.GetCustomerModel(cart.Customer.Id));
                _customerId = cart.Customer.Id; 
            }
            else
            {
                btnAddCustomerName.Visibility = Visibility.Visible;
                txtCustomer.ToolTip = "Click to add customer name";
                cmbCustomers.Text = string.IsNullOrEmpty(cart.Customer?.Name) ? "Cash Customer" : cart.Customer.Name;
            }
            Payments = cart.Payments;
        }

        /// <summary>
        /// A confirmed discount replaces any coupons, so coupon and manual discounts never stack;
        /// the approving user is stored as Discounter.
        /// </summary>
        private void btnDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DiscountDialog diag = new DiscountDialog(Cart.Gross, true);
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    var cart = Cart;
                    cart.PercentageDiscount = diag.Discount;
                    cart.Discounter = diag.User;
                    cart.Coupons = new List<Coupon>();
                    Cart = cart;
                    UpdateFigures();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Single place that pushes Cart totals to the screen, including the payment list, so call
        /// it after any change to Cart.
        /// </summary>
        private void UpdateFigures()
        {
            txtCustomer.Text = Cart.Customer?.Name ?? "Cash Customer";
            txtDiscount.Text = Cart.Discount.ToString("N2");
            txtNet.Text = Cart.TotalWithTax.ToString("N2");
            txtTax.Text = Cart.TotalTax.ToString("N2");
            Payments = Cart.Payments;
            txtOutstanding.Text = Cart.Outstanding.ToString("N2");
        }

        /// <summary>
        /// The customer is chosen in this order: the cart's registered customer, then the combo
        /// selection, then a lookup by the typed text. Only loyal customers pass.
        /// </summary>
        private void btnCoupon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.Config.EnableLoyalty)
                {
                    throw new InvalidOperationException("The the loyalty feature is not enabled");
                }
                if (string.IsNullOrEmpty(cmbCustomers.Text))
                {
                    throw new InvalidOperationException("To apply a loyalty coupon you must enter loyalty code or select a customer");
                }
                CustomerModel customer;
                if (Cart.Customer != null && Cart.Customer.Id > 0)
                {
                    customer = Shared.GetCustomerModel(Cart.Customer.Id);
                }
                else if (cmbCustomers.SelectedIndex >= 0)
                {
                    customer = (CustomerModel)cmbCustomers.SelectedItem;
                }
                else
                {
                    try
                    {
                        customer = Shared.GetCustomerModel(cmbCustomers.Text);
                    }
                    catch
                    {
                        throw new InvalidOperationException("Please enter a valid customer code or select customer to apply coupon");
                    }
                }
                if (!customer.IsLoyal)
                {
                    throw new InvalidOperationException("The selected customer is not a loyal customer, ");
                }
                var cart = Cart;
                cart.SetCustomer(customer);
                // Switching to another loyal customer drops the previous customer's percentage
                // discount and coupons, so coupons cannot carry across customers.
                if(LoyaltyCode != customer.Code)
                {
                    LoyaltyCode = customer.Code;
                    cart.PercentageDiscount = 0;
                    cart.Coupons = new List<Coupon>();
                }
                var diag = new CouponDialog() { Gross = Cart.Gross };
                diag.txTitle.Text = $"You are applying Coupon for {customer.Description}, \nEnter the customer coupon code below. Please note that the code must have been generated for this customer";
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    // A coupon is only accepted for the customer it was issued to, and the same
                    // CouponId cannot be added twice.
                    if (cart.Customer.Id != diag.Coupon.CustomerId)
                    {
                        throw new InvalidOperationException("This coupon entered is not for the selected customer");
                    }
                    if (cart.Coupons.Exists(x => x.CouponId == diag.Coupon.CouponId))
                    {
                        throw new InvalidOperationException("sorry, but you cannot re-apply this coupon!");
                    }
                    // The new percentage is the first item's current percent discount plus the
                    // coupon value; for example, 10 plus 15 gives 25, while 95 plus 10 gives 105
                    // and is refused.
                    var discount = cart.Items[0].PercentDiscount + diag.Discount;
                    if (discount > 100)
                    {
                        throw new InvalidOperationException("Coupon value cannot be more than the amount payable");
                    }
                    cart.PercentageDiscount = discount;
                    cart.Coupons.Add(diag.Coupon);
                    Cart = cart;                 
                    UpdateFigures();
                    // Once a coupon is applied the customer text is locked, so the loyalty code
                    // cannot be changed afterwards.
                    cmbCustomers.IsReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void AddExpenses_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new ExpenseDialog(new ValbeVan.Repository.Account());
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    var cart = Cart;
                    // The expense is added as a cart item with its remarks; ClearExpenses on
                    // unload removes it if the dialog closes.
                    cart.AddItem(diag.Model, diag.Remarks);
                    Cart = cart;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnAddComment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new ValbeVan.WPF.Dialogs.TextDialog();
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    Cart.Comments = diag.Text;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnAddCustomerName_Click(object sender, RoutedEventArgs e)
        {
            AddCustomerName();
        }

        /// <summary>
        /// Clicking the customer label only opens the name prompt for walk-in customers.
        /// </summary>
        private void txtCustomer_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Cart.Customer?.Id > 0)
            {
                return;
            }
            AddCustomerName();
        }

        /// <summary>
        /// Names a walk-in customer (Id 0). Registered customers are refused, and the prompt is
        /// prefilled with the current name unless the combo shows "Cash Customer".
        /// </summary>
        private void AddCustomerName()
        {
            try
            {
                if (Cart.Customer?.Id > 0)
                {
                    throw new InvalidOperationException("You cannot add customer name to a registered customer");
                }

                var diag = new ValbeVan.WPF.Dialogs.TextDialog(cmbCustomers.Text == "Cash Customer" ? "" : Cart.Customer?.Name)
                {
                    Title = "Customer Name"
                };
                diag.lbl.Content = "Enter customer name";
                diag.txt.SelectAll();
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    cmbCustomers.Text = diag.Text;
                    Cart.SetCustomer(new SimpleCustomer { Id = 0, Name = diag.Text });
                    UpdateFigures();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The button's Uid carries the numeric PaymentMode, so one handler serves every payment
        /// button.
        /// </summary>
        private void btnPayment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cost and stock checks run before each payment in normal mode; the negative-stock
                // policy comes from config.
                if (!_tableMode)
                {
                    Shared.SalesCostsOk(Cart.Items);
                    Shared.CheckStocks(Cart, _user, App.Config.NegativeStockType);
                }
                var mode = (PaymentMode)Convert.ToInt16(((Button)sender).Uid);
                // Credit is refused only for a registered customer without credit rights; walk-in
                // customers reach AddPaymentToCart with id 0.
                if (mode == PaymentMode.Credit && Cart.Customer != null && Cart.Customer.Id > 0 && !Cart.Customer.IsCredit)
                {
                    throw new InvalidOperationException("The selected customer is not authorized for credit sales, please select another customer or change payment mode");
                }
                Cart = (Cart)Common.AddPaymentToCart(mode, Cart, Cart.Customer.Name, Cart.Customer?.Id ?? 0, false);
                // After any credit payment the current customer is locked in, so credit cannot be
                // moved to another customer.
                if (Cart.Payments.Any(x => x.Type == PaymentMode.Credit))
                {
                    SetOneCustomer(new CustomerModel(Cart.Customer));
                }
                UpdateFigures();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the customer list with this single customer and hides the new and search
        /// buttons, so the customer can no longer change.
        /// </summary>
        private void SetOneCustomer(CustomerModel customer)
        {
            cmbCustomers.ItemsSource = new CustomerModel[] { customer }.ToList();
            cmbCustomers.SelectedIndex = 0;
            cmbCustomers.IsEditable = false;
            cmbCustomers.IsReadOnly = true;
            cmbCustomers.Width = 420;
            btnNewCustomer.Visibility = Visibility.Collapsed;
            btnSearchCustomers.Visibility = Visibility.Collapsed;
            UpdateFigures();
        }

        /// <summary>
        /// A selected item sets a registered customer, otherwise the typed text is used as the
        /// customer; any failure leaves the cart with a null-named customer.
        /// </summary>
        private void cmbCustomers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cmbCustomers.SelectedItem != null)
                {
                    var customer = cmbCustomers.SelectedItem as CustomerModel;
                    Cart.SetCustomer(customer);
                }
                else
                {
                    Cart.SetCustomer(cmbCustomers.Text);
                }
                UpdateFigures();
            }
            catch
            {
                Cart.SetCustomer((string)null);
            }
        }

        private void btnNewCustomer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new Admin.Transactors.CustomerDialog(new Repository.Customers());
                // Typed text other than "Cash Customer" (in any letter case) prefills the new
                // customer's code.
                diag.txtCode.Text = cmbCustomers.Text.ToLower() == "cash customer" ? "" : cmbCustomers.Text;
                diag.ShowDialog();
                if (diag.DialogResult.GetValueOrDefault())
                {
                    // The newly created customer is reloaded by id, and only the cart is updated;
                    // the combo keeps its current text.
                    Cart.SetCustomer(new SimpleCustomer(_rep.GetCustomerView(diag.CustomerId)));
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }            
        }

        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            SearchCustomer();
        }

        private void SearchCustomer()
        {
            try
            {
                // Results replace the combo's items, and the first match is selected, which fires
                // SelectionChanged and sets the cart customer.
                cmbCustomers.ItemsSource = Shared.SearchCustomers(cmbCustomers.Text);
                cmbCustomers.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled before the checks, and IsSubmitting blocks a second submit
            // while one is in progress.
            Buttons.ToList()[_submitBtnIndex].IsEnabled = false;
            Buttons.ToList()[_submitBtnIndex].Content = "Submitting...";
            
            if (Cart.IsSubmitting)
            {
                throw new InvalidOperationException("This transaction is already being processed. Please wait.");
            }
            Cart.IsSubmitting = true;
            try
            {
                if (!Cart.Paid)
                {
                    // A positive Outstanding means underpayment; for example, 250 gives "less by
                    // 250.00", and -30 gives "more by 30.00".
                    throw new InvalidOperationException($"Total payment for this sales is {(Cart.Outstanding > 0 ? "less" : "more")} by {(Math.Abs(Cart.Outstanding).ToString("N2"))}");
                }
                if (App.Config.EnforceCustomer && cmbCustomers.SelectedItem == null)
                {
                    throw new InvalidOperationException("You must select a registered customer to complete this transaction");
                }
                if(App.Config.EnableSalesAgent && App.Config.EnforceSalesAgent && cmbAgent.SelectedIndex <= 0)
                {
                    throw new InvalidOperationException("You must select a sales agent to complete this transaction");
                }
                Cart.Date                = Shared.Now;
                // The print type comes from the selected print-size Uid, or -1 when nothing is
                // selected.
                Cart 	= (Cart)Common.SetPrintType((PrintSize)Convert.ToInt32(((ComboBoxItem)cmbPrint.SelectedItem)?.Uid ?? "-1"), Cart);

                var receipt = string.Empty;
                if (_tableMode)
                {
                    receipt = _rep.FinalizeTableSales(Cart, _user, App.CurrentPOS, App.AppSettings.ReceiptPrinter, App.AppSettings.Store.Id);
                }
                else
                {
                    // A pending scanned code turns this submit into a customer search and resets
                    // the button, because an Enter from a scanner can also reach the default
                    // Submit button.
                    if (!string.IsNullOrEmpty(_barcode))
                    {
                        cmbCustomers.Text = _barcode;
                        SearchCustomer();
                        Cart.IsSubmitting = false;
                        Buttons.ToList()[_submitBtnIndex].Content = "Submit";
                        Buttons.ToList()[_submitBtnIndex].IsEnabled = true;
                        return;
                    }                   
                    // A walk-in customer is first set from the typed name, then replaced by the
                    // combo selection if there is one. With loyalty enabled, the typed text is
                    // tried as a customer code, and a failed lookup keeps the name-only customer.
                    if(Cart.Customer == null || Cart.Customer.Id == 0 )
                    {
                        Cart.SetCustomer(new SimpleCustomer { Id = 0, Name = cmbCustomers.Text });
                        if(cmbCustomers.SelectedIndex >= 0)
                        {
                            Cart.SetCustomer(((CustomerModel)cmbCustomers.SelectedItem).ToSimple());
                        }
                        else if (App.Config.EnableLoyalty)
                        {
                            try
                            {
                                Cart.SetCustomer(_rep.GetSimpleCustomer(cmbCustomers.Text));
                                if(Cart.Coupons.Count > 0 && cmbCustomers.Text != LoyaltyCode )
                                {
                                    throw new InvalidOperationException("Loyalty code compromised, please enter the original loyalty code!");
                                }
                            } catch { }
                        }
                    }
                    // A chosen agent turns the sale into a pre-sale: a new code is generated and
                    // the agent's id is recorded as Preseller.
                    if(App.Config.EnableSalesAgent && cmbAgent.SelectedIndex > 0)
                    {
                        Cart.PreSaleCode = Shared.GenerateCode();
                        Cart.Preseller = new User {UserId = ((ListItem)cmbAgent.SelectedItem).Id};
                    }
                    Cart.Delivered = chkIsDelivered.IsChecked.Value;
                    Cart.PrintWaybill = chkPrintWaybill.IsChecked.Value;
                    // Printing a waybill needs delivery details; cancelling that dialog aborts the
                    // submit through the catch below.
                    if(chkPrintWaybill.IsChecked.GetValueOrDefault())
                    {
                        var diag = new DeliveryInfoDialog(Cart.DeliveryInfo);
                        diag.ShowDialog();
                        if (diag.DialogResult.GetValueOrDefault())
                        {
                            Cart.DeliveryInfo = diag.Model;
                            txDelivery.Text = "Deliver to "+ diag.Model.Name + " - " + diag.Model.Phone;
                            txDelivery.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            throw new InvalidOperationException("To print waybill, please add delivery address");
                        }
                    }
                    receipt = _rep.Save(Cart, _user, App.CurrentPOS, App.AppSettings.ReceiptPrinter, App.AppSettings.Store.Id);
                }
                // Runs after both save paths, so the invoice or layaway the cart came from is
                // removed once the sale exists.
                _rep.DeleteInvoiceORLayawayAfterSales(Cart.InvoiceId, Cart.LayawayId);
                ReceiptNo = receipt;
                // Setting DialogResult closes the dialog; the receipt number stays available
                // through ReceiptNo.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any failure resets the submitting flag and the button, so the user can correct
                // the problem and submit again.
                Cart.IsSubmitting = false;
                App.Alert(ex.Message);
                Buttons.ToList()[_submitBtnIndex].Content = "Submit";
                Buttons.ToList()[_submitBtnIndex].IsEnabled = true;
            }
        }        

        /// <summary>
        /// Runs on every unload, including after a successful submit, so the Cart object loses its
        /// payments and expenses when the dialog closes.
        /// </summary>
        private void This_Unloaded(object sender, RoutedEventArgs e)
        {
            Shared.ReleaseBankDeposits(Payments.Select(x => x.DepositId).ToArray());
            Cart.ClearExpenses();
            Cart.ClearPayments();
        }

        /// <summary>
        /// Collects keystrokes into _barcode. Each key restarts the 100 ms timer, so only fast
        /// keystrokes, as from a scanner, build up a code, and Return with a pending code runs a
        /// customer search.
        /// </summary>
        private void this_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (ValbeVan.Common.Desktop.Utilities.Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
            {
                return;
            }
            _barcodeTimer.Stop();
            if(e.Key.ToString().ToLower() == "return")
            {
                if (!string.IsNullOrEmpty(_barcode))
                {
                    cmbCustomers.Text = _barcode;
                    SearchCustomer();
                }
            }
            else
            {
                // Key names such as D5 become "5" once the "D" is removed.
                _barcode += e.Key.ToString().Replace("D", string.Empty);
            }
            _barcodeTimer.Start();
        }
        private string _barcode = "";
        private readonly System.Windows.Threading.DispatcherTimer _barcodeTimer;
        /// <summary>
        /// Fires 100 ms after the last key and empties the buffer, so typing at normal speed never
        /// builds a code.
        /// </summary>
        private void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            _barcode = "";
            _barcodeTimer.Stop();
        }

        /// <summary>
        /// Marks Return as handled while a scanned code is pending, so the keystroke goes to the
        /// search handled in KeyUp.
        /// </summary>
        private void this_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(_barcode))
            {
                e.Handled = true;
            }
        }
    }
}
