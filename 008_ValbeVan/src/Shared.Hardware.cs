/*
 * Collects static helpers for several jobs: the active promo in the app configuration, stock count
 * session lookups, bank deposit lookups and locks, reference number lists for stock count
 * selection, POS connection and serial port options, Windows event logging, a machine identity
 * read through WMI, and licence handling. Most helpers reach the database either through the
 * shared DataContext or through a GenericRepository running raw SQL against views. HardwareProfile
 * builds the serial that identifies this PC in PointOfSales. Licensing ties the stored Consent row
 * to the Permit library, and DownloadAndSaveLicense fetches a key from the business API and hands
 * it to Licensing.Save.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using ValbeVan.Enums;
using ValbeVan.Permit;

#endregion

namespace ValbeVan
{
    public static partial class Shared
    {
        /// <summary>
        /// Stores the promo's Id as the loyalty program of the first AppConfig row and saves at
        /// once. It throws when the table has no row at all.
        /// </summary>
        public static AppConfig SetCurrentPromo(Promo promo)
        {
            var data = DataContext;
            var config = data.AppConfigs.FirstOrDefault();

            if (config == null) throw new InvalidOperationException("The promo could not be found");
            config.LoyaltyProgram = promo.Id;
            data.SubmitChanges();
            return config;
        }

        public static StockCountSessionComboModel GetStockCountSessionCombo(StockCountSessionView session,
            GenericRepository repo)
        {
            // Both lists are loaded by the session's Id with two separate queries against
            // different views.
            return new StockCountSessionComboModel(session,
                GetStockCountItemViewsBySession(session.Id, repo),
                GetStockItemCountViewsBySession(session.Id, repo));
        }

        public static List<StockCountItemView> GetStockCountItemViewsBySession(int sessionId, GenericRepository repo)
        {
            return repo.GetList<StockCountItemView>(
                $"SELECT * FROM vw_StockCountItems WHERE SessionId = {sessionId}");
        }

        public static List<StockItemCountView> GetStockItemCountViewsBySession(int sessionId, GenericRepository repo)
        {
            return repo.GetList<StockItemCountView>(
                $"SELECT * FROM vw_StockItemCounts WHERE SessionId = {sessionId}");
        }

        /// <summary>
        /// Uses the same view as the session lookup, filtered by item instead, so it returns one
        /// item's counts across all sessions.
        /// </summary>
        public static List<StockItemCountView> GetStockItemCountViewsByItem(int itemId, GenericRepository repo)
        {
            return repo.GetList<StockItemCountView>(
                $"SELECT * FROM vw_StockItemCounts WHERE ItemId = {itemId}");
        }

        /// <summary>
        /// The consent serial is sent to the API along with the outlet id, and it is also cast to a
        /// SecretKey to unscramble the returned key. Save throws for each non-valid licence status
        /// it names.
        /// </summary>
        public static async Task<Permit.Models.License> DownloadAndSaveLicense(int outletId, Licensing licensing)
        {
            var key = await GetBusinessApiService().GetOutletLicense(outletId, licensing.Consent.Serial);
            var license = licensing.Save(key, (Permit.Models.SecretKey)licensing.Consent.Serial);
            return license;
        }

        public static List<ValbeVanGlobalProductView> GetGlobalProducts()
        {
            return GetGenericRepository().GetList<ValbeVanGlobalProductView>("SELECT * FROM vw_ValbeVanGlobalProducts");
        }

        /// <summary>
        /// Downloads the product list from the business API, turns it into SQL statements and runs
        /// them one by one in the order generated.
        /// </summary>
        public static async Task UpdateGlobalProducts()
        {
            var data = await GetBusinessApiService().GetProducts();
            var sqls = GlobalProductsSqlGenerator.Generate(data);
            foreach (var sql in sqls) DataContext.ExecuteCommand(sql);
        }

        public static BankDepositView GetDepositWithReference(string requestId)
        {
            // Single quotes in the reference are doubled so the value stays inside the string
            // literal. A null requestId concatenates as an empty string, giving Reference = ''.
            return GetGenericRepository()
                .Get<BankDepositView>("SELECT * FROM vw_BankDeposits WHERE Reference = '" + requestId?.Replace("'", "''") + "'");
        }

        public static BankDepositView GetDepositbyId(int id)
        {
            return GetGenericRepository()
                .Get<BankDepositView>(
                    $"SELECT * FROM vw_BankDeposits WHERE Id = '{id}'");
        }

        public static PaymentCheckResponse CheckPaymentWithRef(string requestId)
        {
            // Any matching deposit completes the check, using the first row returned; no match
            // gives an incomplete response.
            var res = GetGenericRepository()
                .GetList<BankDepositView>("SELECT * FROM vw_BankDeposits WHERE Reference = '" + requestId?.Replace("'", "''") + "'");
            if (res.Count > 0) return PaymentCheckResponse.Complete(res.First());

            return PaymentCheckResponse.Incomplete();
        }

        public static void LockBankDeposit(int depositId, int userId, int minutes = 15)
        {
            // The lock expiry comes from the database clock via GETDATE, not the local clock. With
            // the default of 15, a deposit locked at 10:00 server time is held for userId until
            // 10:15.
            DataContext.ExecuteCommand("UPDATE BankDeposits " +
                                       "SET LockedTill = DATEADD(MINUTE, " + $"{minutes}, GETDATE()), LockedById = {userId} " +
                                       $"WHERE Id = {depositId}");
        }

        /// <summary>
        /// A fixed pair with literal Ids 0 and 1, separate from the POSTerminalConnection values
        /// used by the overload below.
        /// </summary>
        public static List<ListItem> GetPosConnectionModes()
        {
            return new List<ListItem>
            {
                new ListItem
                {
                    Id = 0,
                    Description = "Serial Port"
                },
                new ListItem
                {
                    Id = 1,
                    Description = "Remote"
                }
            };
        }

        /// <summary>
        /// The connection modes a terminal provider offers, as the POS settings screen reads them.
        /// </summary>
        public static List<ListItem> GetPosConnectionModes(bool serial, bool remote, bool tcp)
        {
            // Modes appear in the order serial, remote, TCP, each only when its flag is set; all
            // three flags false give an empty list.
            var modes = new List<ListItem>();
            if (serial) modes.Add(new ListItem { Id = (int)POSTerminalConnection.Serial, Description = "Serial Port" });
            if (remote) modes.Add(new ListItem { Id = (int)POSTerminalConnection.Remote, Description = "Remote" });
            if (tcp) modes.Add(new ListItem { Id = (int)POSTerminalConnection.Tcp, Description = "TCP/IP" });
            return modes;
        }

        public static void ReleaseBankDeposits(params int[] deposits)
        {
            // An empty call sends no command. Ids 3 and 7 produce WHERE Id IN (3,7), which clears
            // both locks.
            if (deposits.Any())
            {
                DataContext.ExecuteCommand("UPDATE BankDeposits " +
                                           "SET LockedTill = NULL, LockedById = NULL " +
                                           "WHERE Id IN (" + string.Join(",", deposits) + ")");
            }
        }

        public static List<ListItem> GetRecentReferenceNumbers(StockCountSelectionModes selectedMode)
        {
            // Each query aliases its key to Id and its number to Description so the rows map onto
            // ListItem.
            var sql = GetSelectionQuery(selectedMode.Mode);

            return GetGenericRepository().GetList<ListItem>(sql);
        }

        private static string GetSelectionQuery(StockCountSelectionModes.SelectionMode selectionModeId)
        {
            // Every mode returns the 25 newest entries by descending document number; a mode not
            // listed here throws ArgumentOutOfRangeException.
            switch (selectionModeId)
            {
                case StockCountSelectionModes.SelectionMode.PurchaseInvoice:
                    return "SELECT TOP(25) JournalId AS Id, ReceiptNo AS Description FROM vw_Supplies ORDER BY ReceiptNo DESC;";
                case StockCountSelectionModes.SelectionMode.PurchaseOrder:
                    return "SELECT TOP(25) OrderId AS Id, OrderNo AS Description FROM Orders ORDER BY OrderNo DESC;";
                case StockCountSelectionModes.SelectionMode.OutletTransfer:
                    return "SELECT TOP(25) TransferId AS Id, TransferNo AS Description FROM OutletTransfers ORDER BY TransferNo DESC;";
                case StockCountSelectionModes.SelectionMode.StoreTransfer:
                    return "SELECT TOP(25) MoveId AS Id, MovementNo AS Description FROM Movements ORDER BY MovementNo DESC;";
                case StockCountSelectionModes.SelectionMode.LayAwayItems:
                    return "SELECT TOP(25) LayAwayId AS Id, Tag AS Description FROM LayAways ORDER BY Tag DESC;";
                default:
                    throw new ArgumentOutOfRangeException(nameof(selectionModeId), $"No SQL query defined for SelectionMode ID: {selectionModeId}");
            }
        }

        /// <summary>
        /// Every entry is written with the source ValbeVan. CreateSource registers that source, in
        /// a log of the same name, when it is missing.
        /// </summary>
        public static class EventLogs
        {
            public static bool SourceExists()
            {
                return EventLog.SourceExists("ValbeVan");
            }

            public static void CreateSource()
            {
                if (!SourceExists())
                {
                    EventLog.CreateEventSource("ValbeVan", "ValbeVan");
                    var eventLog = GetEventLog();
                    // The new log is capped at 2048 KB and overwrites old entries as needed when
                    // full.
                    eventLog.MaximumKilobytes = 2048;
                    eventLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 7);
                }
            }

            public static EventLog GetEventLog()
            {
                // Each call builds a new EventLog bound to the ValbeVan source.
                return new EventLog
                {
                    Source = "ValbeVan"
                };
            }

            public static void LogError(Exception Exception)
            {
                GetEventLog().WriteEntry(Exception.ToString(), EventLogEntryType.Error);
            }

            public static void LogError(string ErrorMessage)
            {
                GetEventLog().WriteEntry(ErrorMessage, EventLogEntryType.Error);
            }

            public static void LogInformation(string Message)
            {
                GetEventLog().WriteEntry(Message, EventLogEntryType.Information);
            }

            /// <summary>
            /// Warnings are written with the Information entry type, the same as LogInformation.
            /// </summary>
            public static void LogWarning(string Message)
            {
                GetEventLog().WriteEntry(Message, EventLogEntryType.Information);
            }

            public static void LogWarning(Exception Exception)
            {
                GetEventLog().WriteEntry(Exception.ToString(), EventLogEntryType.Information);
            }
        }

        /// <summary>
        /// Reads the processor id, the C: volume serial and the first physical disk serial through
        /// WMI. The CPU and disk values together form the serial that identifies this PC.
        /// </summary>
        public class HardwareProfile
        {
            public static Dictionary<HardwareProfileComponents, string> GetAllValues()
            {
                var dict = new Dictionary<HardwareProfileComponents, string>();

                //CPU Id
                dict.Add(HardwareProfileComponents.ProcessorId, GetCpuId().Trim());
                //Volume Id
                dict.Add(HardwareProfileComponents.VolumeId, GetVolumeSerial().Trim());
                //HD Id
                dict.Add(HardwareProfileComponents.HardDrive, GetHDDSerial().Trim());

                return dict;
            }

            public static string GetValueFor(HardwareProfileComponents componet)
            {
                // A component not handled here yields an empty string.
                switch (componet)
                {
                    case HardwareProfileComponents.ProcessorId:
                        return GetCpuId();
                    case HardwareProfileComponents.VolumeId:
                        return GetVolumeSerial();
                    case HardwareProfileComponents.HardDrive:
                        return GetHDDSerial();
                }

                return string.Empty;
            }

            public static string GetAllValuesAsString()
            {
                // The volume serial is left out, so the identity depends only on the CPU id and
                // disk serial. For example, a CPU id of abc and a disk serial of xyz give abcxyz.
                return $"{GetCpuId().Trim()}{GetHDDSerial().Trim()}";
            }

            private static string GetVolumeSerial()
            {
                // Unlike the other two readers, this one has no catch, so a WMI failure here
                // reaches the caller.
                var disk = new ManagementObject(@"win32_logicaldisk.deviceid=""c:""");
                disk.Get();
                var volumeSerial = disk["VolumeSerialNumber"].ToString().ToLower().Trim();
                disk.Dispose();

                return volumeSerial;
            }

            private static string GetHDDSerial()
            {
                try
                {
                    var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

                    // Only the first disk that WMI lists with a non-null serial is used. If there
                    // is none the result is an empty string, and any WMI error gives the fixed
                    // fallback below.
                    foreach (var wmi_HD in searcher.Get())
                        if (wmi_HD["SerialNumber"] != null)
                            return wmi_HD["SerialNumber"]
                                .ToString()
                                .ToLower()
                                .Trim();

                    return string.Empty;
                }
                catch
                {
                    return "S89HSHND";
                }
            }

            private static string GetCpuId()
            {
                try
                {
                    var managClass = new ManagementClass("win32_processor");
                    var managCollec = managClass.GetInstances();

                    // The loop returns on its first instance, so on a multi-processor machine only
                    // the first processor's id counts. Any error gives the fixed fallback.
                    foreach (ManagementObject managObj in managCollec)
                        return managObj.Properties["processorID"]
                            .Value
                            .ToString()
                            .ToLower()
                            .Trim();
                    return string.Empty;
                }
                catch
                {
                    return "8HDNWE89";
                }
            }

            public static PointOfSale GetSystem()
            {
                // Looks the PC up by the same serial SaveSystem stores, so changing what
                // GetAllValuesAsString combines means registered PCs are no longer found.
                var serial = GetAllValuesAsString();
                var data = DataContext;
                // A missing match throws KeyNotFoundException rather than returning null.
                if (data.PointOfSales.Count(x => x.SerialNo == serial) > 0)
                    return data.PointOfSales.First(x => x.SerialNo == serial);

                throw new KeyNotFoundException("System with the current identity was not found");
            }

            /// <summary>
            /// Inserts the model as a new PointOfSales row, stamped with the current time and this
            /// PC's serial.
            /// </summary>
            public static void SaveSystem(PointOfSale model)
            {
                var data = DataContext;
                var pc = model;
                pc.UpdatedOn = Now;
                pc.SerialNo = GetAllValuesAsString();
                data.PointOfSales.InsertOnSubmit(pc);
                data.SubmitChanges();
            }
        }

        /// <summary>
        /// Wraps the single Consent row. The constructor runs SystemIdSQL, loads the first Consent
        /// and builds a Permit.Licensing from its serial and the given date.
        /// </summary>
        public class Licensing
        {
            private readonly StoreDataContext _db;
            private readonly Permit.Licensing _rep;
            public Consent Consent { get; }

            public Licensing(DateTime date)
            {
                _db = DataContext;
                _db.ExecuteCommand(SystemIdSQL);
                Consent = _db.Consents.First();
                _rep = new Permit.Licensing(Consent.Serial, date);
            }

            /// <summary>
            /// With no stored bin, nothing is validated and Details stays unset.
            /// </summary>
            public void Validate()
            {
                if (Consent.Bin != null)
                {
                    Consent.Details = _rep.Validate(Consent.Bin.ToArray());
                    // A validated licence has its bin rewritten every time unless it is reported
                    // as DateManipulated. Such a bin is kept as it is.
                    if (Consent.Details.Status != Permit.LicenseStatus.DateManipulated) Update();
                }
            }

            private void Update()
            {
                // The new bin is derived from the bin held on Consent and written to the first
                // Consent row of the same context.
                _db.Consents.First().Bin = _rep.GetNewBin(Consent.Bin.ToArray());
                _db.SubmitChanges();
            }

            private void LockLicense()
            {
                _db.Consents.First().Bin = _rep.GetLockBin(Consent.Bin.ToArray());
                _db.SubmitChanges();
            }

            /// <summary>
            /// Deserializes the scrambled key with the secret key and validates it. Only a
            /// ValidLicense is stored, stamped with the current time.
            /// </summary>
            public Permit.Models.License Save(string scrambledDownloadKey, Permit.Models.SecretKey secretKey)
            {
                var model = Permit.Serializers.DownloadLicenseSerializer.Deserialize(scrambledDownloadKey, secretKey);
                var m = _rep.Validate(model);

                if (m.Status == Permit.LicenseStatus.ValidLicense)
                {
                    // A trial licence is refused once the usage count script reports any usage.
                    if (m.Plan == Permit.Plans.Trial && GetUsageCount(_db) > 0)
                        throw new InvalidOperationException(
                            "You can't apply a trial license for this outlet, please get a paid license.");

                    var cons = _db.Consents.First();
                    cons.Date = Now;
                    cons.Bin = _rep.GetBin(model);
                    _db.SubmitChanges();
                }
                else
                {
                    // A status not listed in these cases reaches the return without saving
                    // anything.
                    switch (m.Status)
                    {
                        case Permit.LicenseStatus.ExpiredLicense:
                            throw new InvalidOperationException("the license key has expired! Please get a new one.");
                        case Permit.LicenseStatus.NotLicensed:
                            throw new InvalidOperationException("the license key is not valid! Please get a new one.");
                        case Permit.LicenseStatus.InvalidLicense:
                            throw new InvalidOperationException("the license key is not valid! Please get a new one.");
                        case Permit.LicenseStatus.InvalidSystem:
                            throw new InvalidOperationException(
                                "the license key is not valid for this system! Please get one with your secret key.");
                        case Permit.LicenseStatus.DateManipulated:
                            throw new InvalidOperationException(
                                "the license key has been compromised! Please contact ValbeVan support.");
                    }
                }

                return m;
            }

            private static int GetUsageCount(StoreDataContext db)
            {
                // Only the first value the script returns is used.
                var res = db.ExecuteQuery<int>(Utils.Sql.GetUsageCountScript());
                return res.First();
            }
        }

        public static class SerialPortHelper
        {
            public static List<string> GetParityValues()
            {
                // Returns the enum member names, such as None, Odd and Even, ordered by value.
                return Enum.GetNames(typeof(Parity)).ToList();
            }

            public static List<string> GetStopBitValues()
            {
                return Enum.GetNames(typeof(StopBits)).ToList();
            }

            public static List<string> GetPortNameValues()
            {
                var portNames = SerialPort.GetPortNames();
                // The names are sorted as strings, so COM10 comes before COM2.
                Array.Sort(portNames);
                return portNames.ToList();
            }
        }
    }
}
