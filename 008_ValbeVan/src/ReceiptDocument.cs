/*
 * Builds a receipt or invoice for a Journal and either prints it or saves it as a file. Print
 * picks an embedded RDLC report and fills its two data sources from GetDataSource. It then takes
 * one of two paths. For printing, Export renders EMF pages into streams made by CreateStream, and
 * PrintReceipt and PrintPage send them to a printer. For any other mode, the whole report is
 * rendered into one file at the given path. The page streams in m_streams and the cursor
 * m_currentPageIndex are shared by rendering and printing, and Journal must be set before Print
 * runs.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;

namespace ValbeVan
{
    /// <summary>
    /// Carries the values the caller sets for one receipt, combines them with the application
    /// config and the journal's data, and owns the temporary page streams until Dispose closes
    /// them.
    /// </summary>
    public class ReceiptDocument : IDisposable
    {
        /// <summary>
        /// Index of the next page stream PrintPage will draw. It is set to 0 before printing
        /// starts.
        /// </summary>
        private int m_currentPageIndex;
        /// <summary>
        /// One stream per rendered EMF page, kept in render order. Print always ends by calling
        /// Dispose, which closes these streams and sets this list to null.
        /// </summary>
        private IList<Stream> m_streams;
        /// <summary>
        /// Setting the journal also loads the unit descriptions for its stock lines, so the value
        /// must not be null: its JournalId is read at once.
        /// </summary>
        public Journal Journal
        {
            get { return _journal; }
            set
            {
                _journal = value;
                // When stock units are off, an empty dictionary makes GetDataSource fall back to
                // the plain quantity text.
                this.StockUnits = _config.EnableStockUnits ? Shared.GetInventoryUnitDescription(value.JournalId) : new Dictionary<int, string>();
            }
        }
        private Journal _journal;

        /// <summary>
        /// The balance shown on the receipt. GetDataSource also divides it by the configured point
        /// value to get LoyaltyPoints, e.g. 250 / 0.5 = 500 points.
        /// </summary>
        public decimal LoyaltyBalance { get; set; }

        public decimal LoyaltyThreshold { get; set; }

        public decimal CouponValue { get; set; }

        public string PrinterName { get; set; }
        public string RDLCFileName { get; set; }
        
        public string CustomerName { get; set; }
        public string Coupon { get; set; }
        public string Remarks { get; set; }
        public string PreSeller { get; set; }
        /// <summary>
        /// Width in centimetres for till receipts only, e.g. 8 becomes "8cm" in the EMF device
        /// info. A4 output ignores it.
        /// </summary>
        public short PageWidth { get; set; }
        /// <summary>
        /// A value of 0 or less is sent to the printer as a single copy.
        /// </summary>
        public short Copies { get; set; }
        public int StoreId { get; set; }

        public PrintSize Size { get; set; }
        
        /// <summary>
        /// Print sends pages to a printer. Word, Excel, PNG and JPG render to a file, and any other
        /// value renders a PDF file.
        /// </summary>
        public PrintMode Action { get; set; }

        public string Comments { get; set; }
        public string PresaleCode { get; set; }

        /// <summary>
        /// The ledger balance after this journal. The previous balance shown on the receipt is
        /// derived from it in GetDataSource.
        /// </summary>
        public decimal LedgerBalance { get; set; }

        private readonly AppConfig _config;
        
        private Dictionary<int, string> StockUnits { get; set; }

        /// <summary>
        /// Sets the defaults: a till-sized receipt from the "Receipt" report, printed once.
        /// </summary>
        public ReceiptDocument()
        {
            m_streams = new List<Stream>();
            _config = Shared.GetAppConfig();
            Size = PrintSize.POS;
            RDLCFileName = "Receipt";
            Copies = 1;
        }

        /// <summary>
        /// The path is used only when Action is not Print. The method returns true on success, and
        /// errors from rendering, printing or writing reach the caller.
        /// </summary>
        public bool Print(string path = "")
        {
            try
            {
                // The embedded resource name gets an "A4" prefix for page printers. With the
                // defaults this is ValbeVan.Rpt.Receipt.rdlc for a till and
                // ValbeVan.Rpt.A4Receipt.rdlc for A4.
                var report = new LocalReport
                {
                    ReportEmbeddedResource = "ValbeVan.Rpt." + (Size == PrintSize.A4 ? "A4" : "") + RDLCFileName + ".rdlc"
                };
                // A journal with no items can only be printed when it is a deposit. Any other
                // empty journal is rejected below.
                if (Journal.AllItems.Any() || Journal.TypeId == (int)JournalTypes.Deposit)
                {
                    // The data source names "ds" and "dsitems" must match the dataset names
                    // defined in the RDLC report, or rendering fails.
                    ReceiptDataModel data = GetDataSource(this.Journal);
                    report.DataSources.Add(new ReportDataSource("ds", data.Data));
                    report.DataSources.Add(new ReportDataSource("dsitems", data.Items));
                    switch (Action)
                    {
                        case PrintMode.Print:
                            // Export must fill and rewind m_streams before PrintReceipt reads
                            // them.
                            Export(report);
                            m_currentPageIndex = 0;
                            PrintReceipt();
                            break;
                        default:
                            Byte[] fileBytes;
                            switch (Action)
                            {
                                case PrintMode.Word:
                                    fileBytes = report.Render("WORD");
                                    break;
                                case PrintMode.Excel:
                                    fileBytes = report.Render("EXCEL");
                                    break;
                                case PrintMode.PNG:
                                    fileBytes = report.Render("IMAGE", "<DeviceInfo><OutputFormat>PNG</OutputFormat></DeviceInfo>");
                                    break;
                                case PrintMode.JPG:
                                    fileBytes = report.Render("IMAGE", "<DeviceInfo><OutputFormat>JPEG</OutputFormat></DeviceInfo>");
                                    break;
                                default:
                                    fileBytes = report.Render("PDF");
                                    break;
                            }

                            // File.Create overwrites any existing file at the path.
                            using (var stream = File.Create(path))
                            {
                                stream.Write(fileBytes, 0, fileBytes.Length);
                            }
                            break;
                    }
                    this.Dispose();
                    return true;
                }
                else
                {
                    throw new InvalidOperationException("An empty receipt cannot be printed!");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.Dispose();
            }
        }
        /// <summary>
        /// Renders the report in the "Image" format with EMF output. The renderer calls
        /// CreateStream once per page, so m_streams ends up holding every page. A4 uses an 8.5 by
        /// 11 inch page with small margins. Till receipts use PageWidth with zero margins.
        /// </summary>
        private void Export(LocalReport report)
        {
            string deviceInfo = string.Empty;
            deviceInfo = Size == PrintSize.A4
                ? "<DeviceInfo>" +
                  "  <OutputFormat>EMF</OutputFormat>" +
                  "  <PageWidth>8.5in</PageWidth>" +
                  "  <PageHeight>11in</PageHeight>" +
                  "  <MarginTop>.3in</MarginTop>" +
                  "  <MarginLeft>.5in</MarginLeft>" +
                  "  <MarginRight>.5in</MarginRight>" +
                  "  <MarginBottom>.3in</MarginBottom>" +
                  "</DeviceInfo>"
                : "<DeviceInfo>" +
                  "  <OutputFormat>EMF</OutputFormat>" +
                  "  <PageWidth>" + PageWidth.ToString() + "cm</PageWidth>" +
                  "  <MarginTop>0.0mm</MarginTop>" +
                  "  <MarginLeft>0.0mm</MarginLeft>" +
                  "  <MarginRight>0.0mm</MarginRight>" +
                  "  <MarginBottom>0.0mm</MarginBottom>" +
                  "</DeviceInfo>";

            Warning[] warnings;

            report.Render(
                "Image",
                deviceInfo,
                CreateStream,
                out warnings);
            // Rendering leaves each stream positioned at its end. Rewinding lets Metafile read
            // each page from the start.
            foreach (Stream stream in m_streams)
            {
                stream.Position = 0;
            }
        }

        /// <summary>
        /// Its signature matches the callback LocalReport.Render expects. The stream's index in
        /// m_streams is its page order, which PrintPage relies on.
        /// </summary>
        private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            // Every rendered page goes to its own file under the tmp folder beside the executable,
            // named by a timestamp down to ten-thousandths of a second plus the page index. The folder must already
            // exist, because FileStream does not create directories.
            Stream stream = new FileStream(string.Format("{0}tmp\\{1}_{3}.{2}", AppDomain.CurrentDomain.BaseDirectory, DateTime.Now.ToString("yyMMddHHmmssffff"), fileNameExtension, m_streams.Count), FileMode.Create);
            m_streams.Add(stream);
            return stream;
        }
        /// <summary>
        /// Fails early when no pages were rendered. Otherwise it configures a PrintDocument and
        /// starts printing from the first page.
        /// </summary>
        private void PrintReceipt()
        {
            if (m_streams == null || m_streams.Count == 0)
            {
                throw new InvalidOperationException("Error: no stream to print.");
            }

            var printDoc = new PrintDocument();

            // A named printer is only applied for till receipts. A4 output goes to the system
            // default printer. The printer chosen here is the one validated just below.
            if (Size == PrintSize.POS)
            {
                printDoc.PrinterSettings.PrinterName = this.PrinterName;
            }
            // IsValid is false when the named printer is not installed, so the error names the
            // printer that could not be found.
            if (!printDoc.PrinterSettings.IsValid)
            {
                throw new InvalidOperationException("Can't find printer " + printDoc.PrinterSettings.PrinterName);
            }

            // PrintPage is raised once per page until it reports no more pages.
            printDoc.PrintPage += new PrintPageEventHandler(PrintPage);
            printDoc.PrinterSettings.Copies = Copies > 0 ? Copies : (short)1;
            m_currentPageIndex = 0;
            printDoc.Print();
        }
        /// <summary>
        /// Draws the current EMF page stretched to the page bounds, then advances. With three
        /// streams, index 0 becomes 1 and 1 becomes 2 with more pages still pending, and 2 becomes
        /// 3 with none left.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            var pageImage = new Metafile(m_streams[m_currentPageIndex]);
            ev.Graphics.DrawImage(pageImage, ev.PageBounds);
            m_currentPageIndex++;
            ev.HasMorePages = m_currentPageIndex < m_streams.Count;
        }

        /// <summary>
        /// Builds a description in steps. It adds the unit for non-wholesale lines when configured,
        /// then the location in this store, then a warehouse location from a store that does not
        /// allow sales. Last come the [P] and [T] markers. For example, "Milk" with unit "1L" and
        /// location "A3" becomes "Milk 1L | A3". If any step throws, the text built so far is kept.
        /// </summary>
        private string PadDescription(Stock item)
        {
            string description = item.Description;
            try
            {
                description += (_config.DisplayUnitOnReceipt && !item.IsWholeSale ? " " + item.Product.Unit : "");
                if (!_config.HideLocationOnReceipt && item.Product.ProductLocations.Any(o => o.Location.StoreId == this.StoreId))
                {
                    description += " | " + item.Product.ProductLocations.First(o => o.Location.StoreId == this.StoreId).Location.Description;
                    if (_config.IncludeWHLocationOnReceipt)
                    {
                        // The warehouse location is added only after a location in this store was
                        // found.
                        if (item.Product.ProductLocations.Any(o => !o.Location.Store.AllowSales))
                        {
                            description += " | WH:" + item.Product.ProductLocations.First(o => !o.Location.Store.AllowSales).Location.Description;
                        }
                    }
                }
                description += " ";
                description += _config.MonitorPackedInvoices ? "[P]" : "";
                description += (_config.MonitorPackedInvoices && item.Tax > 0m ? "[T]" : "");
            }
            catch { }
            // Trim removes the separating space added above when no markers follow.
            return description.Trim();
        }
        /// <summary>
        /// Returns null when the product or its locations are null. Returns an empty string when no
        /// location belongs to StoreId, because First throws there.
        /// </summary>
        private string GetLocation(Stock item)
        {
            try
            {
                return item.Product?.ProductLocations?.First(o => o.Location.StoreId == this.StoreId).Location.Description;
            }
            catch
            {
                return string.Empty;
            }
        }
        private ReceiptDataModel GetDataSource(Journal transaction)
        {
            List<ReceiptItem> items = new List<ReceiptItem>();
            // The barcode is generated for every receipt, from the line count, amount and journal
            // id. It is attached only when DisplayBarcodeOnReceipt is on.
            byte[] barcode = Shared.ImageToByte(Shared.GenerateBarcode(Shared.GenarateStaffScoreCode(StaffScoreType.Topup, transaction.Stocks.Count + transaction.JournalServices.Count, transaction.Amount, transaction.JournalId, 1), true));
            if (transaction.Stocks.Any(x => x.TypeId == (int)StockTypes.Sales))
            {
                // Sales lines print as paid items and GiftOut lines as free items. Each uses the
                // wholesale price when a wholesale record exists, otherwise the line price.
                items.AddRange(transaction.Stocks.Where(x => x.TypeId == (int)StockTypes.Sales).Select(x =>
                new ReceiptItem(PadDescription(x), x.StockWholeSale == null ? x.Price : x.StockWholeSale.Price, x.Quantity, x.Discount, x.Tax, (_config.EnableStockUnits && StockUnits.Any() && StockUnits.ContainsKey(x.StockId) ? StockUnits[x.StockId] : x.Quantity.ToString()), false, GetLocation(x))).ToList());
            }
            // GiftOut lines use the same pricing and unit text as sales lines but are flagged true
            // as free items.
            if (transaction.Stocks.Any(x => x.TypeId == (int)StockTypes.GiftOut))
            {
                items.AddRange(transaction.Stocks.Where(x => x.TypeId == (int)StockTypes.GiftOut).Select(x =>
                new ReceiptItem(PadDescription(x), (x.StockWholeSale == null ? x.Price : x.StockWholeSale.Price), x.Quantity, x.Discount, x.Tax, (_config.EnableStockUnits && StockUnits.Any() && StockUnits.ContainsKey(x.StockId) ? StockUnits[x.StockId] : x.Quantity.ToString()), true, GetLocation(x))).ToList());
            }
            if (!_config.HideLocationOnReceipt)
            {
                // Only the stock lines are sorted. OrderBy is stable and puts null locations
                // first. Services, combos, rooms and the other lines are appended afterwards in
                // their own order.
                items = items.OrderBy(x => x.Location).ToList();
            }
            if (transaction.JournalServices.Any())
            {
                items.AddRange(transaction.JournalServices.Select(x =>
                new ReceiptItem(x.Service.Description, x.Price, x.Quantity)).ToList());
            }
            if (transaction.ComboSales.Any())
            {
                items.AddRange(transaction.ComboSales.Select(x => new ReceiptItem(x.Description, x.Price, x.Quantity)).ToList());
            }
            if (transaction.Reservation != null)
            {
                // Each reserved room is charged for the number of nights with no discount,
                // labelled e.g. "1 Night" or "3 Nights".
                items.AddRange(transaction.Reservation.ReservedRooms.Select(x => new ReceiptItem(x.Room.Description, x.Price, transaction.Reservation.NoOfNights, 0M, x.Tax, $"{transaction.Reservation.NoOfNights} Night{(transaction.Reservation.NoOfNights > 1 ? "s" : "")}", false, "")).ToList());
            }
            if (transaction.ReservedRoomExtensions.Count > 0)
            {
                // Each extension is priced at the room's price for the extra nights, with zero
                // discount and tax.
                items.AddRange(transaction.ReservedRoomExtensions.Select(x => new ReceiptItem("Extended Stay in " + x.ReservedRoom.Room.Description, x.ReservedRoom.Price, x.Extension, decimal.Zero, decimal.Zero, $"{x.Extension} Night{(x.Extension > 1 ? "s" : "")}", false, "")).ToList());
            }
            if (transaction.ReservedRoomChanges.Count > 0)
            {
                // Each room change adds a line with the journal's remarks and the full journal
                // amount.
                items.AddRange(transaction.ReservedRoomChanges.Select(x => new ReceiptItem(transaction.Remarks, transaction.Amount)).ToList());
            }
            // Once any expense has an account item of type 2, every expense of the journal is
            // listed with its cost and quantity.
            if (_config.ExpenseAtSales && transaction.Expenses.Any(x => x.AccountItem.TypeId == 2))
            {
                items.AddRange(transaction.Expenses.Select(x => new ReceiptItem(x.AccountItem.Description, x.Cost, x.Quantity)).ToList());
            }
            // An adjustment journal gets a single line holding its remarks and amount.
            if (transaction.TypeId == (int)JournalTypes.Adjustment)
            {
                items.Add(new ReceiptItem(Journal.Remarks, Journal.Amount));
            }
            // The two leading newlines separate the location from the thank-you text it is
            // appended to in Message.
            string location = string.IsNullOrEmpty(transaction.ItemsLocation) ? string.Empty : "\n\nLocation: " + transaction.ItemsLocation;
            // The report header is a single row. Its Title is "INVOICE" when any payment is on
            // credit and "RECEIPT" otherwise. Amount tendered and balance are blank when no cash
            // was paid. LoyaltyPoints is 0 when the point value is not positive, which avoids a
            // division by zero.
            var receiptModel = new ReceiptDataModel()
            {
                Data = new List<ReceiptData>()
                {
                    new ReceiptData
                    {
                        // Previous balance is LedgerBalance plus the credit amount, minus the
                        // amount for adjustments. A ledger of 1,500 with 200 on credit shows
                        // 1,700.00 before and 1,500.00 after. For an adjustment of 300 with no
                        // credit, PreviousBalance is 1,200.
                        CompanyName = _config.CompanyName,
                        Address = _config.Address,
                        Phone = _config.GetContact(),
                        Message = string.Concat(transaction.InstallmentString, _config.ThankYouMessage , location),
                        Remarks = this.Remarks,
                        Location = location,
                        Title = transaction.Payments.Any(x => x.TypeId == (int)PaymentMode.Credit) ? "INVOICE" : "RECEIPT",
                        Logo = _config?.Logo?.ToArray(),
                        ReceiptNo = transaction.ReceiptNo,
                        Total = transaction.Amount,
                        Staff = transaction.EnteredBy + (string.IsNullOrEmpty(this.PreSeller) ? string.Empty : (" / " + this.PreSeller)),
                        POS = transaction.PointOfSale.Description,
                        Customer = string.IsNullOrEmpty(this.CustomerName) ? transaction.Transactor.FullName : this.CustomerName,
                        CustomerAddress = transaction.Transactor.Address,
                        CustomerEmail = transaction.Transactor.EmailAddress,
                        CustomerPhone = transaction.Transactor.MobileNo,
                        Coupon = this.Coupon,
                        AmountTendered = transaction.CashAmount > decimal.Zero ? transaction.AmountTendered.ToString("N2") : "",
                        Balance = transaction.CashAmount > decimal.Zero ? transaction.Balance.ToString("N2") : "",
                        LoyaltyThreshold = this.LoyaltyThreshold,
                        CouponValue = this.CouponValue,
                        LoyaltyBalance = this.LoyaltyBalance,
                        LoyaltyCode = _config.EnableLoyalty ? transaction.Transactor.Customer.Code : string.Empty,
                        LoyaltyPoints = _config.LoyaltyPointValue > decimal.Zero ? (double)(this.LoyaltyBalance / _config.LoyaltyPointValue) : 0,
                        Date = transaction.EnteredOn,
                        FontSize = _config.FontSize,
                        CashDetails = transaction.CashPaymentDescription,
                        CardDetails = transaction.CardPaymentDescription,
                        ChequeDetails = transaction.ChequePaymentDescription,
                        CreditDetails = transaction.CreditPaymentDescription,
                        BankDetails = transaction.BankPaymentDescription,
                        WebPaymentDetails = transaction.WebPaymentDescription,
                        PaymentDetails = transaction.PaymentDescription + (_config.DisplayCreditBalanceOnReceipt ? string.Format("\n\nPrevious Balance: {0:N2}\nNew Balance: {1:N2}", this.LedgerBalance + transaction.CreditAmount, this.LedgerBalance) : ""),
                        CashAmount = transaction.CashAmount,
                        CardAmount = transaction.CardAmount,
                        ChequeAmount = transaction.ChequeAmount,
                        CreditAmount = transaction.CreditAmount,
                        BankAmount = transaction.BankAmount,
                        WebAmount = transaction.WebAmount,
                        ShowTax = !_config.HideTaxOnReceipt,
                        TaxRate = _config.TaxRate.ToString("N2").TrimEnd(new char[] { '0' }),
                        TaxDetails = GetTaxDetails(items, _config.TaxRate, _config.HideTaxOnReceipt),
                        Comments = this.GetComment(Comments),
                        PresaleCode = this.PresaleCode,
                        ShowCreditBalance = _config.DisplayCreditBalanceOnReceipt,
                        PreviousBalance = LedgerBalance - (transaction.Type == JournalTypes.Adjustment ? transaction.Amount : 0M) + transaction.CreditAmount,
                        CreditBalance = LedgerBalance,
                        ShowBarcode = _config.DisplayBarcodeOnReceipt,
                        HideSignature = !_config.EnableReceiptSign,
                        BarcodeImage = _config.DisplayBarcodeOnReceipt ? barcode : null,
                        HidePointer = _config.RemovePointer
                    }
                },
                Items = items
            };
            #region Delivery and POS Details
            // Delivery details are shown only when the journal has both a delivery record and the
            // extra customer details.
            if (transaction.SalesDelivery != null && transaction.SalesExtra != null)
            {
                receiptModel.Data[0].AddDelivery = true;
                receiptModel.Data[0].DeliveryName = transaction.SalesExtra.CustomerName;
                receiptModel.Data[0].DeliveryAddress = transaction.SalesExtra.CustomerAddress;
                receiptModel.Data[0].DeliveryEmail = transaction.SalesExtra.CustomerEmail;
                receiptModel.Data[0].DeliveryPhone = transaction.SalesExtra.CustomerPhone;
            }
            if (transaction.CardPayment != null && transaction.CardPayment.PaymentExtra != null)
            {
                // The card terminal description holds nine comma-separated fields in a fixed
                // order. A description with fewer fields throws IndexOutOfRangeException out of
                // GetDataSource.
                var posDetails = transaction.CardPayment.PaymentExtra.Description.Split(',');
                receiptModel.Data[0].POSTerminalId = posDetails[0];
                receiptModel.Data[0].POSTransactionNo = posDetails[1];
                receiptModel.Data[0].POSPaymentType = posDetails[2];
                receiptModel.Data[0].POSPaymentBrand = posDetails[3];
                receiptModel.Data[0].POSAID = posDetails[4];
                receiptModel.Data[0].POSPAN = posDetails[5];
                receiptModel.Data[0].POSResponseCode = posDetails[6];
                receiptModel.Data[0].POSStatus = posDetails[7];
                receiptModel.Data[0].POSAuthCode = posDetails[8];
            }
            #endregion

            // Journals with wholesale lines can show a separate wholesale company name when that
            // is enabled and set.
            if (_config.EnableWSCompany && transaction.HasWholesale && !string.IsNullOrEmpty(_config.WSCompanyName))
            {
                receiptModel.Data[0].CompanyName = _config.WSCompanyName;
            }
            if (_config.Logo != null)
            {
                receiptModel.Data[0].Logo = _config.Logo.ToArray();
            }
            return receiptModel;
        }

        /// <summary>
        /// Sums the tax of all receipt lines and formats the rate without trailing zeros. With rate
        /// 7.5 and line taxes 1.20 and 0.30, in a culture that uses a dot, it gives "VAT (7.5%):
        /// 1.50". It returns an empty string when tax is hidden.
        /// </summary>
        private static string GetTaxDetails(List<ReceiptItem> items, decimal taxRate, bool hideTaxOnReceipt)
        {
            if (!hideTaxOnReceipt)
            {
                return string.Format("VAT ({0}%): {1:N2}", taxRate.ToString("N2").TrimEnd(new char[] { '0' }), items.Sum(x => x.Tax));
            }
            return "";
        }
        /// <summary>
        /// Prefixes "Sold from" and the first stock line's store name when configured, then appends
        /// the Comments property. If the journal has no stock lines, the indexing throws and the
        /// argument is returned unchanged.
        /// </summary>
        private string GetComment(string comments)
        {
            try
            {
                comments = (_config.ShowStoreOnReceipt ? "Sold from " + this.Journal.Stocks[0].Store.Name : "") + Comments;
            }
            catch
            {

            }
            return comments;
        }

        #region IDisposable Members
        /// <summary>
        /// Closes every page stream and nulls the list. A second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_streams != null)
            {
                foreach (Stream stream in m_streams)
                {
                    stream.Close();
                }
                m_streams = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Small string helpers: whitespace collapsing and a case-insensitive substring search.
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// Collapses whitespace runs and trims the ends, e.g. "  a \t\n b  " becomes "a b".
        /// </summary>
        public static string TrimAndReduce(this string str) => ConvertWhitespacesToSingleSpaces(str).Trim();

        /// <summary>
        /// Lowercases both strings before Contains, so "Milk".Search("MI") is true. A null str or q
        /// throws.
        /// </summary>
        public static bool Search(this string str, string q) => str.ToLower().Contains(q.ToLower());

        /// <summary>
        /// Each run of spaces, tabs or line breaks becomes a single space, but the ends are not
        /// trimmed.
        /// </summary>
        public static string ConvertWhitespacesToSingleSpaces(this string value) => System.Text.RegularExpressions.Regex.Replace(value, @"\s+", " ");
    }
}
