/*
 * Static helpers used across the library. They cover comma-separated and list forms of
 * journal-type and sync-object enum values, text cleanup for URL-style keys, and the
 * pipe-delimited text form of pending refund items. They also build short numeric codes from the
 * clock, produce and check five-character scan device codes made of a three-digit key plus a
 * two-digit suffix, and locate the shared store configuration file. Every property rebuilds its
 * value on each access, so callers get a new list or string they can change freely.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ValbeVan.Common;

namespace ValbeVan.Objects
{
    public static class Tools
    {
        public const string CloudServiceTopic = "garritro-cloud-service";

        public static string StockInTypes
        {
            get
            {
                // Joins the numeric values of ten journal types with commas and no trailing comma,
                // producing text such as "3,5,7".
                return string.Format("{0},", (int)JournalTypes.StockTransferIn)
                       + string.Format("{0},", (int)JournalTypes.Purchase)
                       + string.Format("{0},", (int)JournalTypes.StockCount)
                       + string.Format("{0},", (int)JournalTypes.StockReturn)
                       + string.Format("{0},", (int)JournalTypes.StockReset)
                       + string.Format("{0},", (int)JournalTypes.Refund)
                       + string.Format("{0},", (int)JournalTypes.Cancellation)
                       + string.Format("{0},", (int)JournalTypes.WriteOff)
                       + string.Format("{0},", (int)JournalTypes.ConsignmentStockReturn)
                       + string.Format("{0}", (int)JournalTypes.AdjustmentIn);
            }
        }

        public static string StockOutTypes
        {
            get
            {
                // Appends three return types to the no-refund list, adding a comma between the two
                // parts because StockOutNoRefundTypes has no trailing comma.
                return StockOutNoRefundTypes + ","
                       + string.Format("{0},", (int)JournalTypes.Return)
                       + string.Format("{0},", (int)JournalTypes.ServedReturn)
                       + string.Format("{0}", (int)JournalTypes.UnservedReturn);
            }
        }

        public static string StockOutNoRefundTypes
        {
            get
            {
                // Twelve journal types joined by commas; the last entry has no trailing comma, and
                // StockOutTypes relies on that when it appends.
                return string.Format("{0},", (int)JournalTypes.Sales)
                       + string.Format("{0},", (int)JournalTypes.StockTransferOut)
                       + string.Format("{0},", (int)JournalTypes.Production)
                       + string.Format("{0},", (int)JournalTypes.Wastage)
                       + string.Format("{0},", (int)JournalTypes.WastageAppendage)
                       + string.Format("{0},", (int)JournalTypes.CanceledStockItemVoid)
                       + string.Format("{0},", (int)JournalTypes.Supply)
                       + string.Format("{0},", (int)JournalTypes.DeliveryNote)
                       + string.Format("{0},", (int)JournalTypes.Invoice)
                       + string.Format("{0},", (int)JournalTypes.ConsignmentStockSupply)
                       + string.Format("{0},", (int)JournalTypes.AdjustmentOut)
                       + string.Format("{0}", (int)JournalTypes.SalesQuotation);
            }
        }

        /// <summary>
        /// A list of all Function keys that will appear in a sales window
        /// 24 keys
        /// 12 function keys: f1 to f12,
        /// 12 shortcut keys: up, down, tab, capital, leftshift, rightshift, back, right, left, space, lwin, rwin
        /// </summary>
        public static List<string> FNKeys
        {
            get
            {
                // The list is rebuilt on every read, so changing it does not affect later callers.
                return "f1,f2,f3,f4,f5,f6,f7,f8,f9,f10,f11,f12,up,down,tab,capital,leftshift,rightshift,back,right,left,space,lwin,rwin".Split(',').ToList();
            }
        }

        public static List<HealthRecordType> HistoryRecords
        {
            // Returns a new six-item list on each access.
            get { return new List<HealthRecordType> { HealthRecordType.CreateField, HealthRecordType.Create, HealthRecordType.Alter, HealthRecordType.Modify, HealthRecordType.Invalidate, HealthRecordType.Save }; }
        }

        public static string RefundsToString(List<SimpleRefundItem> items)
        {
            // Joins each item's slash-separated text with '|'. An empty list gives an empty
            // string, which StringToRefunds turns back into an empty list.
            return string.Join("|", items.Select(x => x.Serialize()));
        }

        /// <summary>
        /// Empty entries are skipped, so an empty string gives an empty list.
        /// </summary>
        public static List<SimpleRefundItem> StringToRefunds(string data)
        {
            // Each piece must split into at least four slash-separated fields with a parsable
            // price and quantity, or the SimpleRefundItem constructor throws. A null data string
            // throws before any splitting.
            return data.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => new SimpleRefundItem(x)).ToList();
        }

        public static string Truncate(string id)
        {
            string value = id;
            // Needs a digit string of at least three characters, or one half is empty and
            // Convert.ToInt64 throws.
            int split = value.Length / 2;
            string firstHalf = value.Substring(0, split);
            // The character at the split point is skipped. For example, "123456" splits at 3 into
            // "123" and "56", and the result is "179".
            string secondHalf = value.Substring(split + 1);
            return (Convert.ToInt64(firstHalf) + Convert.ToInt64(secondHalf)).ToString();
        }

        public static string DateCode
        {
            get
            {
                // Turns the current file-time tick count into a shorter numeric string by adding
                // its two halves, so the code changes as the clock moves.
                return Truncate(DateTime.Now.ToFileTime().ToString());
            }
        }

        public static string StripHTML(string htmlString)
        {
            string pattern = @"<[^>]*>";
            // Removes anything shaped like a tag, then "&nbsp;", then trims. For example,
            // "<b>Hi</b>&nbsp;" becomes "Hi".
            return Regex.Replace(htmlString, pattern, string.Empty).Replace("&nbsp;", string.Empty).Trim();
        }

        public static string StripSymbols(string xString)
        {
            // The character class removes ; \ / : * ? " < > | & and the apostrophe; the chained
            // Replace calls then also remove + . , ( ) { } and #.
            string pattern = @"[;\\\\/:*?""<>|&']";
            Regex rx = new Regex(pattern);

            return rx.Replace(xString, string.Empty).Replace("+", string.Empty)
                                                    .Replace(".", string.Empty)
                                                    .Replace("'", string.Empty)
                                                    .Replace(",", string.Empty)
                                                    .Replace("/", string.Empty)
                                                    .Replace("'", string.Empty)
                                                    .Replace("(", string.Empty)
                                                    .Replace(")", string.Empty)
                                                    .Replace("{", string.Empty)
                                                    .Replace("}", string.Empty)
                                                    .Replace(@"\", string.Empty)
                                                    .Replace("#", string.Empty)
                                                    .Replace("*", string.Empty);
        }

        public static string GetUniqueKey(string txt)
        {
            // Symbols are stripped, spaces become hyphens, and a single pass collapses pairs of
            // hyphens before lowercasing. For example, "Hello, World (New)" becomes
            // "hello-world-new". Three spaces in a row become two hyphens, because the replacement
            // is applied only once.
            return StripHTML(StripSymbols(txt)).Replace(" ", "-").Replace("--", "-").ToLower();
        }

        public static string SettingsBasePath
        {
            // Folder under the machine-wide application data directory that holds the shared
            // configuration file.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValbeVan"); }
        }

        public static ConfigFile ConfigFile
        {
            // Each access creates a new ConfigFile pointing at config.stf, so every Get reads the
            // file again.
            get { return new ConfigFile(SettingsBasePath, "config.stf"); }
        }

        public static List<JournalTypes> SalesJournalTypes
        {
            get
            {
                return new List<JournalTypes>
                    {
                        JournalTypes.Sales,
                        JournalTypes.Invoice,
                        JournalTypes.Cancellation,
                        JournalTypes.Return
                    };
            }
        }

        public static List<JournalTypes> RefundJournalTypes
        {
            get
            {
                return new List<JournalTypes>
                    {
                        JournalTypes.StockTransferOut,
                        JournalTypes.ConsignmentStockSupply,
                        JournalTypes.CanceledStockItemVoid,
                    };
            }
        }

        public static string SalesJournalTypesString
        {
            // Numeric values joined by commas, for example "1,2,3,4" when the four enums have
            // those values.
            get { return string.Join(",", SalesJournalTypes.Select(x => (int) x)); }
        }

        public static string RefundJournalTypesString
        {
            get { return string.Join(",", RefundJournalTypes.Select(x => (int)x)); }
        }

        public static bool IsValidateScanDeviceCode(string code)
        {
            // A valid code is five characters long: a three-character numeric key followed by the
            // suffix that GetScanDeviceCode produces for it.
            if (code.Length != 5) { return false; }
            double parsedKey;
            if (!double.TryParse(code.Substring(0, 3), out parsedKey)) { return false; }
            // Recomputes the code from the key and compares the whole string. For example, "10055"
            // is valid and "10056" is not.
            return GetScanDeviceCode(code.Substring(0, 3)) == code;
        }

        public static string GetScanDeviceCode()
        {
            // Random.Next excludes its upper bound, so keys range from 100 to 998.
            return GetScanDeviceCode(new Random().Next(100, 999).ToString());
        }

        public static string GetScanDeviceCode(string key)
        {
            if (key.Length != 3)
            {
                throw new ArgumentOutOfRangeException("key", @"Key must be exactly 3 characters long");
            }

            double factor = Convert.ToDouble(key);
            factor *= 384;
            factor += 32;
            factor *= 3;
            factor *= 9;
            factor *= 33;
            factor += 39243;

            string value = factor.ToString();
            // The last two digits of the computed value become the suffix. For key "100" the value
            // is 34282155, which gives the code "10055".
            return key + value.Substring(value.Length - 2);
        }

        public static List<int> GetSpecialDownloadSyncObjects()
        {
            // ItemDepartments appears here and in both clearing lists below; each list is returned
            // as plain integers.
            return new List<SyncObject>
                {
                   SyncObject.DefaultPrices,
                   SyncObject.PriceProfilesItems,
                   SyncObject.Staff,
                   SyncObject.DiscountSetup,
                   SyncObject.ItemDepartments,
                   SyncObject.ConfigMaster
                }.ConvertAll(x => (int)x);
        }

        public static List<int> GetSyncObjectsToClearInCloudDB()
        {
            return new List<SyncObject>
                {
                   SyncObject.Requests,
                   SyncObject.ItemDepartments,
                }.ConvertAll(x => (int)x);
        }

        public static List<int> GetSyncObjectsToClearInLocalDB()
        {
            // Returns the integer values of the sync objects to clear in the local database.
            return new List<SyncObject>
                {
                    SyncObject.Customer,
                    SyncObject.Items,
                    SyncObject.PriceProfiles,
                    SyncObject.CategoryMaster,
                    SyncObject.BrandMaster,
                    SyncObject.SupplierMaster,
                    SyncObject.Regions,
                    SyncObject.Territories,
                    SyncObject.Areas,
                    SyncObject.Outlets,
                    SyncObject.Journals,
                    SyncObject.SupplyStores,
                    SyncObject.Units,
                    SyncObject.Countries,
                    SyncObject.PaymentTypes,
                    SyncObject.PettyCashTypes,
                    SyncObject.Currencies,
                    SyncObject.Banks,
                    SyncObject.Taxes,
                    SyncObject.Promotions,
                    SyncObject.Coupons,
                    SyncObject.ItemDepartments,
                    SyncObject.BusinessStructures,
                    SyncObject.Others,
                    SyncObject.GradeMaster,
                    SyncObject.LevelMaster,
                    SyncObject.UserGroups,
                    SyncObject.PettyCash,
                    SyncObject.SupplierItems,
                    SyncObject.Specifications,
                    SyncObject.Terminals,
                    SyncObject.Printers,
                    SyncObject.Devices
                }.ConvertAll(x => (int)x);
        }

        /// <summary>
        /// Gets the Complete exception message together with the inner excpetions
        /// </summary>
        public static string GetAllExceptionMessage(Exception ex)
        {
            var msg = ex.Message;
            if (ex.InnerException != null)
            {
                // Nests recursively, so a chain of A wrapping B wrapping C gives "A \n[INNER: B
                // \n[INNER: C]]".
                msg += string.Format(" \n[INNER: {0}]", GetAllExceptionMessage(ex.InnerException));
            }
            return msg;
        }
    }
}
