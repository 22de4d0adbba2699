/*
 * License records the outcome of one license check: it is built from the current and last-seen
 * dates and a serial, and when a key is supplied it decodes the plan, deployment type and module
 * options from fixed positions in that key. It starts as NotLicensed and is moved to a failure
 * status by SetInvalidLicense or filled with expiry, service and feature data by SetValidLicense.
 * LicenseOptions keeps one LicenseOptionItem per LicenseOption in a per-instance dictionary; its
 * bool properties read and write those items, and Binary, Decimal, Base36 and Roles are computed
 * from them on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Permit.Models
{

    public class License
    {
        /// <summary>
        /// Raw serial as given; the key constructor prefixes it with five key characters to form
        /// Serial.
        /// </summary>
        private readonly string _serial;

        #region Only For Internals -----------

        /// <summary>
        /// Without a key, Serial, Key and Options stay null, and Plan and Deployment keep their
        /// zero values, Trial and Local.
        /// </summary>
        public License(DateTime currentDate, DateTime lastDate, string serial)
        {
            _serial = serial;
            SPhrase = serial;
            Status = LicenseStatus.NotLicensed;
            CurrentDate = currentDate;
            LastDate = lastDate;
        }

        /// <summary>
        /// The key needs at least 25 characters: 0-19 become Key, 20-24 are placed before the
        /// serial, character 20 encodes deployment and plan, and 21 onward feed LicenseOptions.
        /// </summary>
        public License(DateTime currentDate, DateTime lastDate, string serial, string key) : this(currentDate, lastDate, serial)
        {
            // Dashes are removed from the combined value, including any in the serial.
            Serial = (key.Substring(20, 5) + _serial).Replace("-", string.Empty);
            Key = key.Substring(0, 20);
            Options = new LicenseOptions(key);
            // The decoded value is formatted as two digits, the tens digit giving DeploymentType
            // and the units digit giving Plans; e.g. 12 gives "12", so Cloud and Annual.
            var typePlan = Lib.FromBaseX(key.Substring(20, 1), 4).ToString("00");
            Deployment = (DeploymentType)int.Parse(typePlan.Substring(0, 1));
            Plan = (Plans)int.Parse(typePlan.Substring(1, 1));
        }
        #endregion

        #region Internal Use Only -------
        public string SPhrase { get; }
        public string Serial { get; }
        public string Key { get; }
        public LicenseStatus Status { get; private set; }
        public Plans Plan { get; }
        public DeploymentType Deployment { get; }
        public LicenseOptions Options { get; }
        #endregion

        #region Used By Application ------
        public DateTime CreatedOn { get; private set; }
        public int Days { get; private set; }
        public DateTime Expiry { get; private set; }
        public int DaysLeft { get; private set; }
        public DownloadLicense DownloadLicense { get; private set; }
        public bool EnableOnlineReporting { get; private set; }
        public bool EnableMultiOutlets { get; private set; }
        public bool EnableWebStore { get; private set; }

        public bool PaymentServiceActive { get; private set; }
        public bool CloudServiceActive { get; private set; }
        public bool OnlineBackupActive { get; private set; }
        public bool WebStoreActive { get; private set; }

        #endregion

        public DateTime CurrentDate { get; }
        public DateTime LastDate { get; }

        /// <summary>
        /// Only InvalidLicense, ExpiredLicense and DateManipulated are accepted; ValidLicense,
        /// NotLicensed and InvalidSystem throw, so a valid state can only come from
        /// SetValidLicense.
        /// </summary>
        public void SetInvalidLicense(LicenseStatus status)
        {
            if (!new[] { LicenseStatus.InvalidLicense, LicenseStatus.ExpiredLicense, LicenseStatus.DateManipulated }.Contains(status))
                throw new ArgumentOutOfRangeException($"{status} is not valid for this");

            this.Status = status;
        }

        /// <summary>
        /// Stores the license terms, derives expiry and service states against CurrentDate, and
        /// sets Status to ValidLicense only after every other field.
        /// </summary>
        public void SetValidLicense(DateTime creationDate, int noOfDays, bool[] features, DownloadLicense license)
        {
            this.CreatedOn = creationDate;
            this.Days = noOfDays;
            this.Expiry = this.CreatedOn.AddDays(this.Days);
            // DaysLeft truncates toward zero: 19.5 remaining days gives 19, and an expiry half a
            // day past gives 0 rather than -1; it goes negative only once a full day has passed.
            this.DaysLeft = (int)(this.Expiry.Subtract(this.CurrentDate).TotalDays);
            this.DownloadLicense = license;
            // A plan with no ExpiryDate compares false against CurrentDate, so it counts as
            // inactive; license must not be null.
            this.PaymentServiceActive = license.PaymentService.ExpiryDate > CurrentDate;
            this.CloudServiceActive = license.CloudService.ExpiryDate > CurrentDate;
            this.OnlineBackupActive = license.OnlineBackup.ExpiryDate > CurrentDate;
            this.WebStoreActive = license.WebStore.ExpiryDate > CurrentDate;
            // features is indexed by ExtraFeatures ordinals, so it needs at least three entries or
            // an IndexOutOfRangeException is thrown after the fields above are already set.
            this.EnableOnlineReporting = features[(int)ExtraFeatures.OnlineReporting];
            this.EnableMultiOutlets = features[(int)ExtraFeatures.MultiOutlets];
            this.EnableWebStore = features[(int)ExtraFeatures.WebStore];
            this.Status = LicenseStatus.ValidLicense;
        }
    }

    /// <summary>
    /// Module flags for a license: Basic is fixed on, the other thirteen live in dictionary items,
    /// and the flags round-trip through a 20-bit binary string and four base-36 characters.
    /// </summary>
    public sealed class LicenseOptions
    {
        private readonly Dictionary<LicenseOption, LicenseOptionItem> _optionDictionary;

        /// <summary>
        /// Comma-separated role ids unlocked by each module; some ids recur across lists, e.g. 131
        /// in SalesAndRefund, MedicalHistory, LaboratoryManagement and HospitalManagement, so Roles
        /// can contain repeats.
        /// </summary>
        private const string BasicRoles = "1,2,3,4,5,7,8,20,22,21,23,24,25,27,28,29,30,31,32,33,35,36,50,64,65,73,76,77,78,79,81,94,102,103,104,105,113,119,122,126,129,137,146,159,160,161,163,187,189,205,212,213,214,220,221,226,229,230,231,234,243,245,248,249,250,253,254,255,259";
        private const string SalesAndRefundRoles = "15,16,41,49,51,52,53,54,56,59,80,96,106,107,108,110,111,114,115,116,117,120,131,144,145,147,148,152,156,162,167,185,188,190,223,232,233,235,236,242,247,251,264";
        private const string InventoryManagementRoles = "0,9,11,12,13,14,55,57,60,61,82,83,84,85,87,88,89,90,91,93,95,109,112,124,127,128,150,151,170,171,173,183,184,206,208,209,211,227,228,246,256";
        private const string AccountingRoles = "37,38,39,40,41,42,62,63,66,70,71,72,74,98,130,168,169,177,178,182,186,191,192,199,200,201,202,204,218,241,244,260,261,262";
        private const string CustomerRewardRoles = "26,34,75,86,92,97,99,100,172,252";
        private const string AdvanceInventoryRoles = "17,18,19,58,164,165,166,167,175,176,237,238";
        private const string WholesalesRoles = "6,15,121,149,157,158";
        private const string PriceProfilesRoles = "101";
        private const string PayrollAndAttendanceRoles = "43,44,45,46,47,48,67,68,69,118,123,125,132,138,140,143,155,174,210,219,224,225,239,240,255,257,258,263";
        private const string ProductionManagementRoles = "10,197,198";
        private const string MedicalHistoryRoles = "131,133,134,135,136,139,141,216";
        private const string LaboratoryManagementRoles = "131,133,134,139,142,179,180,181,215";
        private const string HospitalManagementRoles = "131,133,134,139,153,154,216";
        private const string HotelManagementRoles = "193,194,195,196,203,207,217,222";

        /// <summary>
        /// Binary reads this field rather than the Basic item, so its first bit is always 1.
        /// </summary>
        private readonly bool Basic = true;

        public LicenseOptions()
        {
            // Each instance builds its own items, so changing one LicenseOptions never affects
            // another.
            _optionDictionary = GetOptionDictionary();
        }

        public LicenseOptions(string serialKey) : this()
        {
            // Characters from 21 on are read as base 36 and rewritten in base 2, one character per
            // flag; since Binary always starts with 1, a value made by Base36 converts back to
            // exactly 20 binary digits with the flags in their original places.
            serialKey = Lib.ToBaseX(Lib.FromBaseX(serialKey.Substring(21), 36), 2);

            // Position 0 is Basic and is not read; the bit string must have at least 14 characters
            // or opts[13] throws.
            var opts = serialKey.ToCharArray().Select(x => x == '1').ToArray();

            SalesAndRefund = opts[1];
            InventoryManagement = opts[2];
            Accounting = opts[3];
            CustomerReward = opts[4];
            AdvanceInventory = opts[5];
            Wholesales = opts[6];
            PriceProfiles = opts[7];
            PayrollAndAttendance = opts[8];
            ProductionManagement = opts[9];
            MedicalHistory = opts[10];
            LabouratoryManagement = opts[11];
            HospitalManagement = opts[12];
            HotelManagement = opts[13];
        }

        public LicenseOptions(params LicenseOption[] options) : this()
        {
            // An option with no dictionary entry throws KeyNotFoundException; repeated options are
            // harmless.
            foreach (var k in options)
            {
                _optionDictionary[k].Value = true;
            }
        }

        /// <summary>
        /// Column is the short name; when a third argument is given it becomes the longer
        /// Description, otherwise Description equals Column.
        /// </summary>
        private Dictionary<LicenseOption, LicenseOptionItem> GetOptionDictionary() => new Dictionary<LicenseOption, LicenseOptionItem>
        {
            { LicenseOption.Basic, new LicenseOptionItem(LicenseOption.Basic, "Basic", Basic)},
            { LicenseOption.SalesAndRefund, new LicenseOptionItem(LicenseOption.SalesAndRefund, "Sales", false) },
            { LicenseOption.InventoryManagement, new LicenseOptionItem(LicenseOption.InventoryManagement, "Inventory", false) },
            { LicenseOption.Accounting, new LicenseOptionItem(LicenseOption.Accounting, "Accounting", false) },
            { LicenseOption.CustomerReward, new LicenseOptionItem(LicenseOption.CustomerReward, "Loyalty", false) },
            { LicenseOption.AdvanceInventory, new LicenseOptionItem(LicenseOption.AdvanceInventory, "AdvanceInventory", "Advance Inventory", false) },
            { LicenseOption.Wholesales, new LicenseOptionItem(LicenseOption.Wholesales, "Wholesales", false) },
            { LicenseOption.PriceProfiles, new LicenseOptionItem(LicenseOption.PriceProfiles, "PriceProfiles", "Price Profiles", false) },
            { LicenseOption.PayrollAndAttendance, new LicenseOptionItem(LicenseOption.PayrollAndAttendance, "Payroll", "Payroll & Attendance", false) },
            { LicenseOption.ProductionManagement, new LicenseOptionItem(LicenseOption.ProductionManagement, "Production", false) },
            { LicenseOption.MedicalHistory, new LicenseOptionItem(LicenseOption.MedicalHistory, "Medical", "Medical History", false) },
            { LicenseOption.LaboratoryManagement, new LicenseOptionItem(LicenseOption.LaboratoryManagement, "Laboratory", false) },
            { LicenseOption.HospitalManagement, new LicenseOptionItem(LicenseOption.HospitalManagement, "Hospital", false) },
            { LicenseOption.HotelManagement, new LicenseOptionItem(LicenseOption.HotelManagement, "Hotel", false) },
        };

        /// <summary>
        /// Each property reads and writes the shared item, so the change is also seen through List.
        /// </summary>
        public bool SalesAndRefund
        {
            get => _optionDictionary[LicenseOption.SalesAndRefund].Value;
            set => _optionDictionary[LicenseOption.SalesAndRefund].Value = value;
        }
        public bool InventoryManagement
        {
            get => _optionDictionary[LicenseOption.InventoryManagement].Value;
            set => _optionDictionary[LicenseOption.InventoryManagement].Value = value;
        }
        public bool Accounting
        {
            get => _optionDictionary[LicenseOption.Accounting].Value;
            set => _optionDictionary[LicenseOption.Accounting].Value = value;
        }
        public bool CustomerReward
        {
            get => _optionDictionary[LicenseOption.CustomerReward].Value;
            set => _optionDictionary[LicenseOption.CustomerReward].Value = value;
        }
        public bool AdvanceInventory
        {
            get => _optionDictionary[LicenseOption.AdvanceInventory].Value;
            set => _optionDictionary[LicenseOption.AdvanceInventory].Value = value;
        }
        public bool Wholesales
        {
            get => _optionDictionary[LicenseOption.Wholesales].Value;
            set => _optionDictionary[LicenseOption.Wholesales].Value = value;
        }
        public bool PriceProfiles
        {
            get => _optionDictionary[LicenseOption.PriceProfiles].Value;
            set => _optionDictionary[LicenseOption.PriceProfiles].Value = value;
        }
        public bool PayrollAndAttendance
        {
            get => _optionDictionary[LicenseOption.PayrollAndAttendance].Value;
            set => _optionDictionary[LicenseOption.PayrollAndAttendance].Value = value;
        }
        public bool ProductionManagement
        {
            get => _optionDictionary[LicenseOption.ProductionManagement].Value;
            set => _optionDictionary[LicenseOption.ProductionManagement].Value = value;
        }
        public bool MedicalHistory
        {
            get => _optionDictionary[LicenseOption.MedicalHistory].Value;
            set => _optionDictionary[LicenseOption.MedicalHistory].Value = value;
        }
        public bool LabouratoryManagement
        {
            get => _optionDictionary[LicenseOption.LaboratoryManagement].Value;
            set => _optionDictionary[LicenseOption.LaboratoryManagement].Value = value;
        }
        public bool HospitalManagement
        {
            get => _optionDictionary[LicenseOption.HospitalManagement].Value;
            set => _optionDictionary[LicenseOption.HospitalManagement].Value = value;
        }
        public bool HotelManagement
        {
            get => _optionDictionary[LicenseOption.HotelManagement].Value;
            set => _optionDictionary[LicenseOption.HotelManagement].Value = value;
        }

        /// <summary>
        /// Flags in LicenseOption order, padded on the right to 20 bits; e.g. Basic and Accounting
        /// give "10010000000000000000".
        /// </summary>
        public string Binary => string.Join("", new[]
        {
            Basic ? "1" : "0",
            SalesAndRefund ? "1" : "0",
            InventoryManagement ? "1" : "0",
            Accounting ? "1" : "0",
            CustomerReward ? "1" : "0",
            AdvanceInventory ? "1" : "0",
            Wholesales ? "1" : "0",
            PriceProfiles ? "1" : "0",
            PayrollAndAttendance ? "1" : "0",
            ProductionManagement ? "1" : "0",
            MedicalHistory ? "1" : "0",
            LabouratoryManagement ? "1" : "0",
            HospitalManagement ? "1" : "0",
            HotelManagement ? "1" : "0"
        }).PadRight(20, '0');

        /// <summary>
        /// Parsed as base 2; the example above is 2^19 + 2^16 = 589824.
        /// </summary>
        public long Decimal => Convert.ToInt64(Binary, 2);

        /// <summary>
        /// Because the first bit is always 1, Decimal lies between 2^19 = 524288 and 2^20 - 1,
        /// above 36^3 = 46656 and below 36^4 = 1679616, so this is always four characters.
        /// </summary>
        public string Base36 => Lib.ToBaseX(Decimal, 36).PadLeft(4, '0');

        /// <summary>
        /// A new list each call holding the same item objects, so setting Value on an item changes
        /// these options.
        /// </summary>
        public List<LicenseOptionItem> List => _optionDictionary.Values.ToList();

        /// <summary>
        /// Basic roles always come first; disabled modules add empty strings that are dropped
        /// before joining.
        /// </summary>
        public string Roles => string.Join(",", new[]
        {
            BasicRoles,
            SalesAndRefund ? SalesAndRefundRoles : string.Empty,
            InventoryManagement ? InventoryManagementRoles : string.Empty,
            Accounting ? AccountingRoles : string.Empty,
            CustomerReward ? CustomerRewardRoles : string.Empty,
            AdvanceInventory ? AdvanceInventoryRoles : string.Empty,
            Wholesales ? WholesalesRoles : string.Empty,
            PriceProfiles ? PriceProfilesRoles : string.Empty,
            PayrollAndAttendance ? PayrollAndAttendanceRoles : string.Empty,
            ProductionManagement ? ProductionManagementRoles : string.Empty,
            MedicalHistory ? MedicalHistoryRoles : string.Empty,
            LabouratoryManagement ? LaboratoryManagementRoles : string.Empty,
            HospitalManagement ? HospitalManagementRoles : string.Empty,
            HotelManagement ? HotelManagementRoles : string.Empty,
        }.Where(x => !string.IsNullOrEmpty(x)));
    }

    /// <summary>
    /// One module's id, short column name, display description and on/off value.
    /// </summary>
    public sealed class LicenseOptionItem
    {
        public LicenseOptionItem()
        {
        }

        /// <summary>
        /// Description takes the same text as Column here.
        /// </summary>
        public LicenseOptionItem(LicenseOption id, string column, bool value = false)
        {
            Id = id;
            Description = column;
            Column = column;
            Value = value;
        }

        public LicenseOptionItem(LicenseOption id, string column, string description, bool value = false)
        {
            Id = id;
            Description = description;
            Column = column;
            Value = value;
        }

        public LicenseOption Id { get; set; }
        public string Description { get; set; }
        public string Column { get; set; }
        public bool Value { get; set; }
    }
}
