/*
 * Checks stock availability for a sale and turns services, combos and production formulas into
 * stock-out records. It also holds small helpers: receipt, transfer and reference codes, string,
 * byte, image and JSON conversions, output to a serial pole display, a monthly payroll tax
 * calculation, and the scheduling of margin-cost recalculation. Everything is a static member of
 * the shared partial class. Database work goes either through the shared DataContext or through a
 * repository from GetGenericRepository. The stock lists built by GetServiceStocks and the
 * GetStocks overloads feed CheckStocks. The margin-cost entry points each fetch stock ids, then
 * hand them to UpdateStocksMarginCosts, either inline or on a background task.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using Newtonsoft.Json;
using System;
using ValbeVan.Permit;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan
{
    public static partial class Shared
    {
        /// <summary>
        /// Gathers every stock movement the cart will cause before checking them together. Services
        /// and combo sales are expanded into their component products first, so that a product used
        /// both directly and inside a service is totalled as one requirement. The expansion uses
        /// the shared clock value Now and the given user.
        /// </summary>
        public static void CheckStocks(Cart cart, User user, NegativeStockType negativeStockType = NegativeStockType.Warn)
        {
            var allStocks = new List<Stock>();
            allStocks.AddRange(cart.GetStocks());

            // Services carry no stock themselves. GetServiceStocks multiplies each service's
            // ServiceProducts rows by the service quantity to get product stock-outs.
            if (cart.HasServices())
            {
                var serviceStocks = GetServiceStocks(cart.GetJournalServices(), Now, user);
                allStocks.AddRange(serviceStocks);
            }

            // Combo sales are expanded from the ComboStocks of each sale, with quantities summed
            // per product.
            if (cart.HasCombos())
            {
                var comboStocks = GetStocks(cart.GetComboSales(), Now, user);
                allStocks.AddRange(comboStocks);
            }


            // Skips the check when nothing in the cart moves stock. This also avoids calling the
            // expanders' First() on an empty set.
            if (allStocks.Any())
                CheckStocks(allStocks, cart.StoreId, negativeStockType);
        }

        /// <summary>
        /// Throws InvalidOperationException when any product needs more than the store holds, and
        /// returns silently otherwise. All stocks are checked against the single storeId argument;
        /// each stock's own StoreId is ignored.
        /// </summary>
        public static void CheckStocks(this IEnumerable<Stock> stocks, int storeId, NegativeStockType negativeStockType = NegativeStockType.Warn)
        {
            // NoWarn turns the check off entirely, and an empty list has nothing to compare, so
            // neither case runs a query.
            if (negativeStockType == NegativeStockType.NoWarn || !stocks.Any()) return;

            // Builds one OR clause per stock, comparing the total StockOut for that product
            // against the store's rounded balance. Each StockOut is rounded to 2 places before
            // summing. Two stocks for product 5 with StockOut 1.5 and 2 each yield the same clause
            // "(ProductId = 5 AND StoreId = 3 AND 3.5 > ROUND(Quantity,2))", and Distinct keeps
            // one. AllowNegative compares against the TotalStocks column instead of Quantity.
            var script = string.Format("SELECT ProductId, Quantity, Description from vw_StoreItems WHERE ProductId >= 0 AND ({0})",
                string.Join(" OR ", stocks.Select(stock =>
                        string.Format("(ProductId = {0} AND StoreId = {1} AND {2} > {3})",
                            stock.ProductId,
                            storeId,
                            stocks.Where(o => o.ProductId == stock.ProductId).Sum(a => Math.Round(a.StockOut, 2)),
                            negativeStockType == NegativeStockType.AllowNegative ? "ROUND(TotalStocks,2)" : "ROUND(Quantity,2)")
                ).Distinct().ToArray()));

            // The query returns only products whose requirement exceeds the balance, so any row at
            // all means a shortage.
            var checkStocks = GetGenericRepository().GetList<CheckStockModel>(script).ToList();

            if (checkStocks.Any())
            {
                // Lists each short product as "- Description (available - required)". For example,
                // a balance of 3 against the 3.5 above gives "- Desc (3 - 3.5)". The required
                // figure here is summed without the per-stock rounding used in the query.
                throw new InvalidOperationException(string.Format("Some of the selected products are out of stocks\n(available - required)\n\n{0}",
                    string.Join("\n", checkStocks.Select(x => string.Format("- {0} ({1} - {2})", x.Description, x.Quantity, stocks.Where(o => o.ProductId == x.ProductId).Sum(o => o.StockOut))))));
            }
        }

        /// <summary>
        /// Writes a non-negative number in base 26, using A as the digit zero. So 0 gives "A", 25
        /// gives "Z", and 26 gives "BA" (26 % 26 = 0 gives A, then 1 gives B, prepended). The
        /// result is not spreadsheet-column style, where 26 would be "Z".
        /// </summary>
        public static string ToAlpha(long number)
        {
            //Start at the base, in this case 26.
            var iBase = 26;
            //Create an array of the acceptable characters to use 
            string[] cAlpha = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
            //Trim the array down to our base size
            cAlpha = cAlpha.Take(iBase).ToArray();
            //Initialize a return variable
            var sReturn = string.Empty;

            //As long as there is a value to process continue
            do
            {
                //Take the remainder of the value by our base
                decimal fraction = (number % iBase);
                //Select the correct character from the alpha array using the 
                //modulus (remainder) as our align method.
                sReturn = cAlpha[(int)fraction] + sReturn;
                //The new value to process is the result of the orginal divided by our array size
                long remainder;
                // DivRem drops the digit just emitted. The loop ends once the quotient reaches 0,
                // so 0 still produces one digit.
                number = Math.DivRem(number, iBase, out remainder);
            }
            while (number >= 1);
            //Return the alpha equavlient of number in our base
            return sReturn;
        }

        /// <summary>
        /// Sums the UTF-16 code units of the string, so "AB" gives 65 + 66 = 131. "BA" gives the
        /// same value, and an empty string gives 0.
        /// </summary>
        public static int SerialToCode(string serial)
        {
            var charVal = 0;
            foreach (var chr in serial) charVal += chr;
            return charVal;
        }

        /// <summary>
        /// ASCIIEncoding replaces any character above 127 with '?', so non-ASCII text does not
        /// survive a round trip through these two helpers.
        /// </summary>
        public static byte[] StringToByte(string str)
        {
            var enc = new ASCIIEncoding();
            return enc.GetBytes(str);
        }

        public static string ByteToString(byte[] bite)
        {
            var enc = new ASCIIEncoding();
            return enc.GetString(bite);
        }

        /// <summary>
        /// Only Image instances that are actually Bitmaps pass this cast; other Image types throw
        /// InvalidCastException.
        /// </summary>
        public static byte[] ImageToByte(Image imageData)
        {
            return ImageToByte((Bitmap) imageData);
        }
        public static byte[] ImageToByte(Bitmap imageData)
        {
            using (var ms = new MemoryStream())
            {
                // Always encodes as PNG, whatever format the image was loaded from.
                imageData.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }
        public static Image ByteToImage(byte[] bite)
        {
            // The stream stays open for the life of the image, as the image reads from it later.
            var ms = new MemoryStream(bite);
            return Image.FromStream(ms);
        }

        /// <summary>
        /// Uses Newtonsoft's default settings, so it pairs with ObjectToString for round-tripping
        /// carts and other objects.
        /// </summary>
        public static TEntity StringToObject<TEntity>(string str)
        {
            return JsonConvert.DeserializeObject<TEntity>(str);
        }

        public static string ObjectToString<TEntity>(TEntity cart)
        {
            return JsonConvert.SerializeObject(cart);
        }

        /// <summary>
        /// Returns at most the first iMaxLength characters, and turns null into an empty string.
        /// Shorter strings come back unchanged.
        /// </summary>
        public static string Left(string sValue, int iMaxLength)
        {
            if (string.IsNullOrEmpty(sValue)) sValue = string.Empty;
            else if (sValue.Length > iMaxLength) sValue = sValue.Substring(0, iMaxLength);

            return sValue;
        }
        /// <summary>
        /// Mirrors Left from the other end: Right("ABCDEF", 2) gives "EF", and null gives an empty
        /// string.
        /// </summary>
        public static string Right(string sValue, int iMaxLength)
        {
            //Check if the value is valid
            if (string.IsNullOrEmpty(sValue))
                //Set valid empty string as string could be null
                sValue = string.Empty;
                //Make sure it is a valid string.  There is no real need to return an empty string if the length is exceeded
            else if (sValue.Length > iMaxLength)
                //Return the iMaxLength characters from the right end of the string
                sValue = sValue.Substring(sValue.Length - iMaxLength, iMaxLength);
            return sValue;
        }

        /// <summary>
        /// Adds the clock's components into one number rather than concatenating them. Different
        /// moments can therefore give the same result; for example, one minute later and one second
        /// earlier produces an equal sum.
        /// </summary>
        public static string AddUpDate()
        {
            var date = Now;
            return (date.Year + date.Month + date.Day + date.Hour + date.Minute + date.Second + date.Millisecond).ToString();
        }

        /// <summary>
        /// Same sum as above plus no, which lets callers spread several values taken at the same
        /// moment.
        /// </summary>
        public static string AddUpDate(int no)
        {
            var date = Now;
            return (date.Year + date.Month + date.Day + date.Hour + date.Minute + date.Second + date.Millisecond + no).ToString();
        }

        /// <summary>
        /// Writes two lines to a pole display on the named serial port at 9600 baud, 8 data bits,
        /// no parity and 1 stop bit. The port is opened and closed on every call.
        /// </summary>
        public static void DisplayOnPole(string line1, string line2, string portName)
        {
            var comPort = new SerialPort();
            try
            {
                comPort.PortName = portName;
                comPort.BaudRate = 9600;
                comPort.Parity = Parity.None;
                comPort.DataBits = 8;
                comPort.StopBits = StopBits.One;
                comPort.Open();
                // Sends ASCII 12 (form feed) before the text, ahead of the two lines.
                comPort.Write(Convert.ToString((char)12));
                comPort.WriteLine(line1); //Top line
                // WriteLine ends the first line with the port's NewLine. The second line is also
                // prefixed with a carriage return so it starts at the left edge.
                comPort.WriteLine("\r" + line2);
            }
            catch { }
            finally
            {
                // Any error opening or writing is swallowed by the empty catch. This finally still
                // closes and disposes the port so it is released for the next call.
                if (comPort.IsOpen) comPort.Close();
                comPort.Dispose();
            }
        }
        
        /// <summary>
        /// Uses the shared DataContext; the overload below accepts an explicit context, for example
        /// one inside a caller's transaction.
        /// </summary>
        public static List<Stock> GetServiceStocks(IEnumerable<JournalService> services, DateTime date, User user)
        {
            return GetServiceStocks(services, date, user, DataContext);
        }

        /// <summary>
        /// Builds one SELECT per service from ServiceProducts, multiplying each product quantity by
        /// the service quantity. The selects are joined with UNION ALL, then summed per product.
        /// For example, service A ×2 using 3 of product 10, plus service B ×1 using 1 of product
        /// 10, gives one row of 7.
        /// </summary>
        public static List<Stock> GetServiceStocks(this IEnumerable<JournalService> services, DateTime date, User user, StoreDataContext db)
        {
            // Each row becomes a ServiceOut stock with zero price, stamped with the user and date.
            // StoreId comes from the first service, so all services are assumed to share a store.
            return db.ExecuteQuery<StockModel>(string.Format("SELECT 0 AS ServiceId, ProductId, CAST(SUM(Quantity) AS float) AS Quantity FROM (\n{0} \n) AS Stocks ( ProductId, Quantity ) GROUP BY ProductId",
                                                                              string.Join("\nUNION ALL\n", services.Select(x =>
                                                                                                                                          string.Format("SELECT ProductId, (Quantity * {0}) AS Quantity from ServiceProducts WHERE ServiceId = {1}",
                                                                                                                                                        x.Quantity,
                                                                                                                                                        x.ServiceId)))
                                                   )).Select(x => new Stock
                                                   {
                                                       StoreId = services.First().StoreId,
                                                       TypeId = (int)StockTypes.ServiceOut,
                                                       ProductId = x.ProductId,
                                                       StockIn = 0,
                                                       StockOut = x.Quantity,
                                                       Price = 0.0M,
                                                       StaffId = user.UserId,
                                                       EnteredBy = user.Username,
                                                       EnteredOn = date
                                                   }).ToList();
        }

        /// <summary>
        /// Uses the shared DataContext for the combo-sale expansion below.
        /// </summary>
        public static List<Stock> GetStocks(IEnumerable<ComboSale> comboSales, DateTime date, User user)
        {
            return GetStocks(comboSales, date, user, DataContext);
        }

        /// <summary>
        /// Flattens the ComboStocks of every sale and emits each StockOut literally, then sums per
        /// product. Products missing from the Products table drop out because of the WHERE filter.
        /// StoreId is taken from the first sale.
        /// </summary>
        public static List<Stock> GetStocks(IEnumerable<ComboSale> comboSales, DateTime date, User user, StoreDataContext db)
        {
            return db.ExecuteQuery<StockModel>(string.Format("SELECT 0 AS ServiceId, ProductId, CAST(SUM(Quantity) AS float) AS Quantity FROM (\n{0} \n) AS Stocks ( ProductId, Quantity ) GROUP BY ProductId",
                                                                              string.Join("\nUNION ALL\n", comboSales.SelectMany(x => x.ComboStocks).Select(x =>
                                                                                                                                          string.Format("SELECT ProductId, {0} AS Quantity from Products WHERE ProductId = {1}",
                                                                                                                                                        x.Stock.StockOut,
                                                                                                                                                        x.Stock.ProductId)))
                                                   )).Select(x => new Stock
                                                   {
                                                       StoreId = comboSales.First().StoreId,
                                                       TypeId = (int)StockTypes.ComboOut,
                                                       ProductId = x.ProductId,
                                                       StockIn = 0,
                                                       StockOut = x.Quantity,
                                                       Price = 0.0M,
                                                       StaffId = user.UserId,
                                                       EnteredBy = user.Username,
                                                       EnteredOn = date
                                                   }).ToList();
        }

        /// <summary>
        /// Uses the shared DataContext for the combo-item expansion below.
        /// </summary>
        public static List<Stock> GetStocks(IEnumerable<ComboItemModel> comboItems, double quantity, int storeId, DateTime date, User user)
        {
            return GetStocks(comboItems, quantity, storeId, date, user, DataContext);
        }

        /// <summary>
        /// Scales each combo item by the number of combos sold before grouping. An item of quantity
        /// 2 in a combo sold 3 times needs 6. The store comes from the argument rather than from
        /// the items.
        /// </summary>
        public static List<Stock> GetStocks(this IEnumerable<ComboItemModel> comboItems, double quantity, int storeId, DateTime date, User user, StoreDataContext db)
        {
            return db.ExecuteQuery<StockModel>(string.Format("SELECT 0 AS ServiceId, ProductId, CAST(SUM(Quantity) AS float) AS Quantity FROM (\n{0} \n) AS Stocks ( ProductId, Quantity ) GROUP BY ProductId",
                                                                              string.Join("\nUNION ALL\n", comboItems.Select(x =>
                                                                                                                                          string.Format("SELECT ProductId, {0} AS Quantity from Products WHERE ProductId = {1}",
                                                                                                                                                        x.Quantity * quantity,
                                                                                                                                                        x.ProductId)))
                                                   )).Select(x => new Stock
                                                   {
                                                       StoreId = storeId,
                                                       TypeId = (int)StockTypes.ComboOut,
                                                       ProductId = x.ProductId,
                                                       StockIn = 0,
                                                       StockOut = x.Quantity,
                                                       Price = 0.0M,
                                                       StaffId = user.UserId,
                                                       EnteredBy = user.Username,
                                                       EnteredOn = date
                                                   }).ToList();
        }

        /// <summary>
        /// Uses the shared DataContext for the formula expansion below.
        /// </summary>
        public static List<Stock> GetFormulaStocks(int formulaId, double qty, int storeId, DateTime date, User user)
        {
            return GetFormulaStocks(formulaId, qty, storeId, date, user, DataContext);
        }

        /// <summary>
        /// Scales each formula material by qty to get ProductionOut stocks. Unlike the other
        /// expanders this does not group, so a material listed twice in a formula yields two
        /// stocks.
        /// </summary>
        public static List<Stock> GetFormulaStocks(int formulaId, double qty, int storeId, DateTime date, User user, StoreDataContext db)
        {
            return db.ExecuteQuery<ProductFormulaMaterial>(string.Format("SELECT FormulaId, MaterialId, (Quantity * {0}) AS Quantity from ProductFormulaMaterials WHERE FormulaId = {1}", qty, formulaId)
                                                   ).Select(x => new Stock
                                                   {
                                                       StoreId = storeId,
                                                       TypeId = (int)StockTypes.ProductionOut,
                                                       ProductId = x.MaterialId,
                                                       StockIn = 0,
                                                       StockOut = x.Quantity,
                                                       Price = 0.0M,
                                                       StaffId = user.UserId,
                                                       EnteredBy = user.Username,
                                                       EnteredOn = date
                                                   }).ToList();
        }

        /// <summary>
        /// Keeps the last five digits of the id and turns the rest into letters with ToAlpha.
        /// 1234567 gives "M34567" (12 becomes M), 42 gives "A00042", and 123456789 gives
        /// "BVM56789".
        /// </summary>
        public static string GenerateReceiptNo(int id)
        {
            int groupSize = 5;
            // Zero-pads the id to seven digits, so the letter part always has at least two digits
            // to convert.
            var codeStr = id.ToString("0000000");
            long converted = Convert.ToInt64(codeStr.Substring(0, codeStr.Length - groupSize));
            return string.Format("{0}{1}", ToAlpha(converted), codeStr.Substring(codeStr.Length - groupSize));
        }

        /// <summary>
        /// Returns whole minutes elapsed since January 1 of the given year, followed by the current
        /// second as two digits. For example, 90 minutes and 7 seconds gives "9007". Math.Abs keeps
        /// the value positive if the clock is earlier than that date.
        /// </summary>
        public static string GetMinutesSince(int year = 2014)
        {
            var date = DateTime.Now;
            var dt = Convert.ToDateTime(string.Format("01/Jan/{0}", year));
            var ts = date.Subtract(dt);
            return string.Format("{0}{1:00}", (int)Math.Abs(ts.TotalMinutes), date.Second);
        }

        /// <summary>
        /// Several generators below return this same value, so codes generated within the same
        /// second are equal.
        /// </summary>
        public static string MinutesSince2014 { get { return GetMinutesSince(2014); } }
        public static string MinutesSince2017 { get { return GetMinutesSince(2017); } }

        public static string GenerateCode() { return MinutesSince2017; }
        public static string GenerateTransferCode(int originId, int destinationId, int pointOfSaleId, int index)
        {
            // Combines the two store ids with a base-36 time value offset by index and the
            // point-of-sale id in base 36. The index lets a batch of transfers made in the same
            // second differ. The Replace collapses a doubled hyphen, such as one produced when an
            // id is negative.
            return string.Format("T{0}-{1}-{2}{3}", originId, destinationId, ToBaseX((Convert.ToInt64(GetMinutesSince(2019)) + index), 36), ToBaseX(pointOfSaleId, 36)).Replace("--", "-");
        }

        public static string GenerateCouponCode() { return Utils.GetDateCode(); }
        public static string GenerateLoyaltyCode() { return MinutesSince2017; }
        /// <summary>
        /// Date as yyMMdd plus a four-digit daily counter, so todaysCount 7 gives a suffix of
        /// "-0007".
        /// </summary>
        public static string GeneratePatientCode(int todaysCount) { return string.Format("{0:yyMMdd}-{1:0000}", Now, todaysCount); }

        public static string GenerateLoanRef() { return MinutesSince2017; }

        public static string GenerateMarginRef() { return ToBaseX(Convert.ToInt64(Utils.GetDateCode()), 36).ToString(); }
        public static string GenerateJournalRef() { return Utils.GetDateCode(); }
        public static string GenerateOrderRef() { return Utils.GetDateCode(); }
        public static string GenerateLayAwayTag() { return Utils.GetDateCode(); }
        /// <summary>
        /// Precise only to the minute, so two appointments made for the same minute share a
        /// reference.
        /// </summary>
        public static string GenerateAppointmentRef(DateTime date) { return date.ToString("yyMMddHHmm"); }
        /// <summary>
        /// For a four-digit year, "yyy" prints the full year followed by a two-digit month, giving
        /// a six-digit id equal to year × 100 + month.
        /// </summary>
        public static int GeneratePayrollId(DateTime date) { return Convert.ToInt32(date.ToString("yyyMM")); }

        /// <summary>
        /// Returns monthly tax from monthly premium credits. Income is annualised, reduced by
        /// reliefs, taxed across the bands below, and the result is divided by 12.
        /// </summary>
        public static decimal CalculateTax(params StaffPremium[] allowances)
        {
            decimal allTax = 0;
            // Tax-type premiums are excluded from income so an existing tax line does not inflate
            // the base.
            var annualIncome = allowances.Where(x => x.PremiumId != (int)TaxAllowance.Tax).Sum(x => x.Credit) * 12;

            // Relief is 20% of annual income plus a fixed 200000, plus pension and 10% of housing
            // credits. The pension and housing terms use the monthly credits as given, without the
            // ×12. For example, 100000 a month in other premiums gives an annual income of 1200000
            // and relief of 440000.
            var relief =                
                (0.20M * annualIncome) +
                200000.0M + CalculatePension(allowances) +
                (0.1M * allowances.Where(x => x.PremiumId == (int)TaxAllowance.Housing).Sum(x => x.Credit));

            var amountToTax = annualIncome - relief;

            // When reliefs cover the whole income, a flat 10% of annual income applies instead of
            // the bands.
            if (amountToTax <= 0) allTax = 0.1M * annualIncome;

            //Calculation of Individual Income Tax.
            //Individual Income Tax is calculated as follows:
            //1. The first N300,000 is taxable at the rate of 7 percent.
            //2. The next N300,000 is taxable at the rate of 11 percent.
            //3. The next N500,000 is taxable at the rate of 15 percent.
            //4. The next N500,000 is taxable at the rate of 19 percent.
            //5. The next N1,600,000 is taxable at the rate of 21 percent.
            //6. The next N3,200,000 is taxable at the rate of 24 percent.
            else
            {
                // Each row holds a band width and its rate, applied in order to successive slices
                // of the taxable amount. Continuing the example, 760000 taxable gives 21000 +
                // 33000 + 0.15 × 160000 = 78000, which is 6500 a month.
                var brackets = new decimal[][]
                                   {
                                       new decimal[] {300000.0M, 0.07M},
                                       new decimal[] {300000.0M, 0.11M},
                                       new decimal[] {500000.0M, 0.15M},
                                       new decimal[] {500000.0M, 0.19M},
                                       new decimal[] {1600000.0M, 0.21M},
                                       new decimal[] {3200000.0M, 0.24M}
                                   };

                foreach (var bracket in brackets)
                {
                    var taxBracket = bracket[0];
                    var taxRate = bracket[1];
                    // Stops once the taxable remainder is used up.
                    if (!(amountToTax > 0)) break;

                    if (amountToTax > taxBracket)
                    {
                        allTax += taxRate * taxBracket;
                        amountToTax -= taxBracket;
                    }
                    else
                    {
                        allTax += taxRate * amountToTax;
                        break;
                    }
                }
            }

            return allTax/12;
        }

        /// <summary>
        /// Pension is 8% of credits whose PremiumId lies between Transport and Housing inclusive
        /// (premiums 1 and 2), so the enum values in that range decide what counts.
        /// </summary>
        public static decimal CalculatePension(params StaffPremium[] allowances)
        {
            return 0.08M * allowances.Where(x => x.PremiumId >= (int)TaxAllowance.Transport && x.PremiumId <= (int)TaxAllowance.Housing).Sum(x => x.Credit);
        }

        /// <summary>
        /// Parses "productId,quantity" pairs separated by '|', so "5,2|8,1.5" gives two items. A
        /// pair with only one value uses it for both fields, and an empty string throws
        /// FormatException.
        /// </summary>
        public static List<ComboItemModel> StringToCombo(string comboString)
        {
            return comboString.Split('|').Select(x =>
            {
                var item = new ComboItemModel();
                item.ProductId = Convert.ToInt32(x.Split(',').First());
                item.Quantity = Convert.ToDouble(x.Split(',').Last());
                return item;
            }).ToList();
        }

        /// <summary>
        /// Writes the format StringToCombo reads, with pairs joined by '|'.
        /// </summary>
        public static string ComboToString(List<ComboItemModel> combos)
        {
            var results = combos.Select(x => string.Format("{0},{1}", x.ProductId, x.Quantity));
            return string.Join("|", results);
        }

        /// <summary>
        /// Recalculates margin costs for the given ids in the fix mode (isFix true) on a background
        /// task. A null repo is resolved inside.
        /// </summary>
        public static void FixStocksMarginCostAsync(List<int> stockIds, GenericRepository repo = null)
        {
            UpdateStocksMarginCostsAsync(stockIds, repo, true);
        }

        /// <summary>
        /// Returns up to count stock ids chosen by the fix script, optionally limited to the given
        /// products.
        /// </summary>
        public static List<int> FetchStockIdsForFix(int count = 10, params int[] productIds)
        {
            return GetGenericRepository().GetList<int>(SqlFactory.GetFetchStockIdsForFixScript(count, productIds));
        }

        /// <summary>
        /// Fixes one stock synchronously on the caller's thread.
        /// </summary>
        public static void FixStocksMarginCost(int stockId, GenericRepository repo = null)
        {
            UpdateStockMarginCosts(stockId, repo, true);
        }

        /// <summary>
        /// Fetches ids on the caller's thread, then runs the fix in the background. The call
        /// returns before any stock is updated.
        /// </summary>
        public static void FixStocksMarginCostAsync(int count = 10, GenericRepository repo = null, params int[] productIds)
        {
            if (repo == null) repo = GetGenericRepository();
            var stockIds = repo.GetList<int>(SqlFactory.GetFetchStockIdsForFixScript(count, productIds));
            UpdateStocksMarginCostsAsync(stockIds, repo, true);
        }

        /// <summary>
        /// Each of these For* methods fetches the stock ids tied to one source record and hands
        /// them to the background updater. The updates run in normal mode, with isFix false.
        /// </summary>
        public static void UpdateStocksMarginCostForCountSessionAsync(int id, GenericRepository repo = null)
        {
            if (repo == null) repo = GetGenericRepository();
            var stockIds = repo.GetList<int>(SqlFactory.GetFetchStockIdsForCountSessionScript(id));
            UpdateStocksMarginCostsAsync(stockIds, repo);
        }

        public static void UpdateStocksMarginCostForTransfersAsync(IEnumerable<int> transferIds, GenericRepository repo = null)
        {
            if (repo == null) repo = GetGenericRepository();
            var stockIds = repo.GetList<int>(SqlFactory.GetFetchStockIdsForTransferScript(transferIds.ToArray()));
            UpdateStocksMarginCostsAsync(stockIds, repo);
        }

        /// <summary>
        /// The only synchronous For* variant, so it returns after every transfer stock has been
        /// updated.
        /// </summary>
        public static void UpdateStocksMarginCostForTransfers(IEnumerable<int> transferIds, GenericRepository repo = null)
        {
            if (repo == null) repo = GetGenericRepository();
            var stockIds = repo.GetList<int>(SqlFactory.GetFetchStockIdsForTransferScript(transferIds.ToArray()));
            UpdateStocksMarginCosts(stockIds, repo);
        }

        public static void UpdateStocksMarginCostForIncentiveAsync(int id, GenericRepository repo = null)
        {
            if (repo == null) repo = GetGenericRepository();
            var stockIds = repo.GetList<int>(SqlFactory.GetFetchStockIdsForIncentiveScript(id));
            UpdateStocksMarginCostsAsync(stockIds, repo);
        }

        public static void UpdateStocksMarginCostForProductionAsync(int id, GenericRepository repo = null)
        {
            if (repo == null) repo = GetGenericRepository();
            var stockIds = repo.GetList<int>(SqlFactory.GetFetchStockIdsForProductionScript(id));
            UpdateStocksMarginCostsAsync(stockIds, repo);
        }

        public static void UpdateStocksMarginCostForJournalAsync(int id, GenericRepository repo = null)
        {
            if (repo == null) repo = GetGenericRepository();
            var stockIds = repo.GetList<int>(SqlFactory.GetFetchStockIdsForJournalScript(id));
            UpdateStocksMarginCostsAsync(stockIds, repo);
        }

        /// <summary>
        /// Starts the update with Task.Run and does not wait. Exceptions stay on the discarded task
        /// and never reach the caller. The ids are enumerated on the background thread.
        /// </summary>
        public static void UpdateStocksMarginCostsAsync(IEnumerable<int> stockIds, GenericRepository repo = null, bool isFix = false)
        {
            Task.Run(() => {
                UpdateStocksMarginCosts(stockIds, repo, isFix);
            });
        }

        /// <summary>
        /// Splits ids with BatchStockIds and starts one task per batch. The batches run
        /// concurrently with no ordering, and all share one repository.
        /// </summary>
        static void UpdateStocksMarginCostsInBatchesAsync(IEnumerable<int> stockIds, int batchSize, GenericRepository repo = null, bool isFix = false)
        {
            if (repo == null) repo = GetGenericRepository();

            // Partition the stockIds into batches
            var batches = BatchStockIds(stockIds, batchSize);

            // Process each batch asynchronously
            foreach (var batch in batches)
            {
                Task.Run(() => {
                    UpdateStocksMarginCosts(batch, repo, isFix);
                });
            }
        }

        /// <summary>
        /// Groups ids by index / batchSize: 25 ids with size 10 give batches of 10, 10 and 5. Each
        /// batch is lazy and is enumerated inside its own task. A batchSize of zero throws
        /// DivideByZeroException when the batches are enumerated.
        /// </summary>
        static void UpdateStocksMarginCostsInBatchesAsync(IEnumerable<int> stockIds, GenericRepository repo = null, bool isFix = false, int batchSize = 10)
        {
            if (repo == null) repo = GetGenericRepository();
            var batches = stockIds.Select((id, index) => new { id, index }).GroupBy(x => x.index / batchSize).Select(g => g.Select(x => x.id)); 

            // Process each batch asynchronously
            foreach (var batch in batches)
            {
                Task.Run(() => {
                    UpdateStocksMarginCosts(batch, repo, isFix);
                });
            }
        }

        /// <summary>
        /// Processes ids one after another on the current thread with a single repository, so each
        /// stock finishes before the next begins.
        /// </summary>
        static void UpdateStocksMarginCosts(IEnumerable<int> stockIds, GenericRepository repo = null, bool isFix = false)
        {
            if (repo == null) repo = GetGenericRepository();
            foreach (var stockId in stockIds)
            {
                UpdateStockMarginCosts(stockId, repo, isFix);
            }
        }
    }
}
