/*
 * Lets the user pick pending items of one consultation and saves them as a bill charged to the
 * patient's account. The constructor stores both repositories and the id, then loads the
 * consultation, its view and its pending items through Refresh before wiring the Submit button.
 * The check box handlers keep the shown total in step with the IsSelected flags on the cached item
 * list. Submit_Click builds a cart from the flagged items, adds one payment for the whole taxed
 * total, saves the cart through the stock repository and then clears those items' outstanding
 * entries. Any exception in a handler is shown in an alert and leaves the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for GenerateBillDialog.xaml
    /// </summary>
    public partial class GenerateBillDialog
    {
        private readonly Repository.Medical _rep;
        private readonly Stocks _stockRep;
        private readonly int _id;
        private Data.ConsultationView _consultationView;
        private Consultation _consultation;
        private List<ConsultationItemView> _items;
        /// <summary>
        /// Holds the title from the XAML so that each refresh adds the consultation code to that
        /// base text once.
        /// </summary>
        private string _title;

        public GenerateBillDialog(Repository.Medical rep, Stocks stockRep, int id)
        {
            InitializeComponent();
            _rep = rep;
            _stockRep = stockRep;
            _id = id;
            Refresh();
            Buttons = new[] {new Button {Content = "Submit", IsDefault = true}, CancelButton};
            Buttons.First().Click += Submit_Click;
        }

        public bool IsDirty { get; private set; }

        private void SetView()
        {
            // The base title is captured only on the first call; otherwise every Refresh would
            // append the code again, giving a title such as "Bill C1 C1".
            if (_title == null) _title = Title;
            Title = _title + " " + _consultation.Code;
            // The total is reset rather than recomputed, so it reads 0.00 after a refresh until a
            // check box handler runs again.
            txOBalance.Text = "0.00";
            lstItems.ItemsSource = _items;
            stkItems.Visibility = lstItems.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void lmRefreshItems_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            _consultationView = _rep.GetConsultationView(_id);
            _consultation = _rep.GetConsultation(_id);
            // The list is materialised so the IsSelected flags set through the list stay on these
            // objects for UpdateTotal and Submit_Click. Each Refresh replaces the list.
            _items = _rep.GetConsultationPendingItems(_id).ToList();
            SetView();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateTotal();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void UpdateTotal()
        {
            // Sums Gross over the selected items only, formatted with two decimals and group
            // separators. For example, 150 and 49.5 selected give "199.50" under an en-US culture.
            txOBalance.Text = _items.Where(x => x.IsSelected).Sum(x => x.Gross).ToString("N2");
        }

        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Detaching and reattaching the source makes the list rebuild its rows, so the
                // check boxes show the flags just copied from the header box.
                lstItems.ItemsSource = null;
                _items.ForEach(x => { x.IsSelected = chkAll.IsChecked.Value; });
                lstItems.ItemsSource = _items;
                UpdateTotal();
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
                if(!_items.Any(x => x.IsSelected))
                {
                    throw new InvalidOperationException("Please select at-least one item to settle this bill");
                }

                // Any answer other than Yes returns before anything is built or saved.
                if (App.Alert("You are about to generate bill for the selected\noutstanding items on this consultation,\n\nAre you sure you want continue?", MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;
                var cart = Common.GetNewCart(Common.GetProfileId());
                cart.SetCustomer(new SimpleCustomer(_consultationView));
                cart.PercentageDiscount = 0;
                // The cart starts with no percentage discount and an empty coupon list, so the
                // bill is the plain sum of the selected lines.
                cart.Coupons = new List<Coupon>();
                var items = _items.Where(x => x.IsSelected).ToList();
                items.ForEach(x =>
                {
                    // Quantity fills three positions of the constructor. The store id, tax mode
                    // and tax rate come from app settings for every line, while Taxable, Watched
                    // and AllowFractions come from the item.
                    cart.AddItem(new CartItem(
                        x.ItemId, 
                        x.Description, 
                        x.Quantity, 
                        x.Price, 
                        false, 
                        x.CostPrice,
                        App.AppSettings.Store.Id,
                        x.Quantity, 
                        x.Quantity, 
                        x.AllowFractions, 
                        x.Taxable, 
                        x.Watched,
                        (ValbeVan.Common.Enums.TaxCalculationModes)App.Config.TaxCalculationMode,
                        App.Config.TaxRate,
                        x.CartItemType,
                        0,0,0,0
                        ), new List<Price>(), false , true,
                        App.Config.NegativeStockType);
                });
                // These checks run after all lines are added and before the payment or the save.
                // Any exception they raise lands in the catch below, so nothing is stored.
                Shared.SalesCostsOk(cart.Items);
                Shared.CheckStocks(cart, App.CurrentUser, App.Config.NegativeStockType);
                // A single payment covers the full TotalWithTax with zero cash, booked against the
                // patient's receivables account.
                cart.AddPayment(new PaymentModel
                {
                    Amount = cart.TotalWithTax,
                    Description = $"Charged to Consultation - {_consultation.Code}",
                    Type = ValbeVan.Common.Enums.PaymentMode.InsuranceCover,
                    Date = Shared.Now,
                    Cash = 0,
                    CustomerId = _consultation.PatientId,
                    AccountId = (int)ValbeVan.Common.Enums.Accounts.Receivables,
                });
                cart = (Cart)Common.SetPrintType(ValbeVan.Common.Enums.PrintSize.Auto, cart);
                var code = _stockRep.Save(cart, App.CurrentUser, App.CurrentPOS, App.AppSettings.ReceiptPrinter, App.AppSettings.Store.Id);
                App.Alert("The bill: " + code + " was successfully generated and saved to patient's account");
                // Outstanding entries are cleared only after Save has returned a code. A failing
                // save leaves the items pending.
                _rep.ClearConsultationOutstanding(items.Select(x => x.Id));
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
