/*
 * Modal dialog that turns the current cart into a saved sales invoice for a credit customer, then
 * optionally prints it or saves it as a PDF. The constructor either locks the customer box to the
 * cart's known customer or fills it with a credit-customer search, then shows the cart's gross,
 * tax and net figures. Submit applies the configured customer and credit rules; in strict mode
 * these can loop through a deposit dialog via FundAccount until the limit is met. It then builds
 * the invoice from the cart, saves it through the stock repository, prints it, and exposes the
 * resulting InvoiceNo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using DialogResult = System.Windows.Forms.DialogResult;
using Label = System.Windows.Controls.Label;
using MessageBoxResult = System.Windows.MessageBoxResult;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using ValbeVan.WPF.Customs;
using ValbeVan.WPF.Accounting.Accounts;

namespace ValbeVan.WPF.Sales
{
    using ListItem = ValbeVan.Entities.ListItem;
    using Account = ValbeVan.Repository.Account;
    public partial class ProformaDialog : ModernDialog
    {
        private readonly Stocks _rep;

        private readonly Cart _cart;

        private readonly int _previousInvoiceId;

        private readonly string _previousInvoiceNo;

        public ProformaDialog(Stocks rep, Cart cart, int previousInvoiceId, string previousInvoiceNo)
        {
            InitializeComponent();
            _rep = rep;
            _cart = cart;
            _previousInvoiceId = previousInvoiceId;
            _previousInvoiceNo = previousInvoiceNo;
            // Reloads the signed-in user by username so the user data used when saving, such as
            // UserId, is current.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            // A cart customer with a positive Id is fixed; otherwise the name stays editable free
            // text over a list of search results.
            if (cart.Customer?.Id > 0)
            {
                SetOneCustomer(new CustomerModel(cart.Customer));
            }
            else
            {
                Search(cmbCustomers.Text);
                cmbCustomers.Text = cart.Customer?.Name;
            }
            UpdateFigures();
            cmbPrint.SelectedIndex = App.Config.DefaultReceipt;
            cmbPrint.SelectedIndex = App.DefaultPrintSize;
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Makes the given customer the only, selected and read-only choice and hides the search
        /// button, so Submit always uses that customer.
        /// </summary>
        private void SetOneCustomer(CustomerModel customer)
        {
            cmbCustomers.ItemsSource = (new[] { customer }).ToList();
            cmbCustomers.SelectedIndex = 0;
            cmbCustomers.IsEditable = false;
            cmbCustomers.IsReadOnly = true;
            btnSearchCustomers.Visibility = Visibility.Collapsed;
            UpdateFigures();
        }

        private void UpdateFigures()
        {
            txtGross.Text = _cart.Gross.ToString("N2");
            txtTax.Text = _cart.TotalTax.ToString("N2");
            txtNet.Text = _cart.TotalWithTax.ToString("N2");
        }

        public PrintSize PrintSize => (PrintSize)cmbPrint.SelectedIndex;

        /// <summary>
        /// Free text with no list selection becomes a customer with Id 0 whose Description is the
        /// typed text; strict mode rejects that Id.
        /// </summary>
        private CustomerModel Customer => cmbCustomers.SelectedItem != null ? (CustomerModel)cmbCustomers.SelectedItem : new CustomerModel { Id = 0, Description = cmbCustomers.Text };

        public string InvoiceNo { get; private set; }

        private void Search(string txt)
        {
            cmbCustomers.ItemsSource = Shared.SearchCreditCustomers(txt);
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Search(cmbCustomers.Text);
                cmbCustomers.SelectedIndex = 0;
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
                // Checks run on a selected list item, and on free text in strict mode; otherwise free
                // text goes straight to saving with Customer Id 0.
                if (cmbCustomers.SelectedItem != null || App.Config.EnableStrictProforma)
                {
                    var customer = Customer;
                    // Strict mode demands a listed customer, so free text or an empty box fails
                    // here.
                    if (App.Config.EnableStrictProforma && customer.Id <= 0)
                    {
                        throw new InvalidOperationException("Please select a customer from the list");
                    }
                    if (customer.Id > 0 && App.Config.CheckCreditOnProforma)
                    {
                        bool exceeded;
                        // The loop re-checks the limit after each funding, because one deposit may
                        // not bring the account within range.
                        while (true)
                        {
                            exceeded = Shared.CreditOrDaysLimitExceeded(customer.Id, _cart.TotalWithTax);
                            if (!App.Config.EnableStrictProforma)
                            {
                                //lenient and exceeded => we ask, No stops here, Yes goes on
                                if (exceeded && App.Alert("Credit / validity limit will be exceed with this transaction for the selected customer\nWould you like to proceed?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                                {
                                    return;
                                }
                                break; //lenient => let go
                            }
                            //strict and not exceeded => let go
                            if (!exceeded) break;
                            //strict and exceeded, we keep asking to fund the account until it is within the limit
                            //because the transaction is not acceptable otherwise
                            if (App.Alert("Credit / validity limit will be exceed with this transaction for the selected customer\nWould you like to fund the account now?", MessageBoxButton.YesNo) != MessageBoxResult.Yes || !FundAccount(customer))
                            {
                                return;
                            }
                        }
                    }
                }
                // Id and InvoiceNo come from the constructor arguments, letting the caller tie
                // this save to a previous invoice; CustomerName is overwritten below.
                var invoice = new InvoiceModel
                {
                    Id = _previousInvoiceId,
                    InvoiceNo = _previousInvoiceNo,
                    CustomerName = string.Empty,
                    Type = InvoiceTypes.Sales,
                    ProfileId = App.PriceProfileId,
                    ProcessorId = App.CurrentUser.UserId,
                    Status = SalesStatus.Delivered
                };
                invoice.Items.AddRange(_cart.Items.Select(x => new InvoiceItemModel
                {
                    Id = x.ExistingId,
                    SalesItemId = x.Id,
                    Quantity = x.Quantity,
                    DealPrice = x.Price,
                    Type = x.Type,
                    WholeSaleId = App.ProformaSource == ProformaSource.CurrentPrice ? null : (int?)x.WholeSaleId,
                }));
                invoice.CustomerId = Customer.Id;
                invoice.CustomerName = Customer.Description;
                _rep.Save(invoice, App.AppSettings.Store.Id, App.CurrentUser);
                // Read from the model after Save rather than from the constructor argument, so any
                // number assigned during saving is what the caller receives.
                InvoiceNo = invoice.InvoiceNo;
                if (PrintSize != PrintSize.NoPrint)
                {
                    // Printing has its own catch because the invoice is already saved: a print
                    // failure shows the full exception yet still closes the dialog with success.
                    try
                    {
                        var filename = string.Empty;
                        // A cancelled save dialog leaves filename empty, and printing still
                        // proceeds.
                        if (PrintSize == PrintSize.SaveAsPDF)
                        {
                            var dialog = new SaveFileDialog { Filter = Shared.GetSaveFileDialogFilter(PrintMode.Printer) };
                            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                filename = dialog.FileName;
                            }
                        }
                        // PDF output goes through the Printer mode with the chosen file; every
                        // other size prints directly.
                        var printMode = PrintSize == PrintSize.SaveAsPDF ? PrintMode.Printer : PrintMode.Direct;
                        Shared.PrintProforma(_rep.GetInvoice(invoice.InvoiceNo), App.AppSettings.Store.Id, printMode, PrintSize, filename, App.AppSettings.ReceiptPrinter);
                    }
                    catch (Exception exception)
                    {
                        App.Alert(exception.ToString());
                    }
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Opens a deposit dialog preset to this customer, with remarks naming them and the
        /// customer picker locked, and returns whether the deposit was confirmed. Any error is
        /// alerted and counts as not funded.
        /// </summary>
        private bool FundAccount(CustomerModel customer)
        {
            try
            {
                var depositDialog = new DepositDialog(new Account(), false, customer) { txtRemarks = { Text = "Payment from " + customer.Description } };
                depositDialog.btnSearch.Visibility = Visibility.Collapsed;
                depositDialog.cmbTransactors.IsEditable = false;
                depositDialog.cmbTransactors.IsReadOnly = true;
                depositDialog.cmbTransactors.Width = 370;
                depositDialog.ShowDialog();
                return depositDialog.DialogResult.Value;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            return false;
        }
    }
}
