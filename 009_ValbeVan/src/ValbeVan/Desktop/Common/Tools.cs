/*
 * Static helpers for the desktop app: comma-separated id lists of journal and sync types, string
 * cleanup and key building, and scan device check codes. It also provides exception and
 * description formatting and a text format for refund items delimited by '/' and '|'. Plain
 * settings classes for email and store backups sit alongside, with BackupLocation classifying each
 * configured path. Tools' list properties build a new list on each read.
 */
using ValbeVan.Common;
using ValbeVan.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValbeVan.Desktop.Common
{
	public static class Tools
	{
		public const string CloudServiceTopic = "garritro-cloud-service";
		/// <summary>
		/// Numeric values of the stock-in journal types, joined by commas with no spaces, ready to
		/// place in an id list.
		/// </summary>
		public static string StockInTypes
		{
			get
			{
				return $"{(int)JournalTypes.StockIn}," +
					$"{(int)JournalTypes.ConsignmentIn}," +
					$"{(int)JournalTypes.Transfer},"
					+ $"{(int)JournalTypes.StockTake}," +
					$"{(int)JournalTypes.PriceChange}," +
					$"{(int)JournalTypes.BuildUp}," +
					$"{(int)JournalTypes.UnitCanceled}," +
					$"{(int)JournalTypes.ReceipementOf}," +
					$"{(int)JournalTypes.AddedInIBT},"
					+ $"{(int)JournalTypes.ConsignmentReceipt}";
			}
		}

		/// <summary>
		/// Extends StockOutNoRefundTypes with delivery notes, cash refunds and cancel-all; the
		/// explicit comma joins the two parts.
		/// </summary>
		public static string StockOutTypes
		{
			get
			{
				return StockOutNoRefundTypes + "," +
					$"{(int)JournalTypes.DeliveryNote}," +
					$"{(int)JournalTypes.CashRefund},"
					+ $"{(int)JournalTypes.CancelAll}";
			}
		}

		public static string StockOutNoRefundTypes
		{
			get
			{
				return $"{(int)JournalTypes.Sale}," +
						$"{(int)JournalTypes.Refund}," +
						$"{(int)JournalTypes.ConsignmentAccount}," +
						$"{(int)JournalTypes.ItemReturn}," +
						$"{(int)JournalTypes.StoreReturn}," +
						$"{(int)JournalTypes.Waste}," +
						$"{(int)JournalTypes.Cancellations},"
						+
						$"{(int)JournalTypes.ConsignmentOut}," +
						$"{(int)JournalTypes.Kassa}," +
						$"{(int)JournalTypes.Breakages}," +
						$"{(int)JournalTypes.CashRefundament}," +
						$"{(int)JournalTypes.ConsignmentReturn}";
			}
		}
		/// <summary>
		/// Twenty-four lower-case key names, split from one comma-separated literal on each read.
		/// </summary>
		public static List<string> FNKeys
		{
			get
			{
				return "f1,f2,f3,f4,f5,f6,f7,f8,f9,f10,f11,f12,up,down,tab,capital,leftshift,rightshift,back,right,left,space,lwin,rwin".Split(',').ToList();
			}
		}

		public static List<HealthRecordType> HistoryRecords
		{
			get
			{
				return new List<HealthRecordType>()
				{
					HealthRecordType.DirectSale,
					HealthRecordType.Breakage,
					HealthRecordType.Kassa,
					HealthRecordType.Waste,
					HealthRecordType.Recipe,
					HealthRecordType.Returnable
				};
			}
		}

		/// <summary>
		/// Export refunds to a string -> [Code]/[Description]/[Price]/[Quantity]|...
		/// </summary>
		public static string RefundsToString(List<SimpleRefundItem> items)
		{
			// Each item becomes Code/Description/Price/Quantity, and items are joined by '|'. An
			// empty list gives an empty string.
			return string.Join("|", items.Select(x => x.Serialize()));
		}

		public static List<SimpleRefundItem> StringToRefunds(string data)
		{
			// Empty entries are skipped, so an empty string gives an empty list.
			return data.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => new SimpleRefundItem(x)).ToList();
		}

		/// <summary>
		/// Adds the integer before the midpoint to the integer after the midpoint character; for
		/// example, "12345" gives 12 + 45 = 57. Both parts must be numeric, or Convert.ToInt64
		/// throws.
		/// </summary>
		public static string Truncate(string id)
		{
			int split = id.Length / 2;
			return (Convert.ToInt64(id.Substring(0, split)) + Convert.ToInt64(id.Substring(split + 1))).ToString();
		}

		public static string DateCode
		{
			get
			{
				// Feeds the current time, as a Windows file-time number, into Truncate, giving a
				// shorter numeric code.
				return Truncate(DateTime.Now.ToFileTime().ToString());
			}
		}

		/// <summary>
		/// Removes anything between '&lt;' and the next '&gt;', then removes "&amp;nbsp;" and
		/// trims. Other entities are left as they are.
		/// </summary>
		public static string StripHTML(string htmlString)
		{
			string result = Regex.Replace(htmlString, @"<[^>]*>", String.Empty);
			result = result.Replace("&nbsp;", String.Empty).Trim();
			return result;
		}

		public static string StripSymbols(string xString)
		{
			// The pattern removes ; \ / : * ? " < > | & and the apostrophe. The chained Replace
			// calls then remove + . , ( ) { } and #.
			Regex propReg = new Regex("[;\\\\/:*?\"<>|&']");

			xString = propReg.Replace(xString, string.Empty).Replace("+", string.Empty)
				.Replace(".", string.Empty).Replace("'", string.Empty).Replace(",", string.Empty)
				.Replace("/", string.Empty).Replace("'", string.Empty).Replace("(", string.Empty)
				.Replace(")", string.Empty).Replace("{", string.Empty).Replace("}", string.Empty)
				.Replace(@"\", string.Empty).Replace("#", string.Empty).Replace("*", string.Empty);

			return xString;
		}

		public static string GetUniqueKey(string txt)
		{
			// Symbols are removed first, then spaces become hyphens, double hyphens are collapsed,
			// and the result is lower-cased: "Red & Blue Shirt" gives "red-blue-shirt".
			return StripHTML(StripSymbols(txt)).Replace(" ", "-").Replace("--", "-").ToLower();
		}

		public static List<JournalTypes> SalesJournalTypes
		{
			get
			{
				return new List<JournalTypes>
				{
					JournalTypes.Sale, 
					JournalTypes.Kassa, 
					JournalTypes.UnitCanceled, 
					JournalTypes.DeliveryNote
				};
			}
		}

		public static List<JournalTypes> RefundJournalTypes
		{
			get
			{
				return new List<JournalTypes>
				{
					JournalTypes.Refund, 
					JournalTypes.Breakages,  
					JournalTypes.Waste
				};
			}
		}

		public static string SalesJournalTypesString
		{
			get { return string.Join(",", SalesJournalTypes.Select(x => (int)x)); }
		}

		public static string RefundJournalTypesString
		{
			get { return string.Join(",", RefundJournalTypes.Select(x => (int)x)); }
		}

		/// <summary>
		/// A valid code is five characters whose first three parse as a number and whose last two
		/// equal the check digits that GetScanDeviceCode derives from them.
		/// </summary>
		public static bool IsValidateScanDeviceCode(string code)
		{
			if (code.Length != 5) return false;
			if (!double.TryParse(code.Substring(0, 3), out _)) return false;
			return GetScanDeviceCode(code.Substring(0, 3)) == code;
		}

		public static string GetScanDeviceCode()
		{
			// Random.Next excludes its upper bound, so keys run from 100 to 998.
			return GetScanDeviceCode(new Random().Next(100, 999).ToString());
		}

		public static string GetScanDeviceCode(string key)
		{
			if (key.Length != 3)
			{
				throw new ArgumentOutOfRangeException("key", "Key must be exactly 3 characters long");
			}

			double factor = Convert.ToDouble(key);
			factor = factor * 384d + 32d;
			factor *= 3;
			factor *= 9;
			factor *= 33;
			factor += 39243;
			string val = factor.ToString();
			return key + val.Substring(val.Length - 2);
		}

		/// <summary>
		/// Numeric SyncObject values, returned as a new list of ints on each call.
		/// </summary>
		public static List<int> GetSpecialDownloadSyncObjects()
		{
			return new List<SyncObject>
			{
				SyncObject.QuickSalesSettings, SyncObject.MobileDevice,
				SyncObject.MobileSalesProfile, SyncObject.CloudQrModels, 
				SyncObject.AccountServerRequest, SyncObject.DashboardMessages
			}.Select(x => (int)x).ToList();
		}

		public static List<int> GetSyncObjectsToClearInCloudDB()
		{
			return new List<SyncObject> { SyncObject.LicenseActivations, SyncObject.AccountServerRequest }.Select(x => (int)x).ToList();
		}

		public static List<int> GetSyncObjectsToClearInLocalDB()
		{
			return new List<SyncObject>
			{
				SyncObject.Number, SyncObject.Category, SyncObject.Type, SyncObject.Provider, 
				SyncObject.Store, SyncObject.PriceGroup, SyncObject.Workstation,
				SyncObject.Item, SyncObject.Price, SyncObject.Box, SyncObject.Location, SyncObject.ConsignmentSetting,
				SyncObject.Journal, SyncObject.JournalEntry, SyncObject.Crate, SyncObject.CrateItem,
				SyncObject.Status, SyncObject.Staff, SyncObject.Barcode, 
				SyncObject.Category2, SyncObject.Category3, SyncObject.AccountServerRequest, SyncObject.VATGroup,
				SyncObject.ItemGroup, SyncObject.RawPricePivot, SyncObject.Pivot, SyncObject.MinMaxHint,
				SyncObject.Customer, SyncObject.Supplier, SyncObject.Invoice, SyncObject.InvoiceItem,
				SyncObject.Promotion, SyncObject.Deal
			}.Select(x => (int)x).ToList();
		}

		/// <summary>
		/// Walks InnerException recursively, nesting each inner message in brackets: an outer
		/// message A with an inner B gives A, a line break, then [INNER: B].
		/// </summary>
		public static string GetAllExceptionMessage(Exception ex)
		{
			string message = ex.Message;
			if (ex.InnerException != null)
			{
				message += $" \n[INNER: {GetAllExceptionMessage(ex.InnerException)}]";
			}

			return message;
		}

		/// <summary>
		/// CurrentLocation wins over ShopLocation for the shop part, and the warehouse part is
		/// added only when set, as in "Soap | (Shop: A3) | (WH: R2)".
		/// </summary>
		public static string PadInvoiceItemDescription(InvoiceItemView x)
		{
			return $"{x.Description}" +
				(string.IsNullOrEmpty(x.CurrentLocation) ? String.IsNullOrEmpty(x.ShopLocation) ? "" : " | (Shop: " + x.ShopLocation + ")" : " | (Shop: " + x.CurrentLocation + ")")
				+
				(string.IsNullOrEmpty(x.WarehouseLocation) ? "" : " | (WH: " + x.WarehouseLocation + ")");
		}
	}

	public class SimpleRefundItem
	{
		public SimpleRefundItem() { }

		/// <summary>
		/// Expects at least four '/'-separated parts, or indexing throws. Price and Quantity must
		/// parse as numbers.
		/// </summary>
		public SimpleRefundItem(string dataString)
		{
			string[] data = dataString.Split('/');
			this.Code = data[0];
			this.Description = data[1];
			this.Price = Convert.ToDecimal(data[2]);
			// Quantity is parsed as a double, so a serialized fractional Quantity can be
			// read back. Price and Quantity are parsed using the current culture.
			this.Quantity = Convert.ToDouble(data[3]);
		}
		public string Code { get; set; }
		public string Description { get; set; }
		public decimal Price { get; set; }
		public double Quantity { get; set; }
		public decimal Total { get { return Price * (decimal)Quantity; } }
		public string Serialize()
		{
			// Slashes are removed from Description so the fields still split in the right places;
			// Code is written unchanged.
			return $"{Code}/{Description.Replace("/", "")}/{Price}/{Quantity}";
		}
	}

	public class EmailSettings
	{
		public string Host { get; set; }
		public string SenderEmail { get; set; }
		public string SenderName { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public int Port { get; set; }
	}

	public class StoreConfig
	{
		/// <summary>
		/// Drive letter that local backup paths are compared with; it is 'c' unless configured.
		/// </summary>
		public char PrimaryBackupDrive { get; set; } = 'c';

		public int BackupInterval { get; set; } = 5;
		public int CloudInterval { get; set; } = 1;

		public List<string> Locations { get; set; } = new List<string>();
		public List<string> DatabaseNames { get; set; } = new List<string>();
		public string LocalConnection { get; set; }

		/// <summary>
		/// Wraps each configured location with the primary drive so it can be classed as external
		/// or network.
		/// </summary>
		public List<BackupLocation> GetBackupLocations()
		{
			return Locations.Select(x => new BackupLocation(x, PrimaryBackupDrive)).ToList();
		}
	}

	public class BackupLocation
	{
		private readonly char _primaryDrive = 'c';
		public BackupLocation(string location, char primaryDrive)
		{
			_primaryDrive = primaryDrive;
			Location = location;
		}

		public string Location { get; }
		/// <summary>
		/// The path is lower-cased before the "{drive}:" test, so with drive 'c', "C:\Data" is
		/// internal and "D:\Backups" is external.
		/// </summary>
		public bool IsExternal => !Location.ToLower().StartsWith($"{_primaryDrive}:");
		/// <summary>
		/// True for UNC paths that begin with two backslashes.
		/// </summary>
		public bool IsNetwork => Location.ToLower().StartsWith(@"\\");
	}
}
