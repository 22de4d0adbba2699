/*
 * Collects the header details for recording a supply of stock: supplier, receiver, payment mode,
 * date, invoice number, discount and amount paid. It also shows totals taken from the passed
 * Supply. The constructor fills the combo boxes and summary fields. The PercentDiscount setter
 * derives the discount and payable amount from the gross in txtTotal, so that text must be set
 * first. Submit_Click validates the inputs, builds a Payment when something was paid, and sets
 * DialogResult so the caller can then read the public properties.
 */
namespace ValbeVan.WPF.Admin.Stocks
{
    using FirstFloor.ModernUI.Windows.Controls;
    using ValbeVan.Common.Enums;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for PurchaseStocksDialog.xaml
    /// </summary>
    public partial class AddStocksDialog : ModernDialog
    {
        #region Fields

        private readonly Repository.Stocks _rep;
        private decimal _percentDiscount;

        #endregion Fields

        public AddStocksDialog(Repository.Stocks rep, Supply supply)
        {
            _rep = rep;
            this.InitializeComponent();

            // Looks the current user up again by username, so the role check further down uses the
            // refreshed App.CurrentUser.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);
            // Kept as a List so FindIndex can locate the order's supplier; if no supplier matches,
            // FindIndex gives -1, nothing is selected, and Submit_Click rejects the form.
            var suppliers = _rep.GetSuppliers().ToList();
            this.cmbSuppliers.ItemsSource = suppliers;
            //if singular store is assigned, its auto selected...
            if (this.cmbSuppliers.Items.Count == 1)
                this.cmbSuppliers.SelectedIndex = 0;
            else if (supply.OrderSupplierId > 0)
                this.cmbSuppliers.SelectedIndex = suppliers.FindIndex(x => x.SupplierId == supply.OrderSupplierId);
            

            //cashier..
            var staffs = Report.GetStaffs(true);
            // The first staff entry is relabelled "None" and is the default selection below.
            staffs[0].Description = "None";
            this.cmbReceiver.ItemsSource = staffs;
            this.cmbReceiver.SelectedIndex = 0;

            //payment modes
            this.cmbPayModes.ItemsSource = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.BanK_Transfer, PaymentMode.Uncategorized);
            // The first payment mode is the default; Submit_Click casts the selected item's Id to
            // PaymentMode.
            this.cmbPayModes.SelectedIndex = 0;

            //can adjust suppliers?
            if (App.CurrentUser.HasRole(Roles.Administrator) || App.CurrentUser.HasRole(Roles.IT_Admin))
                this.btnAddSupplier.Visibility = Visibility.Visible;

            //set date
            this.txtSupplyDate.SelectedDate = Shared.Now;

            //inits
            this.txtTotal.Text = supply.Gross.ToString("N2");
            // Must come after txtTotal is set, because the setter reads Total from that text; for
            // example, a gross of 1,000.00 at 5% gives a discount of 50.00 and an amount of
            // 950.00.
            this.PercentDiscount = supply.PercentDiscount;
            this.txtAmountPaid.Text = "0";
            txItemsCount.Text = supply.Items.Count().ToString();
            txProjectedValue.Text = supply.GetProjectedValue().ToString("N2");
            txTotalProfit.Text = string.Format("{0:N2} ({1:N2}%)", supply.GetEstimatedProfit(), supply.GetPercentageProfit());

            // Swaps in a default Submit button next to Cancel; Submit closes the dialog only after
            // validation passes.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void btnAddSupplier_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new Transactors.SupplierDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    // Clearing ItemsSource first makes the combo rebind to the freshly loaded
                    // list.
                    this.cmbSuppliers.ItemsSource = null;
                    this.cmbSuppliers.ItemsSource = _rep.GetSuppliers().ToList();
                    // Selects the new supplier by the name typed in the supplier dialog; First
                    // throws when no name matches, and the catch shows that message.
                    this.cmbSuppliers.SelectedItem = ((List<Supplier>)this.cmbSuppliers.ItemsSource).First(x => x.Name == diag.txtName.Text);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public Supplier Supplier
        {
            get { return (Supplier)this.cmbSuppliers.SelectedItem; }
        }

        public decimal Total
        {
            // Parses the N2-formatted text in the box, so non-numeric text throws here.
            get { return Convert.ToDecimal(this.txtTotal.Text); }
        }

        public decimal Discount
        {
            get { return Convert.ToDecimal(this.txtDiscount.Text); }
        }

        public decimal AmountPaid
        {
            get { return Convert.ToDecimal(this.txtAmountPaid.Text); }
        }

        public DateTime Date
        {
            get
            {
                var now = Shared.Now;
                var date = this.txtSupplyDate.SelectedDate.GetValueOrDefault(now);
                // When the picked day is today, the current time is returned instead of midnight;
                // another day is returned as picked, and no selection yields now.
                return date.Date == now.Date ? now : date;
            }
        }

        public int ReceiverId
        {
            get
            {
                return ((ListItem)this.cmbReceiver.SelectedItem).Id;
            }
        }

        public string InvoiceNo
        {
            get { return this.txtInvoiceNo.Text; }
        }
        public decimal PercentDiscount
        {
            get { return _percentDiscount; }
            set
            {
                _percentDiscount = value;
                // For example, a value of 10 with a Total of 250 writes 25.00 as the discount and
                // 225.00 as the amount; Discount reads back the text just written, so these two
                // lines must stay in this order.
                this.txtDiscount.Text = ((value / 100) * this.Total).ToString("N2");
                this.txtAmount.Text = (this.Total - this.Discount).ToString("N2");
            }
        }

        #region Handlers

        private void btnDiscount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new Sales.DiscountDialog(this.Total, allowChange: false);
                // Preloads the slider with the current percentage; on OK, the chosen percentage
                // goes through the setter, which recomputes the discount and amount.
                diag.slider.Value = (double)(this.PercentDiscount);
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    this.PercentDiscount = diag.Discount;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnPaidAll_Click(object sender, RoutedEventArgs e)
        {
            // Pays in full by copying the payable amount text.
            this.txtAmountPaid.Text = this.txtAmount.Text;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                if (this.cmbSuppliers.SelectedIndex < 0)
                    errors.Add("Please select a store from the list");
                // Amount paid is optional; it is checked only when not blank, and it may not
                // exceed the payable amount in txtAmount.
                if (!string.IsNullOrWhiteSpace(this.txtAmountPaid.Text))
                {
                    if (!App.IsNumeric(this.txtAmountPaid.Text))
                        errors.Add("please a valid amount paid");
                    else if (Convert.ToDecimal(this.txtAmountPaid.Text) > Convert.ToDecimal(this.txtAmount.Text))
                        errors.Add("You cannot pay more than its required for this invoice, \nplease check the amount paid / invoice amount.");
                }
                // The confirmation checkbox is required on every submit.
                if (!chkIsOk.IsChecked.GetValueOrDefault())
                    errors.Add("Kindly confirm that the invoice total is \nequal to the amount payable using the checkbox");
                //check for errors
                if (errors.Count > 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // A blank or zero amount creates no Payment.
                if (!string.IsNullOrWhiteSpace(this.txtAmountPaid.Text) && this.AmountPaid > 0)
                {
                    this.Payment = Common.GetPayment(this.AmountPaid, (PaymentMode)((ListItem)cmbPayModes.SelectedItem).Id);
                }
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Stays null unless a positive amount was paid at submit.
        /// </summary>
        public Payment Payment { get; private set; }

        #endregion Handlers
    }
}
