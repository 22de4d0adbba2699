/*
 * Prints and exports the sales paperwork: receipts, proforma invoices, table bills, cash
 * evacuations, coupons, waybills, presales and barcode labels. Most methods flatten an entity into
 * a list of ReportData rows, hand them to a ReportDocument template, set size, orientation and
 * printer, and then print or export. Receipts and presales use their own document types instead.
 * Invoice-based printing reads its rows through GetGenericRepository or the DataContext property,
 * and afterwards increments the invoice's PrintCount with a SQL update. The class also exposes
 * per-file settings and cart accessors, duration formatting, and factory members that build a new
 * data context, repository or HTTP service on every call.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Desktop.Common.Services;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Printing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Desktop.Services;
using ValbeVan.Common.Desktop.Storage;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan
{
    public static partial class Shared
    {
        #region Printing
        /// <summary>
        /// Builds a Journal entirely in memory, with zero amounts, one cash and one sales ledger, a
        /// single one-unit stock line and one cash payment, so a receipt printer can be checked
        /// without touching the database. The receipt goes to the given printer at receipt size
        /// using its page width. The method always returns true because nothing here reports
        /// failure.
        /// </summary>
        public static bool PrintTestReceipt(PrintSettings printer, string username)
        {
            Journal trn = new Journal
            {
                ReceiptNo = "TEST",
                PointOfSale = new PointOfSale
                {
                    Description = "Test Point",
                    PointOfSaleId = 0
                },
                Remarks = "This is a test print",
                Transactor = new Transactor
                {
                    FirstName = "Test",
                    LastName = "Customer",
                    Customer = new Customer
                    {
                        Active = true
                    }
                },
                EnteredBy = username,
                EnteredOn = Now,
                Date = Now,
                TypeId = (int)JournalTypes.Sales
            };
            trn.Ledgers.Add(new Ledger
            {
                AccountId = (int)Accounts.Cash,
                Credit = 0,
                Debit = 0
            });
            trn.Ledgers.Add(new Ledger
            {
                AccountId = (int)Accounts.Sales,
                Credit = 0,
                Debit = 0
            });
            trn.Stocks.Add(new Stock
            {
                Product = new Product
                {
                    ProductId = 0,
                    Description = "Test Product 1",
                    Code = "0000000"
                },
                Price = 0,
                EnteredBy = trn.EnteredBy,
                EnteredOn = trn.EnteredOn,
                PercentDiscount = 0,
                StockIn = 0,
                StockOut = 1,
                TypeId = (int)StockTypes.Sales,
                StoreId = 1
            });
            trn.Payments.Add(new Payment
            {
                Cash = 0,
                Amount = 0,
                Description = "Test payment",
                Ref = "",
                Date = trn.Date,
                TypeId = (int)PaymentMode.Cash,
            });
            ReceiptDocument document = new ReceiptDocument
            {
                Journal = trn,
                Remarks = "Test Copy",
                PrinterName = printer.Name,
                Size = PrintSize.ReceiptSize,
                PageWidth = printer.PageWidth,
                StoreId = 1
            };
            document.Print("");
            return true;
        }
        /// <summary>
        /// Reprints a stored sale as a receipt marked "Duplicate Copy". Optional parts are added
        /// only when their switches allow it: the customer credit balance when
        /// DisplayCreditBalanceOnReceipt is set, the loyalty balance when loyalty is enabled, and
        /// the presale fields when SalesExtra exists. The method always returns true.
        /// </summary>
        public static bool RePrint(Journal trn, PrintSettings printSettings, PrintSize size, int storeId)
        {
            var document = new ReceiptDocument();
            var config = Config;
            var db = DataContext;

            document.Journal = trn;
            document.Remarks = "Duplicate Copy";
            document.PrinterName = printSettings.Name;
            document.Size = size;
            document.PageWidth = printSettings.PageWidth;
            document.StoreId = storeId;
            if (config.DisplayCreditBalanceOnReceipt)
                document.LedgerBalance = db.GetCustomerBalance(trn.TransactorId).Value;
            // JournalAssists is checked for null before Any, so journals loaded without assists
            // still print. When several pre-sale assists exist, only the first one's username is
            // used.
            if (trn.JournalAssists != null)
                if (trn.JournalAssists.Any(x => x.Type == StaffScoreType.PreSale))
                    document.PreSeller = trn.JournalAssists.First(x => x.Type == StaffScoreType.PreSale).Staff.User.Username;

            if (config.EnableLoyalty)
            {
                // The loyalty balance needs both the LoyaltySetup role to exist and a real
                // customer. A TransactorId of 0 or below skips the balance lookup.
                if (db.RoleExists((int)Roles.LoyaltySetup).Value && trn.TransactorId > 0)
                    document.LoyaltyBalance = db.GetLoyaltyBalance(trn.TransactorId).Value;
            }
            if (trn.SalesExtra != null)
            {
                document.CustomerName = trn.SalesExtra.CustomerName;
                document.Comments = trn.SalesExtra.Comments;
                document.PresaleCode = trn.SalesExtra.Code;
            }
            document.Print("");
            return true;
        }
        /// <summary>
        /// Shortcut for sending a proforma straight to the printer at A4 size, with no export file
        /// and default PrintSettings.
        /// </summary>
        public static void PrintProforma(Invoice invoice, int storeId, int pageItems = 20)
        {
            PrintProforma(invoice, storeId, PrintMode.Print, PrintSize.A4Size, "", new PrintSettings(), pageItems);
        }
        /// <summary>
        /// Loads the invoice header and its item units, then splits the items into groups, making
        /// one ReportDocument per group. At receipt size every item shares one InvoiceId, so a
        /// single document prints. Otherwise the items are grouped by BatchNo and each batch
        /// becomes its own document. In export mode each group is written to its own PDF instead of
        /// being printed. PrintCount is incremented once after all groups, in export mode too.
        /// </summary>
        public static void PrintProforma(Invoice invoice, int storeId, PrintMode action, PrintSize printSize, string fileName, PrintSettings printSettings, int pageItems = 20)
        {
            StoreDataContext db = DataContext;
            GenericRepository gr = GetGenericRepository();
            AppConfig config = db.AppConfigs.First();
            InvoiceView invoiceView = gr.Get<InvoiceView>(SqlFactory.GetInvoice(invoice.InvoiceId));
            List<InvoiceItemUnit> items = gr.GetList<InvoiceItemUnit>(SqlFactory.GetInvoiceItemUnits(invoice.InvoiceId));
            // Receipt size groups by InvoiceId, which yields one group; any other size yields one
            // group per distinct BatchNo.
            var groups = printSize == PrintSize.ReceiptSize
                ? items.GroupBy(x => x.InvoiceId) : items.GroupBy(x => x.BatchNo);
            List<ProductLocation> locations = new List<ProductLocation>();
            // Locations are fetched once for the whole invoice only when they will be shown.
            // Otherwise PadDescription gets an empty list.
            if (config.ShowLocationOnReceipt)
                locations = GetLocationsByInvoice(invoiceView.Id, db);
            var folder = "";
            var name = "";
            var ext = "";
            // The export file name is split here so each group can add its key. For example,
            // "out\inv.pdf" with group key 3 becomes "out\inv-3.pdf".
            if (printSize == PrintSize.A4SizeExport)
            {
                folder = Path.GetDirectoryName(fileName);
                name = Path.GetFileNameWithoutExtension(fileName);
                ext = Path.GetExtension(fileName);
            }
            foreach (var group in groups)
            {
                var source = group.OrderBy(x => x.Description).AsEnumerable();

                // Receipt size selects the "ProformaInvoice80" template. Rows use the deal price
                // and deal amount whenever DealPrice is above zero. Edited is true only while the
                // invoice has never been printed. Count is the whole invoice's item count, not the
                // group's. The tax rate is formatted to two decimals with trailing zeros removed,
                // so 7.50 shows as "7.5". The barcode encodes the group's row count, amount total,
                // the invoice id and the group key.
                using (var document = new ReportDocument("ProformaInvoice" + (printSize == PrintSize.ReceiptSize ? "80" : ""),
                  source.Select(x => new ReportData()
                  {
                      Edited = invoiceView.PrintCount == 0,
                      Customer = invoiceView.Customer,
                      Code = x.Code,
                      Product = PadDescription(x, storeId, config, locations),
                      Quantity = (double)x.Quantity,
                      Price = x.DealPrice > 0 ? x.DealPrice : x.Price,
                      Gross = x.DealPrice > 0 ? x.DealAmount : x.Amount,
                      Tax = invoiceView.Tax,
                      Amount = invoiceView.AmountWithTax,
                      Count = invoice.InvoiceItems.Count,
                      Date = invoiceView.EnteredOn,
                      Username = invoiceView.EnteredBy,
                      ReceiptNo = invoiceView.InvoiceNo,
                      Filter = invoiceView.Description,
                      StockDescription = config.EnableStockUnits ? x.Stock : x.QuantityString,
                      TaxRate = config.TaxRate.ToString("N2").TrimEnd(new[] { '0' }),
                      TaxDetails = string.Format("VAT ({0}%): {1:N2}", config.TaxRate.ToString("N2").TrimEnd(new[] { '0' }), invoiceView.Tax),
                      BarcodeImage = (ImageToByte(GenerateBarcode(GenarateStaffScoreCode(StaffScoreType.PointOfSale,
                          source.Count(), source.Sum(o => o.Amount), invoice.InvoiceId, group.Key), true))),
                  })))
                {
                    // The wholesale company name replaces the default header only when the feature
                    // is on and at least one invoice item is wholesale.
                    if (config.EnableWSCompany)
                    {
                        if (invoice.InvoiceItems.Any(x => x.IsWholeSale))
                        {
                            document.PreferredCompanyName = config.WSCompanyName;
                        }
                    }
                    document.Action = action;
                    document.Orientation = PrintOrientations.AutoFit;

                    // Export forces A4 layout and PDF mode whatever size was asked for. The
                    // continue skips printing, and the using block still disposes the document.
                    if (printSize == PrintSize.A4SizeExport)
                    {
                        document.Size = PrintSize.A4Size;
                        document.Action = PrintMode.Pdf;
                        document.Export(Path.Combine(folder, string.Format("{0}-{1}{2}", name, group.Key, ext)));
                        continue;
                    }

                    document.Size = printSize;
                    // The printer name and page width from printSettings are applied only to
                    // receipt-size output; A4 output does not set them.
                    if (printSize == PrintSize.ReceiptSize)
                    {
                        document.PrinterName = printSettings.Name;
                        document.PageWidth = printSettings.PageWidth;
                    }
                    document.Print();
                }
            }
            // Runs on a new context from DataContext, after every group has printed or exported,
            // so a multi-batch proforma counts as one print.
            DataContext.ExecuteCommand("UPDATE Invoices SET PrintCount = (PrintCount + 1) WHERE InvoiceId = {0}", invoice.InvoiceId);
        }
        /// <summary>
        /// Returns the ProductLocation rows of every product on the invoice, across all stores and
        /// locations. A product may appear once per matching invoice line; callers only use Exists
        /// and First, so repeated rows change nothing.
        /// </summary>
        static List<ProductLocation> GetLocationsByInvoice(int invoiceId, StoreDataContext db)
        {
            return db.ExecuteQuery<ProductLocation>("SELECT PL.* FROM Locations AS L INNER JOIN " +
               "ProductLocations AS PL ON L.LocationId = PL.LocationId INNER JOIN " +
               "InvoiceItems AS I ON PL.ProductId = I.ProductId " +
               "WHERE (I.InvoiceId = {0})", invoiceId).ToList();
        }
        /// <summary>
        /// Prints an open table's cart from the in-memory journal, with no database reads and no
        /// PrintCount update. The receipt number shows as "FOR " followed by the journal remarks.
        /// Stock is formatted to two decimals with ".00" dropped, so 3.00 shows "3" while 2.50
        /// stays "2.50". Export writes the single given file and returns before printing.
        /// </summary>
        public static void PrintTableBill(TableTransaction transaction, decimal total, PrintMode action, PrintSize printSize, string fileName, PrintSettings printSettings)
        {
            List<CartItem> items = transaction.Journal.AllItems;

            using (var document = new ReportDocument("ProformaInvoice" + (printSize == PrintSize.ReceiptSize ? "80" : ""),
              items.Select(x => new ReportData()
              {
                  Edited = false,
                  Customer = transaction.Journal.Transactor.FullName,
                  Code = x.Code,
                  Product = x.Description,
                  Quantity = x.Quantity,
                  Price = x.Price,
                  Gross = x.Gross,
                  Amount = total,
                  Count = items.Count,
                  Date = transaction.Journal.EnteredOn,
                  Username = transaction.Journal.EnteredBy,
                  ReceiptNo = "FOR " + transaction.Journal.Remarks,
                  Filter = transaction.Journal.Remarks,
                  StockDescription = x.Stock.ToString("N2").Replace(".00", string.Empty),
              })))
            {
                document.Action = action;
                document.Orientation = PrintOrientations.AutoFit;

                if (printSize == PrintSize.A4SizeExport)
                {
                    document.Size = PrintSize.A4Size;
                    document.Action = PrintMode.Pdf;
                    document.Export(fileName);
                    return;
                }

                document.Size = printSize;
                if (printSize == PrintSize.ReceiptSize)
                {
                    document.PrinterName = printSettings.Name;
                    document.PageWidth = printSettings.PageWidth;
                }
                document.Print();
            }
        }
        /// <summary>
        /// Builds rows for the "EvacuationDetails80" receipt according to purpose. A refund gives
        /// one row that names the refunded transactor. Expenses give one row per expense line, each
        /// carrying the full evacuation amount beside the line's quantity, cost and amount. Any
        /// other purpose gives one plain row. With an expenses journal that has no expense lines,
        /// the report gets an empty list.
        /// </summary>
        public static void PrintEvacuation(Evacuation evacuation, PrintSettings printSettings)
        {
            var config = DataContext.AppConfigs.First();

            var ItemList = new List<ReportData>();
            if (evacuation.Purpose == EvacuationPurpose.Refund)
            {
                ItemList.Add(new ReportData()
                {
                    Amount = evacuation.Amount,
                    CollectedBy = evacuation.CollectedBy,
                    CollectedFrom = evacuation.Staff.FullName,
                    Date = evacuation.Date,
                    EnteredOn = evacuation.EnteredOn,
                    EnteredBy = evacuation.EnteredBy,
                    Filter = evacuation.PurposeDescription,
                    ShowExpenses = false,
                    ShowPayment = false,
                    Transactor = evacuation.Journal.Transactor.FullName,
                    Logo = config.LogoArray
                });
            }
            else if (evacuation.Purpose == EvacuationPurpose.Expenses)
            {
                ItemList.AddRange(evacuation.Journal.Expenses.Select(x => new ReportData()
                {
                    Amount = evacuation.Amount,
                    CollectedBy = evacuation.CollectedBy,
                    CollectedFrom = evacuation.Staff.FullName,
                    Date = evacuation.Date,
                    EnteredOn = evacuation.EnteredOn,
                    EnteredBy = evacuation.EnteredBy,
                    Filter = evacuation.PurposeDescription,
                    ShowExpenses = true,
                    Logo = config.LogoArray,
                    Quantity = x.Quantity,
                    Description = x.Description,
                    Price = x.Cost,
                    Gross = x.Amount
                }));
            }
            else
            {
                ItemList.Add(new ReportData()
                {
                    Amount = evacuation.Amount,
                    CollectedBy = evacuation.CollectedBy,
                    CollectedFrom = evacuation.Staff.FullName,
                    Date = evacuation.Date,
                    EnteredOn = evacuation.EnteredOn,
                    EnteredBy = evacuation.EnteredBy,
                    Filter = evacuation.PurposeDescription,
                    ShowExpenses = false,
                    ShowPayment = false,
                    Logo = config.LogoArray
                });
            }
            // Always prints at receipt size to the configured printer. The document is disposed
            // after Print returns.
            var document = new ReportDocument("EvacuationDetails80", ItemList)
            {
                Action = PrintMode.Print,
                Orientation = PrintOrientations.AutoFit,
                Size = PrintSize.ReceiptSize,
                PrinterName = printSettings.Name,
                PageWidth = printSettings.PageWidth
            };
            document.Print();
            document.Dispose();
        }
        /// <summary>
        /// Prints a single-row "CouponReceipt" with the description, amount and logo at receipt
        /// size on the given printer.
        /// </summary>
        public static void PrintCoupon(string description, decimal amount, AppConfig config, PrintSettings printSettings, StoreDataContext db)
        {
            var ItemList = new List<ReportData>()
            {
                new ReportData()
                {
                    Amount = amount,
                    Description = description,
                    Logo = config.LogoArray
                }
            };

            var document = new ReportDocument("CouponReceipt", ItemList)
            {
                Action = PrintMode.Print,
                Orientation = PrintOrientations.AutoFit,
                Size = PrintSize.ReceiptSize,
                PrinterName = printSettings.Name,
                PageWidth = printSettings.PageWidth
            };
            document.Print();
            document.Dispose();
        }


        /// <summary>
        /// Builds the product text shown on a proforma line. The unit is appended for non-wholesale
        /// items when DisplayUnitOnReceipt is on. For products, the first location in the current
        /// store is appended. A warehouse location, meaning one in a store that disallows sales, is
        /// appended only if a current-store location was found. For example, "Soap" with unit "PC",
        /// shelf "A1" and warehouse bay "R2" gives "Soap PC | A1 | WH:R2". Trim removes the
        /// trailing space left when the unit is empty.
        /// </summary>
        static string PadDescription(InvoiceItemUnit item, int storeId, AppConfig config, List<ProductLocation> locations)
        {
            var description = item.Description;
            description += config.DisplayUnitOnReceipt && !item.IsWholesale ? " " + item.Unit : "";
            if (item.SalesItemTypeId == SalesItemType.Product)
            {
                if (config.ShowLocationOnReceipt && locations.Exists(o =>
                    o.Location.StoreId == storeId && o.ProductId == item.SalesItemId))
                {
                    description += " | " + locations.First(o =>
                        o.Location.StoreId == storeId && o.ProductId == item.SalesItemId).Location.Description;

                    if (config.IncludeWHLocationOnReceipt &&
                        locations.Exists(o => o.ProductId == item.SalesItemId && !o.Location.Store.AllowSales))
                        description += " | WH:" + locations.First(o =>
                            o.ProductId == item.SalesItemId && !o.Location.Store.AllowSales).Location.Description;
                }
            }
            return description.Trim();
        }
        public static void PrintWaybill(Journal saleTrn, AppConfig config, PrintSize size)
        {
            // The ids are boxed into an object array so ExecuteQuery receives them as separate
            // parameters matching the numbered placeholders, rather than as a single array
            // argument.
            var stockIds = saleTrn.Stocks.Select(x => (object)x.StockId).ToArray();
            // Builds one numbered placeholder per stock id and passes the ids as parameters. For
            // three stocks the clause reads "IN ({0},{1},{2})".
            // A line drawn from several batches gives a row per batch under its StockId (ExpiryDate's
            // key): read untracked, so each row stays its own.
            var db = DataContext;
            db.ObjectTrackingEnabled = false;
            var batches = db.ExecuteQuery<ExpiryDate>("SELECT Margins.StockId, ExpiryDates.Date, ExpiryDates.Batch " +
                         "FROM Margins INNER JOIN ExpiryDates ON Margins.StockInId = ExpiryDates.StockId " +
                         "WHERE (NOT (ExpiryDates.Batch IS NULL)) " +
                         "AND (dbo.Margins.StockId IN (" + string.Join(",", stockIds.Select((x, i) => "{" + i + "}")) + "))", stockIds).ToList();
            // Converts the journal to a WaybillModel and prints it with the batch rows just read.
            PrintWaybill((WaybillModel)saleTrn, config, size, batches);
        }
        /// <summary>
        /// Selects the "Waybill80" template at receipt size. Each item's Batch column lists every
        /// batch row whose StockId equals the item Id, as "batch date" with the date formatted
        /// dd-MMM-yy, joined by ", ". Items with no batch rows get an empty string. This overload
        /// sets no action, printer name or page width.
        /// </summary>
        public static void PrintWaybill(WaybillModel model, AppConfig config, PrintSize size, List<ExpiryDate> batches)
        {
            var document = new ReportDocument("Waybill" + (size == PrintSize.ReceiptSize ? "80" : ""),
                model.Items.Select(x => new ReportData()
                {
                    Customer = model.CustomerName,
                    DeliveryAddress = model.DeliveryAddress,
                    Code = x.Code,
                    Product = x.Description,
                    Quantity = x.Quantity,
                    Price = x.Price,
                    Gross = x.Gross,
                    Amount = x.Net,
                    Count = model.Items.Count,
                    Date = x.EnteredOn,
                    Username = x.EnteredBy,
                    ReceiptNo = model.ReceiptNo,
                    Unit = x.Unit,
                    Batch = string.Join(", ", batches.Where(o => o.StockId == x.Id).Select(a => string.Format("{0} {1:dd-MMM-yy}", a.Batch, a.Date))),
                    Filter = model.Remarks
                }));
            // The wholesale company name is used only when the feature is enabled and at least one
            // waybill item is wholesale.
            if (config.EnableWSCompany)
            {
                if (model.Items.Count(x => x.IsWholeSale) > 0)
                {
                    document.PreferredCompanyName = config.WSCompanyName;
                }
            }

            document.Size = size;
            document.Orientation = PrintOrientations.AutoFit;
            document.Print();
            document.Dispose();
        }
        /// <summary>
        /// Loads the invoice or throws InvalidOperationException if the id is unknown, then prints
        /// it as a presale. PrintCount is incremented on the same context only after Print returns,
        /// so a print that throws leaves the count unchanged.
        /// </summary>
        public static void PrintPresale(int invoiceId, string companyName, decimal printTotal, PrintSettings printSettings)
        {
            var db = DataContext;
            var presale = db.Invoices.FirstOrDefault(x => x.InvoiceId == invoiceId) ?? throw new InvalidOperationException("Invoice not found");
            var document = new PresaleDocument
            {
                Presale = presale,
                CompanyName = companyName,
                PrinterName = printSettings.Name,
                PageWidth = printSettings.PageWidth,
                PrintTotal = printTotal
            };
            document.Print();
            db.ExecuteCommand("UPDATE Invoices SET PrintCount = (PrintCount + 1) WHERE InvoiceId = {0}", presale.InvoiceId);
        }
        /// <summary>
        /// Prints the given barcode data on the named printer in wholesale barcode mode with a
        /// fixed page width of 24. The using block disposes the document after printing.
        /// </summary>
        public static void PrintPrescription(BarcodeData data, string printerName, string username)
        {
            using (var barcode = new BarcodeDocument
            {
                Pagewidth = 24,
                PrinterName = printerName,
                PrintMode = BarcodePrintMode.Wholesale,
                Data = data
            })
            {
                barcode.Print();
            }

        }
        #endregion Printing

        #region Settings

        /// <summary>
        /// Cart and settings files all live in a "ValbeVan" folder under the machine-wide
        /// application data folder, so every Windows user shares them.
        /// </summary>
        public static string SettingsBasePath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValbeVan"); } }
        /// <summary>
        /// Each getter builds a new object on every read, so callers never share an instance and
        /// each one reads its own file under SettingsBasePath. Only ConfigFile is given a
        /// FileProvider. The retail and wholesale proforma carts share one type but use separate
        /// files.
        /// </summary>
        public static ConfigFile ConfigFile { get { return new ConfigFile(SettingsBasePath, "config.stf", new FileProvider()); } }
        public static SettingsFile SettingsFile { get { return new SettingsFile(SettingsBasePath, "settings.stf"); } }
        public static SalesCart SalesCart { get { return new SalesCart(SettingsBasePath, "salescart.stf"); } }
        public static PresalesCart PresalesCart { get { return new PresalesCart(SettingsBasePath, "presalecart.stf"); } }
        public static PostingCart PostingCart { get { return new PostingCart(SettingsBasePath, "purchasecart.stf"); } }
        public static PostingErrorCart PostingErrorCart { get { return new PostingErrorCart(SettingsBasePath, "purchaserefundcart.stf"); } }
        public static WholesalesCart WholesalesCart { get { return new WholesalesCart(SettingsBasePath, "wscart.stf"); } }
        public static ProformaCart ProformaRetailCart { get { return new ProformaCart(SettingsBasePath, "profomacart-r.stf"); } }
        public static ProformaCart ProformaWholesaleCart { get { return new ProformaCart(SettingsBasePath, "profomacart-w.stf"); } }
        public static TransferCart TransferCart { get { return new TransferCart(SettingsBasePath, "transfersimplecart.stf"); } }
        public static TransferProductsCart TransferProductsCart { get { return new TransferProductsCart(SettingsBasePath, "transfercart.stf"); } }
        #endregion
        /// <summary>
        /// Measures from startDate to endDate, or to Now while endDate is null. A null start, or
        /// any exception while computing, yields "Not Started".
        /// </summary>
        public static string GetDuration(DateTime? startDate, DateTime? endDate)
        {
            try
            {
                if (startDate == null) { return "Not Started"; }

                var startTime = startDate.Value;
                var timeNow = Now;

                if (endDate != null)
                {
                    timeNow = endDate.Value;
                }

                return GetDuration(timeNow.Subtract(startTime));
            }
            catch { return "Not Started"; }
        }
        /// <summary>
        /// Picks the largest fitting unit. From 7 days up it shows whole weeks plus leftover days
        /// rounded by N0, so 9.6 days gives "1 weeks 3 days". Between 1 and 7 days it rounds days
        /// up, so 3.2 days gives "4 days". Exactly 1 day falls through to "24 hours", and 90
        /// minutes gives "2 hours". Spans of one minute or less, including negative ones, give
        /// "Less then a minute".
        /// </summary>
        public static string GetDuration(TimeSpan timeSpan)
        {
            if (timeSpan.TotalDays >= 7)
            {
                return string.Format("{0} weeks {1}", Math.Floor(timeSpan.TotalDays / 7), timeSpan.TotalDays % 7 > 0 ? string.Format("{0:N0} days", (timeSpan.TotalDays % 7)) : "");
            }
            else if (timeSpan.TotalDays > 1 && timeSpan.TotalDays < 7) { return string.Format("{0} days", Math.Ceiling(timeSpan.TotalDays)); }

            if (timeSpan.TotalHours > 1) { return string.Format("{0} hours", Math.Ceiling(timeSpan.TotalHours)); }

            if (timeSpan.TotalMinutes > 1) { return string.Format("{0} minutes", Math.Ceiling(timeSpan.TotalMinutes)); }

            return "Less then a minute";
        }
        /// <summary>
        /// Fixed choices for a picker, with Id 1 for receipt size and Id 2 for A4.
        /// </summary>
        public static List<ListItem> GetPrintSizes()
        {
            return new List<ListItem>
            {
                new ListItem { Id = 1, Description = "Receipt Size" },
                new ListItem { Id = 2, Description = "A4 Size" }
            };
        }
        /// <summary>
        /// Fixed choices for a picker, with Id 1 for a receipt printer and Id 2 for a barcode
        /// printer.
        /// </summary>
        public static List<ListItem> GetPrinterTypes()
        {
            return new List<ListItem>
            {
                new ListItem { Id = 1, Description = "Receipt Printer" },
                new ListItem { Id = 2, Description = "Barcode Printer" }
            };
        }

        /// <summary>
        /// Renames a point of sale and saves immediately. First throws if the id does not exist.
        /// The returned entity belongs to a context that nothing else keeps.
        /// </summary>
        public static PointOfSale UpdatedPOSName(int posId, string posname)
        {
            var db = DataContext;
            var pos = db.PointOfSales.First(x => x.PointOfSaleId == posId);
            pos.Description = posname;
            db.SubmitChanges();
            return pos;
        }
        /// <summary>
        /// Every read builds a new StoreDataContext on Connection with DefaultCommandTimeout and
        /// calls SetNoLockOn first. Two reads never share tracked entities or changes.
        /// </summary>
        public static StoreDataContext DataContext
        {
            get
            {
                var db = new StoreDataContext(Connection) { CommandTimeout = DefaultCommandTimeout };
                db.SetNoLockOn();
                return db;
            }
        }
        /// <summary>
        /// Returns a new GenericRepository on the shared Connection string for each call.
        /// </summary>
        public static GenericRepository GetGenericRepository()
        {
            return new GenericRepository(Connection);
        }

        /// <summary>
        /// Each service gets a new HttpService wrapper around the single HttpFactory.Instance.
        /// </summary>
        public static HttpService GetHttpService()
        {
            return new HttpService(HttpFactory.Instance);
        }
        public static BusinessApiService GetBusinessApiService()
        {
            return new BusinessApiService(GetHttpService());
        }
        public static PaymentApiService GetPaymentApiService(ProxyServerSettings proxyServerSettings)
        {
            return new PaymentApiService(GetHttpService(), proxyServerSettings, false);
        }
        /// <summary>
        /// Parses "9:30" on every read and keeps only the time of day, which is 09:30:00.
        /// </summary>
        public static TimeSpan SanitationSaturdayTimeIn
        {
            get { return Convert.ToDateTime("9:30").TimeOfDay; }
        }
        /// <summary>
        /// The match ignores case because both sides are lowercased. First throws when no user
        /// matches.
        /// </summary>
        public static User GetUser(string username)
        {
            return DataContext.Users.First(x => x.Username.ToLower() == username.ToLower());
        }
        /// <summary>
        /// Looks the user up by id on a new context. First throws if the id is absent.
        /// </summary>
        public static User GetUser(int id)
        {
            return DataContext.Users.First(x => x.UserId == id);
        }
        /// <summary>
        /// Concatenates the single-mode filter for each given mode in argument order. With no modes
        /// it returns an empty string.
        /// </summary>
        public static string GetSaveFileDialogFilter(params PrintMode[] printActions)
        {
            var sb = new StringBuilder();
            foreach (var action in printActions)
            {
                sb.Append(GetSaveFileDialogFilter(action));
            }
            return sb.ToString();
        }
    }
}
