/*
 * Static helpers shared by the WPF screens: they build carts, take payments through modal dialogs
 * and add them to a cart, create productions and formula materials, manage tag combo panels, sort
 * grid views, print or export reports, and apply loyalty discounts. Every method reads the
 * app-wide static state on App, such as Config, CurrentUser, AppSettings and Licence. That state
 * is shared and is not passed in. Payment methods either return a payment or add one to the cart
 * passed in, and nothing else is posted. The tag panels must be built by AddTagControls before
 * SetTags or GetTags reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using ValbeVan.Data;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Windows.Input;
using System.Net.Mail;
using System.Data;
using System.Data.OleDb;
using ValbeVan.Common;
using Forms = System.Windows.Forms;

namespace ValbeVan.WPF
{
    using Account = ValbeVan.Entities.Account;
    //contains commonly used methods -------------------------
    public static class Common
    {
        /// <summary>
        /// Uses App.CurrentUser as the cart's user; callers who need a different user call the
        /// overload below.
        /// </summary>
        public static Cart GetNewCart(int profileId)
        {
            return GetNewCart(profileId, App.CurrentUser);
        }

        public static Cart GetNewCart(int profileId, User user)
        {
            // All other cart settings come from app-wide state: store id, current POS, Shared.Now,
            // and tax mode, tax rate and ExpenseAtSales from App.Config. The config tax mode is
            // cast to TaxCalculationModes, so its number must match an enum member.
            return new Cart(App.AppSettings.Store.Id, profileId, user, App.CurrentPOS, Shared.Now, (TaxCalculationModes)App.Config.TaxCalculationMode, App.Config.TaxRate, App.Config.ExpenseAtSales);
        }

        public static void CheckLicense()
        {
            // Restarts when the licence status is anything but 0 or its expiry is earlier than
            // Shared.Now, alerting the user first.
            if (App.Licence.Status != 0 || App.Licence.Expiry < Shared.Now)
            {
                App.Alert("ValbeVan needs to restart to update license");
                App.Restart();
            }
        }

        public static bool TillIsOpen()
        {
            // True when till control is off, when the current user id is 7 or 3, or when till
            // control is on and the user has OpenTill. For example, with till control on, user id
            // 5 and OpenTill false, the result is false.
            return (!App.Config.AllowTillControl || App.CurrentUser.UserId == 7 || App.CurrentUser.UserId == 3 || (App.Config.AllowTillControl && App.CurrentUser.OpenTill));
        }

        public static bool ShowPendingTransferNotification(Stocks rep)
        {
            // The prompt appears only when the store has pending transfers and the current time is
            // past App.StockNotificationDelay, so a snooze suppresses it.
            if (rep.GetPendingTransfersCount(App.AppSettings.Store.Id) > 0 && DateTime.Now > App.StockNotificationDelay)
            {
                // Only admins get a Cancel button, which acts as a snooze; other users choose just
                // Yes or No.
                var res = App.Alert("There are items waiting to be received, would you like to received them now?", (App.CurrentUser.HasRole(Roles.Admin) ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo));

                if (res == MessageBoxResult.Yes)
                {
                    var diag = new ReceiveStocksDialog();
                    diag.ShowDialog();
                    // Only the Yes path can return true, and it returns the receive dialog's
                    // outcome; No and Cancel fall through to false.
                    return diag.DialogResult.Value;
                }
                else if (res == MessageBoxResult.Cancel)
                {
                    // The snooze lasts one hour from now. At 14:20 the prompt is held back until
                    // 15:20, and the alert shows that time in HH:mm.
                    App.StockNotificationDelay = DateTime.Now.AddHours(1);
                    App.Alert(string.Format("The notification has been snoozed till {0:HH:mm}", App.StockNotificationDelay));
                }
            }
            return false;
        }

        /// <summary>
        /// A new production of a product picked from those made to a formula, at the quantity
        /// asked (the front desk's kitchen request, Productions); null when a dialog is cancelled.
        /// </summary>
        public static ValbeVan.Entities.Production NewProduction(Stocks rep, ProductionType type)
        {
            // Only products the repository offers for production are listed, and only the first
            // selected item is used.
            var diag = new AddItemsDialog(rep.GetProductForProduction());
            diag.ShowDialog();
            if (!diag.DialogResult.Value) return null;

            var product = rep.GetProduct(diag.SelectedItems.First().Id);
            // A product without a formula throws instead of returning null, so callers must handle
            // both a null result and this exception.
            if(product.ProductFormula == null)
                throw  new InvalidOperationException("Please setup raw materials for this product to continue");

            var formula = new ProductFormulaModel(product.ProductFormula);
            // check for quantity
            var qtyDiag = new Admin.Productions.ProductionQuantityDialog(product, formula.Quantity);
            qtyDiag.ShowDialog();
            if (qtyDiag.DialogResult.GetValueOrDefault())
                formula.SetQuantity(qtyDiag.Quantity);
            else return null;

            // The formula's materials are the inputs and the product at the chosen quantity the
            // single output.
            return ProductionModel.FromFormula(product, formula, type).ToProduction();
        }

        /// <summary>
        /// Adds a material to the product's formula (the product details' formula tab,
        /// ProductFormulas); false when the dialog is cancelled.
        /// </summary>
        public static bool AddFormulaMaterial(Products rep, int productId)
        {
            // The product itself is left out of the candidates, so it cannot be picked as a
            // material of its own formula.
            var dlg = new Admin.Products.ServiceProductDialog(rep.GetProductViews().Where(x => x.ProductId != productId));
            dlg.ShowDialog();
            if (!dlg.DialogResult.GetValueOrDefault()) return false;

            var fp = dlg.FormularProduct;
            // The chosen material is linked to this product's formula by setting FormulaId to the
            // product id before saving.
            fp.FormulaId = productId;
            rep.Save(fp);
            return true;
        }

        public static PaymentModel GetPayment(decimal amount, PaymentMode paymentMode, bool authorize = false, bool bypassBankControl = false, string customerName = null, int customerId = 0)
        {
            // Bank accounts default to Shared.GetBankAccounts(); every other argument passes
            // through unchanged.
            return GetPayment(amount, paymentMode, authorize, Shared.GetBankAccounts(), bypassBankControl, customerName, customerId);
        }

        public static PaymentModel GetPayment(decimal amount, PaymentMode paymentMode, bool authorize, List<Account> bankAccounts, bool bypassBankControl = false, string customerName = null, int customerId = 0)
        {
            // Cash needs no dialog. The full amount becomes both Amount and Cash and is posted to
            // the Cash account, and 1250 gets the description "Cash 1,250.00" in N2 format.
            if (paymentMode == PaymentMode.Cash)
            {
                return new PaymentModel()
                {
                    Type = PaymentMode.Cash,
                    Amount = amount,
                    Cash = amount,
                    Description = string.Format("Cash {0:N2}", amount),
                    Date = Shared.Now,
                    AccountId = (int)Accounts.Cash,
                };
            }
            else
            {
                IPaymentDialog diag;
                switch (paymentMode)
                {
                    case PaymentMode.Card:
                        // The manual card dialog is refused when the licence payment service and
                        // auto payments are both on but no terminal provider is set.
                        if (App.Licence.PaymentServiceActive && App.Config.EnableAutoPayments && App.PosTerminalSettings.Provider == POSTerminalProviders.None)
                            throw new InvalidOperationException("Automatic payments are enforced.\nPlease configure a payment provider in POS Terminal Settings.");
                        diag = new CardDialog(amount, bankAccounts);
                        break;
                    case PaymentMode.Cheque:
                        diag = new ChequeDialog(amount, bankAccounts);
                        break;
                    case PaymentMode.Transfer:
                        // Transfers get the customer name and the authorize and bypass flags, but
                        // no bank account list or deposit ids.
                        diag = new BankDialog(amount, customerName, authorize, bypassBankControl, null, false);
                        break;
                    case PaymentMode.Credit:
                        diag = new CreditDialog(amount, customerId);
                        break;
                    // Any mode not listed, for example AutoBank, falls back to the cash dialog,
                    // because Cash itself returned above.
                    default:
                        diag = new CashDialog(amount);
                        break;
                }
                // The amount is locked, so the dialog's payment is for exactly the amount passed
                // in.
                diag.DisableAmount();
                diag.ShowDialog();

                if (diag.DialogResult == true)
                    return diag.Payment;

                // Cancelling any non-cash dialog throws, so callers get a payment or an exception,
                // never null.
                throw new InvalidOperationException("You must supply payment details for payments other than cash");
            }
        }

        /// <summary>
        /// Returns the same cart it was given with at most one payment added. Each dialog is seeded
        /// with cat.Outstanding. A cancelled dialog or a zero amount leaves the payments unchanged,
        /// although a confirmed credit dialog can still set the customer, schedule and interest.
        /// </summary>
        public static ICart AddPaymentToCart(PaymentMode payMode, ICart cat, string customerName, int customerId = 0, bool singleMode = false)
        {
            // An existing payment of the same mode, if there is one; only the credit and cash
            // dialogs receive it.
            var def = cat.Payments.FirstOrDefault(x => x.Type == payMode);
            var bankAccounts = Shared.GetBankAccounts();
            switch (payMode)
            {
                case PaymentMode.Cheque:
                    var chq = new ChequeDialog(cat.Outstanding, bankAccounts);
                    // In single mode the amount box is disabled, so the amount stays as the dialog
                    // sets it from the outstanding balance.
                    chq.txtAmount.IsEnabled = !singleMode;
                    chq.ShowDialog();
                    if (chq.DialogResult == true)
                    {
                        // The payment reference is checked against
                        // App.Config.PaymentRefRestrictLimit before the payment is added.
                        Shared.CheckPaymentRef(chq.Payment, App.Config.PaymentRefRestrictLimit);
                        if (chq.Payment.Amount > 0)
                        {
                            cat.AddPayment(chq.Payment);
                        }
                    }
                    break;
                case PaymentMode.Card:
                    if (App.Licence.PaymentServiceActive && App.Config.EnableAutoPayments && App.PosTerminalSettings.Provider == POSTerminalProviders.None)
                        throw new InvalidOperationException("Automatic payments are enforced. \nPlease configure a payment provider in POS Terminal Settings.");

                    var crd = new CardDialog(cat.Outstanding, bankAccounts);
                    crd.txtAmount.IsEnabled = !singleMode;
                    crd.ShowDialog();
                    if (crd.DialogResult == true)
                    {
                        Shared.CheckPaymentRef(crd.Payment, App.Config.PaymentRefRestrictLimit);
                        if (crd.Payment.Amount > 0)
                        {
                            cat.AddPayment(crd.Payment);
                        }
                    }
                    break;
                case PaymentMode.Credit:
                    var crds = new CreditDialog(cat.Outstanding, def, customerId);
                    crds.txtAmount.IsEnabled = !singleMode;
                    crds.ShowDialog();
                    if (crds.DialogResult == true)
                    {
                        if (crds.Payment.Amount > 0)
                        {
                            cat.AddPayment(crds.Payment);
                        }
                        // The customer is set whenever the credit dialog is confirmed, even when
                        // its payment amount is zero.
                        cat.SetCustomer(new SimpleCustomer(crds.Customer));
                        if (crds.ScheduleAdded)
                        {
                            // The schedule flag and schedule are copied only when the dialog added
                            // one; otherwise the cart keeps its earlier values.
                            cat.IncludePaymentSchedule = crds.ScheduleAdded;
                            cat.PaymentSchedule = crds.PaymentSchedule;
                        }

                        // Interest is charged only when the config enables credit interest and the
                        // chosen rate is above zero.
                        if (App.Config.ChargeCreditInterest && crds.CreditInterest.Rate > 0)
                        {
                            cat.ChargeInterest = true;
                            cat.CreditInterest = crds.CreditInterest;
                        }
                    }
                    break;
                case PaymentMode.Transfer:
                    // The deposit ids of payments already in the cart go to the dialog, and its
                    // authorize flag comes from EnableNoneCashAuth. The amount is locked whatever
                    // singleMode is.
                    var trf = new BankDialog(cat.Outstanding, customerName, App.Config.EnableNoneCashAuth, false, cat.Payments.Select(x => x.DepositId).ToArray(), false);
                    trf.DisableAmount();
                    trf.ShowDialog();
                    if (trf.DialogResult == true)
                    {
                        HandleBankPayment(cat, trf.Payment);
                    }
                    break;
                case PaymentMode.AutoBank:
                    // With auto payments on, AutoBank uses the bank dialog with its last flag true
                    // and no customer name. Otherwise a web pay dialog with the bank accounts is
                    // used, whose amount box follows singleMode.
                    if (App.Config.EnableAutoPayments)
                    {
                        var atr = new BankDialog(cat.Outstanding, null, false, false, cat.Payments.Select(x => x.DepositId).ToArray(), true);
                        atr.ShowDialog();
                        if (atr.DialogResult == true)
                        {
                            HandleBankPayment(cat, atr.Payment);
                        }
                    }
                    else
                    {
                        var web = new WebPayDialog(cat.Outstanding, bankAccounts);
                        web.txtAmount.IsEnabled = !singleMode;
                        web.ShowDialog();
                        if (web.DialogResult == true && web.Payment.Amount > 0)
                        {
                            cat.AddPayment(web.Payment);
                        }
                    }
                    break;
                default:
                    // Cash and any other mode use the cash dialog, seeded with the existing cash
                    // payment; singleMode does not lock its amount.
                    var csh = new CashDialog(cat.Outstanding, def);
                    csh.ShowDialog();
                    if (csh.DialogResult == true && csh.Payment.Amount > 0)
                    {
                        cat.AddPayment(csh.Payment);
                    }
                    break;
            }

            return cat;
        }

        /// <summary>
        /// The common ending for transfer and auto-bank payments: check the reference, then add the
        /// payment only if its amount is above zero.
        /// </summary>
        private static void HandleBankPayment(ICart cat, PaymentModel payment)
        {
            Shared.CheckPaymentRef(payment, App.Config.PaymentRefRestrictLimit);
            if (payment.Amount > 0)
            {
                cat.AddPayment(payment);
            }
        }

        /// <summary>
        /// Returns the first non-negative value among the app's price profile, the store settings
        /// default and the config default, else 0. For -1, 3 and 2 it returns 3.
        /// </summary>
        public static int GetProfileId()
        {
            if (App.PriceProfileId >= 0) { return App.PriceProfileId; }

            if (App.AppSettings.DefaultPriceProfileId >= 0) { return App.AppSettings.DefaultPriceProfileId; }

            if (App.Config.DefaultProfile >= 0) { return App.Config.DefaultProfile; }

            return 0;
        }

        public static void Merge(List<ProductView> products, Products rep)
        {
            // The user picks which of the given products survives the merge; the list shows id,
            // description and UniversalId.
            var diag = new SelectDialog(products.Select(x => new ListItem() { Id = x.ProductId, Description = x.Description, Key = x.UniversalId }).ToList(), "", null, false)
            {
                Title = "MERGE PRODUCTS"
            };
            diag.ShowDialog();
            if (diag.DialogResult == true)
            {
                // The confirmation names the chosen product and lists every product being merged,
                // one per line.
                if (App.Alert("Are you sure you want to merge these items into\n" + diag.Item.Description + " because this action cannot be reversed\n\n- " + string.Join("\n- ", products.Select(x => x.Description).ToArray()), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The repository receives the full list, the chosen product, the current user
                    // and the outlet id.
                    rep.Merge(products, products.First(x => x.ProductId == diag.Item.Id), App.CurrentUser, App.Config.OutletId);
                }

            }
        }

        public static ICart SetPrintType(PrintSize printSize, ICart cart)
        {
            // The print size is always stored. Only Excel asks for a file name, and cancelling
            // keeps the cart's existing FileName.
            cart.PrintSize = printSize;

            if (printSize == PrintSize.Excel)
            {
                var diag = new Forms.SaveFileDialog() { Filter = Shared.GetSaveFileDialogFilter(PrintMode.Pdf) };
                if (diag.ShowDialog() == Forms.DialogResult.OK)
                    cart.FileName = diag.FileName;
            }

            return cart;
        }

        /// <summary>
        /// Sorts on a grid header click. Clicking the same column again (case-insensitive) flips
        /// the direction, and a new column starts ascending: with path "Price" and descending
        /// false, clicking Price sets descending true. The caller must keep path and descending
        /// between clicks.
        /// </summary>
        public static List<T> OrderGridView<T>(List<T> models, GridViewColumnHeader col, ref string path, ref bool descending)
        {
            try
            {
                // Works only for columns whose DisplayMemberBinding is a Binding with a plain
                // property name as its path; nested paths and other bindings end in the catch.
                string columnPath = ((Binding)col.Column.DisplayMemberBinding).Path.Path;

                if (path.Equals(columnPath, StringComparison.CurrentCultureIgnoreCase))
                    descending = !descending;
                else
                    descending = false;

                path = columnPath;

                // The value is read by reflection on each item's runtime type, so a property
                // missing from an item raises an exception inside ToList.
                return descending ? models.OrderByDescending(o => o.GetType().GetProperty(columnPath).GetValue(o)).ToList()
                    : models.OrderBy(o => o.GetType().GetProperty(columnPath).GetValue(o)).ToList();
            }
            catch (Exception e)
            {
                // On any failure the error is logged and the list comes back unsorted. path and
                // descending may already have been updated by then.
                Shared.Log(e);
            }

            return models;
        }

        public static bool AddTagControls(List<CustomTag> tags, ref WrapPanel wrpTags)
        {
            foreach (var tag in tags)
            {
                // Each tag gets a panel holding a label and then a combo box. The combo's Uid
                // holds the tag id, and SetTags and GetTags depend on the combo being the panel's
                // second child.
                var wrp = new WrapPanel() { Width = 275, Margin = new Thickness(0, 0, 0, 5), Name = string.Format("pnTag_{0}", tag.Id) };
                wrp.Children.Add(new Label() { Width = 100, Padding = new Thickness(5), Content = tag.Description });
                wrp.Children.Add(new ComboBox()
                {
                    Name = string.Format("cmbTag_{0}", tag.Id),
                    Uid = tag.Id.ToString(),
                    Width = 170,
                    ItemsSource = tag.CustomTagItems.OrderBy(x => x.Description).ToList()
                });
                wrpTags.Children.Add(wrp);
            }

            // Returns whether any tag was added, so the caller can tell whether the panel has
            // content.
            return tags.Count > 0;
        }

        public static void SetTags(WrapPanel wrpTags, List<TransactorTag> tags)
        {
            SetTags(wrpTags, tags.Select(x => new ObjectTag(x)).ToList());
        }

        public static void SetTags(WrapPanel wrpTags, List<ProductTag> tags)
        {
            SetTags(wrpTags, tags.Select(x => new ObjectTag(x)).ToList());
        }

        public static void SetTags(WrapPanel wrpTags, List<ObjectTag> tags)
        {
            // Every child of wrpTags is expected to be a panel built by AddTagControls; any other
            // child fails the cast.
            foreach (WrapPanel wrp in wrpTags.Children)
            {
                var cmb = ((ComboBox)wrp.Children[1]);
                int tagId = Convert.ToInt32(cmb.Uid);
                if (tags.Any(x => x.TagId == tagId))
                {
                    // Selects the combo item matching the first tag entry for this tag id, so
                    // later duplicates for the same tag are ignored; an item id missing from the
                    // combo list throws.
                    cmb.SelectedItem = ((List<CustomTagItem>)cmb.ItemsSource).First(x => x.Id == tags.First(o => o.TagId == tagId).TagItemId);
                }
            }
        }

        public static List<ObjectTag> GetTags(WrapPanel wrpTags, int id)
        {
            var tags = new List<ObjectTag>();
            foreach (WrapPanel wrp in wrpTags.Children)
            {
                var cmb = ((ComboBox)wrp.Children[1]);
                // Combos with no selection are skipped, so the result has one entry per chosen
                // tag, each carrying the given id.
                if (cmb.SelectedIndex >= 0)
                {
                    tags.Add(new ObjectTag()
                    {
                        Id = id,
                        TagItemId = ((CustomTagItem)cmb.SelectedItem).Id
                    });
                }
            }
            return tags;
        }

        public static void ExportToExcel<T>(List<T> models, string filter, string title = null)
        {
            // Nothing is written if the save dialog is cancelled.
            var diag = new Forms.SaveFileDialog() { Filter = Shared.GetSaveFileDialogFilter(PrintMode.Excel) };
            if (diag.ShowDialog() == Forms.DialogResult.OK)
            {
                new ExcelDocument(diag.FileName).Export(models, filter, title);
            }
        }

        /// <summary>
        /// The print mode a menu item carries in its Uid, as the print menus set it.
        /// </summary>
        public static PrintMode Mode(string uid) => (PrintMode)Convert.ToInt16(uid);

        /// <summary>
        /// The item's Uid must be a numeric string that fits a short.
        /// </summary>
        public static PrintMode Pmode(MenuItem item) => Mode(item.Uid);

        public static void Print(string rdlcFileName, ReportData data, PrintMode printMode, PrintOrientations orientation = PrintOrientations.Portrait, PrintSize printSize = PrintSize.System)
        {
            // A single row is wrapped in a list so it goes through the list overload.
            Print(rdlcFileName, new List<ReportData>() { data }, printMode, orientation, printSize);
        }

        public static void Print(string rdlcFileName, IEnumerable<ReportData> data, PrintMode printMode, PrintOrientations orientation = PrintOrientations.Portrait, PrintSize printSize = PrintSize.System)
        {
            var list = data.ToList();

            // Excel export bypasses the report file. It uses the first row's filter (empty when
            // there are no rows) and a title from GetReportTitle.
            if (printMode == PrintMode.Excel)
            {
                var firstRow = list.FirstOrDefault();
                ExportToExcel(list, firstRow?.Filter ?? "", GetReportTitle(rdlcFileName, list));
                return;
            }

            // Receipt size appends "80" to the report name, so "Invoice" loads "Invoice80", and it
            // prints to the configured receipt printer at its page width.
            using (var rep = new ReportDocument(rdlcFileName + (printSize == PrintSize.Receipt ? "80" : ""), list))
            {
                if (printSize == PrintSize.Receipt)
                {
                    rep.PrinterName = App.AppSettings.ReceiptPrinter.Name;
                    rep.PageWidth = App.AppSettings.ReceiptPrinter.PageWidth;
                }

                // Print mode sends the report to the printer with the chosen size and orientation.
                // Every other mode exports to a file the user picks, and nothing happens if they
                // cancel.
                if (printMode == PrintMode.Print)
                {
                    rep.Size = printSize;
                    rep.Orientation = orientation;
                    rep.Print();
                }
                else
                {
                    rep.Action = printMode;
                    var diag = new Forms.SaveFileDialog() { Filter = Shared.GetSaveFileDialogFilter(rep.Action) };
                    if (diag.ShowDialog() == Forms.DialogResult.OK)
                    {
                        rep.Export(diag.FileName);
                    }
                }
            }
        }



        /// <summary>
        /// Uses the first non-blank title in the data if there is one. Otherwise known report names
        /// map to fixed titles, and any other name is split into words.
        /// </summary>
        private static string GetReportTitle(string rdlcFileName, List<ReportData> data)
        {
            var title = data.Select(x => x.Title).FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            if (!string.IsNullOrWhiteSpace(title))
                return title;

            switch (rdlcFileName)
            {
                case "ProfitLoss": return "Profit and Loss Statement";
                case "BalanceSheet": return "Balance Sheet";
                case "CashFlow": return "Cash Flow Statement";
                case "TrialBalance": return "Trial Balance";
                case "GeneralLedger": return "General Ledger";
                case "CashLedger": return "Cash Ledger";
                case "TransactorLedger": return "Transactor Ledger";
                case "RPSummary": return "Receivable and Payable Summary";
                case "PreSales": return "Pre-Sales";
                case "PresaleDetails": return "Pre-Sales Details";
                case "PresaleSummary": return "Pre-Sales Summary";
                case "TodaysItems": return "Today's Items";
                case "StoreAges": return "Stock Age";
                default: return FormatReportTitle(rdlcFileName);
            }
        }

        /// <summary>
        /// Adds a space before each uppercase letter after the first, so "StockMovement" becomes
        /// "Stock Movement" and "ABC" becomes "A B C". A blank name gives "Report".
        /// </summary>
        private static string FormatReportTitle(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return "Report";

            var chars = new List<char>() { value[0] };
            foreach (var ch in value.Skip(1))
            {
                if (char.IsUpper(ch))
                    chars.Add(' ');
                chars.Add(ch);
            }
            return new string(chars.ToArray());
        }

        public static string GetDocPath(string fileName)
        {
            // The path is relative to the current working directory and points into its Docs
            // folder.
            return Path.Combine(Environment.CurrentDirectory, "Docs\\" + fileName);
        }

        /// <summary>
        /// Sums the sales into one line; for two sales with gross 100 and 50 and no discount it
        /// starts "Gross: 150.00  Discount: 0.00  Net: 150.00" and ends "Records: 2". Cost and
        /// profit appear only when showProfit is set.
        /// </summary>
        public static string GetTotalsText(List<Sale> value, bool showProfit)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross)));
            sb.Append(string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount)));
            sb.Append(string.Format("Net: {0:N2}  ", value.Sum(x => x.Net)));

            if (showProfit)
            {
                sb.Append(string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost)));
                sb.Append(string.Format("Profit: {0:N2}  ", value.Sum(x => x.Profit)));
            }

            sb.Append(string.Format("Records: {0:N0}", value.Count));

            return sb.ToString();
        }

        public static Cart ApplyAutoDiscount(Cart cat)
        {
            // Works only when auto discount is on and a loyalty program is set, and then only with
            // the first promo returned.
            if (App.Config.ApplyAutoDiscount && App.Config.LoyaltyProgram > 0)
            {
                var promos = Shared.GetDiscountPromos(App.Config.LoyaltyProgram);

                if (promos.Any())
                {
                    var promo = promos[0];
                    if (promo.DiscountMode == DiscountMode.Cart)
                    {
                        // Cart mode sums the net of items priced at or above MinPrice. With
                        // MinPrice 10 and Threshold 100, items with price 20 and net 60 and price
                        // 5 and net 50 give a subtotal of 60, so no discount is set.
                        var subtotal = cat.Items.Where(x => x.Price >= promo.MinPrice).Sum(x => x.Net);
                        if (subtotal >= promo.Threshold)
                            cat.PercentageDiscount = promo.GetPercentageDiscount(subtotal, 1);
                    }
                    else if (promo.DiscountMode == DiscountMode.Item)
                    {
                        foreach (var item in cat.Items.Where(x => x.Price >= promo.MinPrice && x.Net >= promo.Threshold))
                        {
                            item.PercentDiscount = promo.GetPercentageDiscount(item.Net, 1);
                        }
                    }
                    else if (promo.DiscountMode == DiscountMode.Quantity)
                    {
                        // Quantity mode compares each item's price, not its net, with the
                        // threshold, and passes the item's quantity to the promo.
                        foreach (var item in cat.Items.Where(x => x.Price >= promo.MinPrice && x.Price >= promo.Threshold))
                        {
                            item.PercentDiscount = promo.GetPercentageDiscount(item.Net, item.Quantity);
                        }
                    }

                    // Coupons are cleared whenever a promo exists, even if no discount was
                    // applied.
                    cat.Coupons = new List<Coupon>();
                }
            }
            return cat;
        }
    }
}
