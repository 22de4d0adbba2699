/*
 * Static helpers with no shared state; every property builds a fresh string or list on each
 * access. One group turns sets of enum values into comma-separated integer codes for journal
 * types, sales and refunds. Another gives lists of sync objects, key names and health record
 * types. The rest serialize refund items to a '|'-joined string and back, derive numeric file and
 * device codes, clean text into keys, flatten exception chains and format invoice item
 * descriptions.
 */
using ValbeVan.Common.Desktop.Models;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace ValbeVan.Common.Desktop.Utilities
{
    public static class Tools
    {
        public const string CloudServiceTopic = "sbt-cloud-service";
        #region Journal & Ledger
        /// <summary>
        /// Comma-separated integer codes, mixing one General value with JournalTypes values. The
        /// string has no trailing comma because the last item has none.
        /// </summary>
        public static string StockInTypes
        {
            get
            {
                return "" +
                           $"{(int)General.Balance}," +
                           $"{(int)JournalTypes.Purchase}," +
                           $"{(int)JournalTypes.SalesReturn}," +
                           $"{(int)JournalTypes.Receive}," +
                           $"{(int)JournalTypes.Adjustment}," +
                           $"{(int)JournalTypes.POSDeleteRefund}," +
                           $"{(int)JournalTypes.ReturnFromCustomer}," +
                           $"{(int)JournalTypes.ReceiveReturn}," +
                           $"{(int)JournalTypes.POSDelete}," +
                           $"{(int)JournalTypes.Requisition}," +
                           $"{(int)JournalTypes.Settlement}";
            }
        }
        /// <summary>
        /// Extends StockOutNoRefundTypes with three more codes, so every code in that property is
        /// also part of this one.
        /// </summary>
        public static string StockOutTypes
        {
            get
            {
                return StockOutNoRefundTypes + "," +
                    $"{(int)JournalTypes.POSClearCard}," +
                    $"{(int)JournalTypes.POSLost}," +
                    $"{(int)JournalTypes.PurchaseReturn}";
            }
        }
        public static string StockOutNoRefundTypes
        {
            get
            {
                return "" +
                           $"{(int)JournalTypes.Sales}," +
                           $"{(int)JournalTypes.Issue}," +
                           $"{(int)JournalTypes.IssueReturn}," +
                           $"{(int)JournalTypes.Dispatch}," +
                           $"{(int)JournalTypes.Withdrawal}," +
                           $"{(int)JournalTypes.WithdrawalReturn}," +
                           $"{(int)JournalTypes.Recharge}," +
                           $"{(int)JournalTypes.POSLostForever}," +
                           $"{(int)JournalTypes.POSNew}," +
                           $"{(int)JournalTypes.POSNewRefund}," +
                           $"{(int)JournalTypes.SettlementSplit}," +
                           $"{(int)JournalTypes.CreditPayment}," +
                           $"{(int)General.Loss}";
            }
        }
        #endregion

        #region FNKeys
        /// <summary>
        /// Key names split on commas; a new list is returned on each access, so callers may modify
        /// it freely.
        /// </summary>
        public static List<string> FNKeys
        {
            get
            {
                return "f1,f2,f3,f4,f5,f6,f7,f8,f9,f10,f11,f12,up,down,tab,capital,leftshift,rightshift,back,right,left,space,lwin,rwin".Split(new char[] { ',' }).ToList();
            }
        }
        #endregion

        #region Lists
        public static List<HealthRecordType> HistoryRecords
        {
            // A fixed list of the six history-type HealthRecordType values.
            get { return new List<HealthRecordType> { HealthRecordType.MedicalCondition, HealthRecordType.MedicalHistory, HealthRecordType.PersonaHistory, HealthRecordType.SocialHistory, HealthRecordType.SurgicalHistory, HealthRecordType.VaccinationHistory }; }
        }
        #endregion


        #region Refund Methods
        /// <summary>
        /// Joins each item's Serialize() output with '|', the same separator that StringToRefunds
        /// splits on. An empty list gives an empty string.
        /// </summary>
        public static string RefundsToString(List<SimpleRefundItem> items)
        {
            return string.Join("|", items.Select(x => x.Serialize()));
        }
        /// <summary>
        /// Empty entries are skipped, so an empty string gives an empty list. A null input throws.
        /// </summary>
        public static List<SimpleRefundItem> StringToRefunds(string data)
        {
            return data.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => new SimpleRefundItem(x)).ToList();
        }
        #endregion

        #region File Codes
        /// <summary>
        /// Adds the number before the midpoint to the number after it, dropping the middle
        /// character. For "123456", half is 3, so "123" + "56" = 179 and '4' is dropped. For
        /// "12345", half is 2, giving "12" + "45" = 57. Both halves must parse as Int64, so a
        /// one-character id throws on the empty left part.
        /// </summary>
        public static string Truncate(string id)
        {
            var half = id.Length / 2;
            return (Convert.ToInt64(id.Substring(0, half)) + Convert.ToInt64(id.Substring(half + 1))).ToString();
        }
        public static string DateCode
        {
            // ToFileTime gives the current local time as a long count of 100-nanosecond ticks,
            // whose digits are then folded by Truncate. The value changes from call to call.
            get { return Truncate(System.DateTime.Now.ToFileTime().ToString()); }
        }
        #endregion

        public static string StripHTML(string htmlString)
        {
            // Removes anything from '<' to the next '>', then the literal "&nbsp;", then trims the
            // ends. For example, "<b>Hi</b>&nbsp;" becomes "Hi".
            string pattern = @"<[^>]*>";
            return Regex.Replace(htmlString, pattern, string.Empty).Replace("&nbsp;", string.Empty).Trim();
        }
        public static string StripSymbols(string xString)
        {
            // The regex removes ; \ / : * ? " < > | & and ', and the chained Replace calls then
            // remove + . , ( ) { } and #. For example, "a.b(c)" becomes "abc".
            return new Regex(@"[;\\\/:*?""<>|&']")
              .Replace(xString, string.Empty)
              .Replace("+", string.Empty)
              .Replace(".", string.Empty)
              .Replace("'", string.Empty)
              .Replace(",", string.Empty)
              .Replace("/", string.Empty)
              .Replace("'", string.Empty)
              .Replace("(", string.Empty)
              .Replace(")", string.Empty)
              .Replace("{", string.Empty)
              .Replace("}", string.Empty)
              .Replace("\\", string.Empty)
              .Replace("#", string.Empty)
              .Replace("*", string.Empty);
        }
        public static string GetUniqueKey(string txt)
        {
            // StripSymbols runs first and has already removed '<', '>' and '&', so StripHTML
            // mainly trims here. Spaces then become hyphens and the result is lower-cased. For
            // example, "Tom's Shop" becomes "toms-shop".
            return StripHTML(StripSymbols(txt)).Replace(" ", "-").Replace("--", "-").ToLower();
        }
        public static List<JournalTypes> SalesJournalTypes
        {
            get
            {
                return new List<JournalTypes> { JournalTypes.Sales, JournalTypes.POSNew, JournalTypes.ReturnFromCustomer, JournalTypes.POSClearCard };
            }
        }
        public static List<JournalTypes> RefundJournalTypes
        {
            get
            {
                return new List<JournalTypes> { JournalTypes.Issue, JournalTypes.POSNewRefund, JournalTypes.WithdrawalReturn };
            }
        }
        public static string SalesJournalTypesString
        {
            get
            {
                // Integer codes of SalesJournalTypes joined by commas, in list order.
                return string.Join(",", Tools.SalesJournalTypes.Select(x => (int)x));
            }
        }
        public static string RefundJournalTypesString
        {
            get
            {
                return string.Join(",", Tools.RefundJournalTypes.Select(x => (int)x));
            }
        }

        #region Device Code

        /// <summary>
        /// A valid code is five characters: a three-character numeric key followed by the two check
        /// digits that GetScanDeviceCode derives from that key.
        /// </summary>
        public static bool IsValidateScanDeviceCode(string code)
        {
            if (code.Length != 5) { return false; }
            double parsedKey;
            if (!double.TryParse(code.Substring(0, 3), out parsedKey)) { return false; }
            return GetScanDeviceCode(code.Substring(0, 3)) == code;
        }
        public static string GetScanDeviceCode()
        {
            // Random.Next's upper bound is exclusive, so keys run from 100 to 998.
            return GetScanDeviceCode(new Random().Next(100, 999).ToString());
        }
        /// <summary>
        /// Appends the last two digits of ((key*384+32)*3*9*33)+39243. For key "100": 38400, 38432,
        /// 115296, 1037664, 34242912, 34282155, so the code is "10055".
        /// </summary>
        public static string GetScanDeviceCode(string key)
        {
            if (key.Length != 3) { throw new ArgumentOutOfRangeException("key", "Key must be exactly 3 characters long"); }
            var num = Convert.ToDouble(key);
            num = num * 384;
            num = num + 32;
            num = num * 3;
            num = num * 9;
            num = num * 33;
            num = num + 39243;
            var val = num.ToString();
            return key + val.Substring(val.Length - 2);
        }
        #endregion

        #region SyncObjects
        public static List<int> GetSpecialDownloadSyncObjects()
        {
            // Each helper here converts its SyncObject list to the enum's integer values and
            // builds the list anew on every call.
            return new List<SyncObject> { SyncObject.AmendmentHeaders, SyncObject.MerchantsStore, SyncObject.StoresStore, SyncObject.SettingsStore, SyncObject.StockItemsStore, SyncObject.ItemsLocationsStore }.Select(x => (int)x).ToList();
        }
        public static List<int> GetSyncObjectsToClearInCloudDB()
        {
            return new List<SyncObject> { SyncObject.JournalsStore, SyncObject.StockItemsStore }.Select(x => (int)x).ToList();
        }
        public static List<int> GetSyncObjectsToClearInLocalDB()
        {
            return new List<SyncObject> { SyncObject.CategoriesStore,SyncObject.ChannelsStore, SyncObject.CurrenciesStore, SyncObject.CustomersStore, SyncObject.FixtureOutletPaths, SyncObject.InventoriesStore, SyncObject.InventoryFixtures, SyncObject.InventoryOutlets, SyncObject.InventoryPackings, SyncObject.InventoryTillProducts, SyncObject.IssueOrdersContacts, SyncObject.ItemsStore, SyncObject.LedgersStore, SyncObject.LedgersSubStore, SyncObject.OrderHeaders, SyncObject.OrderLines, SyncObject.PaymentsStore, SyncObject.PricesStore, SyncObject.ReceiptsStore, SyncObject.ReturnsStore, SyncObject.SalesStore, SyncObject.StockItemsStore, SyncObject.SuppliersStore, SyncObject.StockHistories, SyncObject.CreditSales, SyncObject.TrialCloses, SyncObject.PriceMarkHistories, SyncObject.ProductMarginHistories, SyncObject.UserAttendances, SyncObject.UsersStore, SyncObject.VouchersStore, SyncObject.WarehousesStore, SyncObject.ZonesStore }.Select(x => (int)x).ToList();
        }
        #endregion

        public static string GetAllExceptionMessage(Exception ex)
        {
            // Recurses through InnerException, nesting each message. A chain A, B, C gives "A
            // \n[INNER: B \n[INNER: C]]".
            var result = ex.Message;
            if (ex.InnerException != null)
            {
                result += $" \n[INNER: {GetAllExceptionMessage(ex.InnerException)}]";
            }
            return result;
        }
        public static string PadInvoiceItemDescription(Data.InvoiceItemView x)
        {
            // CurrentLocation wins over ShopLocation, and both are labelled "Shop"; the warehouse
            // is appended when present. Description "Pen", empty CurrentLocation, ShopLocation
            // "A1" and WarehouseLocation "W2" give "Pen | (Shop: A1) | (WH: W2)".
            return x.Description + (string.IsNullOrEmpty(x.CurrentLocation) ? (string.IsNullOrEmpty(x.ShopLocation) ? "" : " | (Shop: " + x.ShopLocation + ")") : " | (Shop: " + x.CurrentLocation + ")") + (string.IsNullOrEmpty(x.WarehouseLocation) ? "" : " | (WH: " + x.WarehouseLocation + ")");
        }
    }
}
