/*
 * Collects the details of a fixed asset, either a new purchase or one already in use, validates
 * them and hands an AssetModel to the account repository to save or update. The first constructor
 * fills every selection list from the repository and Shared. The editing constructor chains to it
 * before selecting the stored values, so its lookups run against lists that are already loaded.
 * The amount-paid box decides whether the payment type and date panels show, and Submit_Click
 * reads those panels only when something was paid. The field _id, zero unless the editing
 * constructor set it, chooses between Update and Save.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Accounting.Assets
{
    public partial class AssetDialog : ModernDialog
    {
        /// <summary>
        /// Repository passed in by the opener; the lists, the purchase-journal lookup and the final
        /// save or update all go through it.
        /// </summary>
        readonly Repository.Account _rep;
        /// <summary>
        /// Fixed at construction; when true, the payment panel is collapsed and the saved model is
        /// flagged as Existing.
        /// </summary>
        readonly bool _isExisting;
        /// <summary>
        /// Zero for a new asset and set only by the editing constructor; a value above zero makes
        /// Submit_Click call Update and makes Dialog_Loaded focus the description.
        /// </summary>
        readonly int _id;

        /// <summary>
        /// For creating new assets
        /// </summary>
        /// <param name="rep"></param>
        /// <param name="isExisting">True if the asset is being justified and is already in use</param>
        public AssetDialog(Repository.Account rep, bool isExisting)
        {
            InitializeComponent();
            _rep = rep;

            // Fills the supplier list before the other lists; with empty text, SearchSupplier puts
            // the OPEN MARKET entry at the top and selects it.
            SearchSupplier(cmbSupplier.Text);
            cmbCategory.ItemsSource = _rep.GetAssetCategories();
            // A single category is preselected; with more than one, none is selected and
            // Submit_Click insists on a choice.
            if (cmbCategory.Items.Count == 1)
                cmbCategory.SelectedIndex = 0;

            cmbType.ItemsSource = _rep.GetDepreciationTypes();
            cmbType.SelectedIndex = 0;

            cmbAssetAccount.ItemsSource = _rep.GetFixedAssetAccounts();
            // Both account lists follow the same single-item preselection as the categories.
            if (cmbAssetAccount.Items.Count == 1)
                cmbAssetAccount.SelectedIndex = 0;
            cmbDepreciationAccount.ItemsSource = _rep.GetDepreciationAccounts();
            if (cmbDepreciationAccount.Items.Count == 1)
                cmbDepreciationAccount.SelectedIndex = 0;

            // Only cash, credit and the Dr mode are offered, and the Dr entry is relabelled; First
            // throws if the returned list lacks a Dr entry.
            var modes = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.Credit, PaymentMode.Dr);
            modes.First(x => x.Id == (int)PaymentMode.Dr).Description = "Pay from an Account";

            cmbPaymentModes.ItemsSource = modes;
            cmbPaymentModes.SelectedIndex = 0;

            // The useful-life count starts at zero, with the first period option selected.
            txtPeriod.Text = "0";
            var options = Shared.GetPeriodOptions().ToList();
            cmbPeriod.ItemsSource = options;
            cmbPeriod.SelectedIndex = 0;

            _isExisting = isExisting;
            // An asset already in use has no purchase payment, so the payment panel is hidden and
            // the value label reads Current Value.
            if (_isExisting)
            {
                Title = "Add Existing Asset";
                lblPurchaseValue.Content = "Current Value";
                wrpPayment.Visibility = Visibility.Collapsed;
            }

            //set the button titles and behavior
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            // Buttons holds the Submit button first and CancelButton second, so First() is the
            // Submit button.
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// For editing an existing asset
        /// </summary>
        /// <param name="rep"></param>
        /// <param name="asset"></param>
        public AssetDialog(Repository.Account rep, AssetView asset) : this(rep, asset.Existing)
        {
            _id = asset.Id;
            txtDescription.Text = asset.Description;
            txtTag.Text = asset.TagNo;
            txtPurchaseDate.SelectedDate = asset.PurchaseDate;
            txtStartDate.SelectedDate = asset.StartDate;
            // Amounts are shown in the current culture's N2 format, with two decimals and group
            // separators, and Submit_Click parses them back with decimal.Parse.
            txtValue.Text = asset.Amount.ToString("N2");
            txtScrapValue.Text = asset.ScrapValue.ToString("N2");

            // Each First below throws if the stored id is absent from the lists the chained
            // constructor loaded, so the asset's category, accounts, supplier and period option
            // must all be present there.
            cmbCategory.SelectedItem = (cmbCategory.ItemsSource as List<AssetCategory>).First(
                x => x.Id == asset.CategoryId);

            // The asset account is matched on CreditId, and the depreciation account on DebitId.
            cmbAssetAccount.SelectedItem = (cmbAssetAccount.ItemsSource as List<AccountView>).First(
                x => x.AccountId == asset.CreditId);

            cmbDepreciationAccount.SelectedItem = (cmbDepreciationAccount.ItemsSource as List<AccountView>).First(
                x => x.AccountId == asset.DebitId);

            // The supplier list here is whatever SearchSupplier loaded, so the asset's
            // TransactorId must be among those results.
            cmbSupplier.SelectedItem = (cmbSupplier.ItemsSource as List<SupplierModel>).First(
                x => x.Id == asset.TransactorId);

            // A missing TotalCount falls back to 12; the Period gives the Value shown in the text
            // box and the Option used to pick the period entry.
            var usefulLife = new Period(asset.TotalCount ?? 12);
            txtPeriod.Text = usefulLife.Value.ToString();

            cmbPeriod.SelectedItem = (cmbPeriod.ItemsSource as List<ListItem>).First(x => x.Id == (int)usefulLife.Option);

            // Payment details are looked up only for purchased assets, finding the journal by tag
            // number and the asset-account journal type.
            if (!_isExisting)
            {
                //try to bring in the amount paid and payment method from the purchase journal
                var journal = _rep.FindJournal(asset.TagNo, JournalTypes.AssetAccount);

                if (journal != null)
                {
                    txtAmountPaid.Text = journal.Amount.ToString("N2");
                    wrpPaymentType.Visibility = Visibility.Visible;
                    wrpPaymentDate.Visibility = Visibility.Visible;
                    // Only the first payment on the journal sets the mode and the payment date;
                    // with no payment, the panels show but keep their defaults.
                    var payment = journal.Payments.FirstOrDefault();
                    if (payment != null)
                    {
                        cmbPaymentModes.SelectedItem = (cmbPaymentModes.ItemsSource as List<ListItem>).First(x => x.Id == payment.TypeId);
                        txtPaymentDateTime.Text = journal.Date.ToString();
                    }
                }
            }
        }

        void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // True only when the editing constructor set a positive id, so the stored description
            // is selected and can be typed over at once.
            if (_id > 0)
            {
                txtDescription.Focus();
                txtDescription.SelectAll();
            }
        }

        /// <summary>
        /// Reloads cmbSupplier from Shared.SearchSuppliers sorted by description and selects the
        /// first entry; any exception is shown through App.Alert.
        /// </summary>
        void SearchSupplier(string txt = "")
        {
            try
            {
                var list = Shared.SearchSuppliers(txt).OrderBy(x => x.Description).ToList();
                // OPEN MARKET with Id 1 is added only for an empty search, so a typed search never
                // offers it.
                if (string.IsNullOrEmpty(txt))
                    list.Insert(0, new SupplierModel { Description = "OPEN MARKET", Id = 1 });

                cmbSupplier.ItemsSource = list;
                cmbSupplier.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }

        void btnSearchSupplier_Click(object sender, RoutedEventArgs e)
        {
            SearchSupplier(cmbSupplier.Text);
        }

        void btnPaidAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the asset value into the amount paid, so 2500 becomes 2,500.00, and
                // reveals the payment panels; an unparsable value is ignored and nothing changes.
                txtAmountPaid.Text = decimal.Parse(txtValue.Text).ToString("N2");
                wrpPaymentType.Visibility = Visibility.Visible;
                wrpPaymentDate.Visibility = Visibility.Visible;
            }
            catch { }
        }

        void txtAmountPaid_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The panels show only for a numeric amount above zero, and text, zero or a
                // negative amount hides them; this matches Submit_Click, which asks for payment
                // details only when paid is above zero.
                var vis = Visibility.Collapsed;
                if (App.IsNumeric(txtAmountPaid.Text))
                    vis = decimal.Parse(txtAmountPaid.Text) > 0 ? Visibility.Visible : Visibility.Collapsed;
                wrpPaymentType.Visibility = vis;
                wrpPaymentDate.Visibility = vis;
            }
            catch { }

        }

        /// <summary>
        /// Submits the current form
        /// </summary>
        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checks run in this order and the first failure throws; the catch shows its
                // message and DialogResult stays unset, so the dialog stays open for correction.
                if (string.IsNullOrEmpty(txtDescription.Text))
                    throw new InvalidOperationException("please describe this asset");
                if (cmbSupplier.SelectedIndex < 0)
                    throw new InvalidOperationException("please select a vendor");
                if (string.IsNullOrEmpty(txtTag.Text))
                    throw new InvalidOperationException("please enter a tag number for this asset");
                if (cmbCategory.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a category from the list");
                if (txtPurchaseDate.SelectedDate == null)
                    throw new InvalidOperationException("please select a valid purchase date");
                if (txtStartDate.SelectedDate == null)
                    throw new InvalidOperationException("please select a valid start date");
                // Equal dates pass; only a purchase date later than the start date is rejected.
                if (txtPurchaseDate.SelectedDate > txtStartDate.SelectedDate)
                    throw new InvalidOperationException("Start date cannot be earlier than the purchase date");
                if (!App.IsNumeric(txtValue.Text))
                    throw new InvalidOperationException("you must enter a valid asset value");
                if (cmbPeriod.SelectedIndex < 0)
                    throw new InvalidOperationException("please select a valid useful life");
                if (!App.IsNumeric(txtScrapValue.Text))
                    throw new InvalidOperationException("Please enter a valid scrap value");
                if (cmbType.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a calculation type from the list");
                if (cmbAssetAccount.SelectedIndex < 0)
                    throw new InvalidOperationException("please select an asset account");
                if (cmbDepreciationAccount.SelectedIndex < 0)
                    throw new InvalidOperationException("please select a depreciation account");
                if (!App.IsNumeric(txtAmountPaid.Text))
                    throw new InvalidOperationException("please enter a valid amount paid");

                var value = decimal.Parse(txtValue.Text);

                // Zero and negative values are refused; scrap may equal the value, so value 1000
                // with scrap 1000 passes but scrap 1200 fails.
                if (value <= 0)
                    throw new InvalidOperationException("Asset value cannot be zero");

                if (decimal.Parse(txtScrapValue.Text) > value)
                    throw new InvalidOperationException("Scrap value cannot be greater than the asset value");

                var paid = decimal.Parse(txtAmountPaid.Text);
                var mode = PaymentMode.Cash;
                Payment payment = null;
                var supplier = (SupplierModel)cmbSupplier.SelectedItem;

                // A payment needs a date no later than Shared.Now and a selected mode, and it
                // becomes a Payment built from the bank and cash accounts.
                if (paid > 0)
                {
                    if (string.IsNullOrEmpty(txtPaymentDateTime.Text))
                        throw new InvalidOperationException("please select a valid payment date");
                    else if (Convert.ToDateTime(txtPaymentDateTime.Text) > Shared.Now)
                        throw new InvalidOperationException("You cannot purchase an asset in the future the future");

                    if (cmbPaymentModes.SelectedIndex < 0)
                        throw new InvalidOperationException("please select a payment method");

                    var accounts = Shared.GetAccounts(AccountType.Bank, AccountType.Cash);
                    mode = (PaymentMode)(cmbPaymentModes.SelectedItem as ListItem).Id;
                    payment = Common.GetPayment(paid, mode, false, accounts);
                }
                else if (supplier.Id < 18)
                {
                    throw new InvalidOperationException("Can't use payable with open market");
                }

                // The remark joins description and tag, so description Laptop with tag T-01 gives
                // "Purchase of Laptop - T-01".
                var model = new AssetModel
                {
                    Description = txtDescription.Text,
                    SupplierId = supplier.Id,
                    Remarks = "Purchase of " + txtDescription.Text + " - " + txtTag.Text,
                    TagNo = txtTag.Text,
                    CategoryId = (cmbCategory.SelectedItem as AssetCategory).Id,
                    PurchaseDate = txtPurchaseDate.SelectedDate.Value,
                    StartDate = txtStartDate.SelectedDate.Value,
                    CurrentValue = value,
                    UsefulLife = new Period(
                        int.Parse(txtPeriod.Text), (PeriodOptions)(cmbPeriod.SelectedItem as ListItem).Id),
                    ScrapValue = decimal.Parse(txtScrapValue.Text),
                    AmountPaid = paid,
                    AssetAccountId = (cmbAssetAccount.SelectedItem as AccountView).AccountId,
                    DepreciationAccountId = (cmbDepreciationAccount.SelectedItem as AccountView).AccountId,
                    PaymentMode = mode,
                    PaymentDate = Convert.ToDateTime(txtPaymentDateTime.Text),
                    Existing = _isExisting,
                    Payment = payment
                };

                // Both calls pass the current user, point of sale and store along with the model.
                if (_id > 0)
                    _rep.Update(_id, model, App.CurrentUser, App.CurrentPOS.PointOfSaleId, App.AppSettings.Store.Id);
                else
                    _rep.Save(model, App.CurrentUser, App.CurrentPOS.PointOfSaleId, App.AppSettings.Store.Id);
                // Reached only when saving did not throw; setting DialogResult closes the dialog
                // and reports success to the caller.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }
    }
}
