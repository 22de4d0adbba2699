/*
 * Keeps on/off flags for a fixed set of feature options, each stored as a LicenceOptionItem in one
 * dictionary that every flag property reads and writes. Flags come from the constructor that
 * decodes a key segment, from a list of options to switch on, or stay off by default. From the
 * same flags the class builds a 20-digit binary string, its numeric and four-character base 36
 * forms, and a comma-separated list of role numbers for the enabled options. Basic is a fixed
 * field that is always on.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Permit
{
    public class LicenceOptions
    {
        /// <summary>
        /// Built fresh per instance by GetOptionDictionary, so instances never share item objects.
        /// </summary>
        private readonly Dictionary<LicenceOption, LicenceOptionItem> _optionDictionary;
        public LicenceOptions()
        {
            _optionDictionary = GetOptionDictionary();
        }
        public LicenceOptions(string serialKey):this()
        {
            // The segment from index 21 is turned from base 36 into binary digits. Index 0 is the
            // Basic digit and is not read; indexes 1 to 13 follow Binary's order, so the segment
            // must decode to at least 14 digits. Binary always starts with a 1, so its number has
            // no leading zeros to lose in these base changes. With only SalesAndRefund set, the
            // Base36 of 786432 decodes to "11" plus 18 zeros, making opts[1] true and the rest
            // false.
            serialKey = Lib.ToBaseX(Lib.FromBaseX(serialKey.Substring(21), 36), 2);
            // Any character other than '1' reads as false.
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
        /// <summary>
        /// Each listed option's item is switched on; repeats have no extra effect, and listing
        /// Basic changes nothing, since the Basic field, not its item, decides Basic's digit and
        /// roles.
        /// </summary>
        public LicenceOptions(params LicenceOption[] options) : this()
        {
            foreach (var opts in options)
            {
                _optionDictionary[opts].Value = true;
            }
            
        }
        /// <summary>
        /// Always true and read-only; Binary and Roles read this field, so the Basic item in the
        /// dictionary only mirrors it.
        /// </summary>
        private readonly bool Basic = true;
        /// <summary>
        /// Every LicenceOption value needs an entry here, because the flag properties and the
        /// params constructor index the dictionary directly and would throw KeyNotFoundException
        /// for a missing one.
        /// </summary>
        private Dictionary<LicenceOption, LicenceOptionItem> GetOptionDictionary() => new Dictionary<LicenceOption, LicenceOptionItem> {
            {
                LicenceOption.Basic,
                        new LicenceOptionItem {Id = LicenceOption.Basic, Description = "Basic", Column = "Basic", Value = Basic}
            }, 
            {
                LicenceOption.SalesAndRefund,
                new LicenceOptionItem {Id = LicenceOption.SalesAndRefund, Description = "Sales", Column = "Sales", Value = false}
            }, {
                LicenceOption.InventoryManagement,
                new LicenceOptionItem {Id = LicenceOption.InventoryManagement, Description = "Inventory", Column = "Inventory", Value = false}
            }, {
                LicenceOption.Accounting,
                new LicenceOptionItem {Id = LicenceOption.Accounting, Description = "Accounting", Column = "Accounting", Value = false}
            }, {
                LicenceOption.CustomerReward,
                new LicenceOptionItem {Id = LicenceOption.CustomerReward, Description = "Loyalty", Column = "Loyalty", Value = false}
            }, {
                LicenceOption.AdvanceInventory,
                new LicenceOptionItem {Id = LicenceOption.AdvanceInventory, Description = "Advance Inventory", Column = "AdvanceInventory", Value = false}
            }, {
                LicenceOption.Wholesales,
                new LicenceOptionItem {Id = LicenceOption.Wholesales, Description = "Wholesales", Column = "Wholesales", Value = false}
            }, {
                LicenceOption.PriceProfiles,
                new LicenceOptionItem {Id = LicenceOption.PriceProfiles, Description = "Price Profiles", Column = "PriceProfiles", Value = false}
            }, {
                LicenceOption.PayrollAndAttendance,
                new LicenceOptionItem {Id = LicenceOption.PayrollAndAttendance, Description = "Payroll & Attendance", Column = "Payroll", Value = false}
            }, {
                LicenceOption.ProductionManagement,
                new LicenceOptionItem {Id = LicenceOption.ProductionManagement, Description = "Production", Column = "Production", Value = false}
            }, {
                LicenceOption.MedicalHistory,
                new LicenceOptionItem {Id = LicenceOption.MedicalHistory, Description = "Medical History", Column = "Medical", Value = false}
            }, {
                LicenceOption.LabouratoryManagement,
                new LicenceOptionItem {Id = LicenceOption.LabouratoryManagement, Description = "Labouratory", Column = "Labouratory", Value = false}
            }, {
                LicenceOption.HospitalManagement,
                new LicenceOptionItem {Id = LicenceOption.HospitalManagement, Description = "Hospital", Column = "Hospital", Value = false}
            }, {
                LicenceOption.HotelManagement,
                new LicenceOptionItem {Id = LicenceOption.HotelManagement, Description = "Hotel", Column = "Hotel", Value = false}
            }
        };

        /// <summary>
        /// Each flag property goes through the shared dictionary, so setting it also changes the
        /// matching item returned by List.
        /// </summary>
        public bool SalesAndRefund
        {
            get { return _optionDictionary[LicenceOption.SalesAndRefund].Value; }
            set { _optionDictionary[LicenceOption.SalesAndRefund].Value = value; }
        }
        public bool InventoryManagement
        {
            get { return _optionDictionary[LicenceOption.InventoryManagement].Value; }
            set { _optionDictionary[LicenceOption.InventoryManagement].Value = value; }
        }
        public bool Accounting
        {
            get { return _optionDictionary[LicenceOption.Accounting].Value; }
            set { _optionDictionary[LicenceOption.Accounting].Value = value; }
        }
        public bool CustomerReward
        {
            get { return _optionDictionary[LicenceOption.CustomerReward].Value; }
            set { _optionDictionary[LicenceOption.CustomerReward].Value = value; }
        }
        public bool AdvanceInventory
        {
            get { return _optionDictionary[LicenceOption.AdvanceInventory].Value; }
            set { _optionDictionary[LicenceOption.AdvanceInventory].Value = value; }
        }
        public bool Wholesales
        {
            get { return _optionDictionary[LicenceOption.Wholesales].Value; }
            set { _optionDictionary[LicenceOption.Wholesales].Value = value; }
        }
        public bool PriceProfiles
        {
            get { return _optionDictionary[LicenceOption.PriceProfiles].Value; }
            set { _optionDictionary[LicenceOption.PriceProfiles].Value = value; }
        }
        public bool PayrollAndAttendance
        {
            get { return _optionDictionary[LicenceOption.PayrollAndAttendance].Value; }
            set { _optionDictionary[LicenceOption.PayrollAndAttendance].Value = value; }
        }
        public bool ProductionManagement
        {
            get { return _optionDictionary[LicenceOption.ProductionManagement].Value; }
            set { _optionDictionary[LicenceOption.ProductionManagement].Value = value; }
        }
        public bool MedicalHistory
        {
            get { return _optionDictionary[LicenceOption.MedicalHistory].Value; }
            set { _optionDictionary[LicenceOption.MedicalHistory].Value = value; }
        }
        public bool LabouratoryManagement
        {
            get { return _optionDictionary[LicenceOption.LabouratoryManagement].Value; }
            set { _optionDictionary[LicenceOption.LabouratoryManagement].Value = value; }
        }
        public bool HospitalManagement
        {
            get { return _optionDictionary[LicenceOption.HospitalManagement].Value; }
            set { _optionDictionary[LicenceOption.HospitalManagement].Value = value; }
        }
        public bool HotelManagement {
            get { return _optionDictionary[LicenceOption.HotelManagement].Value; }
            set { _optionDictionary[LicenceOption.HotelManagement].Value = value; }
        }
        /// <summary>
        /// The 14 digits follow the enum order with Basic first and are right-padded with zeros to
        /// 20; with only SalesAndRefund on this gives "11" followed by 18 zeros.
        /// </summary>
        public string Binary =>
            string.Join("", new[] {
                Basic ?"1": "0",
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
                HotelManagement ? "1" : "0",
            }).PadRight(20, '0');
        /// <summary>
        /// Reads Binary as base 2; the "11" plus 18 zeros example gives 2^19 + 2^18 = 786432.
        /// </summary>
        public long Decimal => System.Convert.ToInt64(Binary, 2);
        /// <summary>
        /// A 20-digit binary number is below 2^20 = 1048576 and 36^4 = 1679616, so four base 36
        /// characters always suffice and PadLeft only fills shorter values.
        /// </summary>
        public string Base36 => Lib.ToBaseX(Decimal, 36).PadLeft(4, '0');
        /// <summary>
        /// A new list holding the same item objects, so changing an item's Value there changes the
        /// flags.
        /// </summary>
        public List<LicenceOptionItem> List => _optionDictionary.Values.ToList();

        #region roles
        /// <summary>
        /// Some numbers appear under several options, such as 131 under sales, medical, laboratory
        /// and hospital, and 41 under sales and accounting; Roles does not remove these repeats.
        /// </summary>
        private string BasicRoles => "1,2,3,4,5,7,8,20,22,21,23,24,25,27,28,29,30,31,32,33,35,36,50,64,65,73,76,77,78,79,81,94,102,103,104,105,113,119,122,126,129,137,146,159,160,161,163,187,189,205,212,213,214,220,221,226,229,230,231,234,243,245,248,249,250";
        private string SalesAndRefundRoles => "15,16,41,49,51,52,53,54,56,59,80,96,106,107,108,110,111,114,115,116,117,120,131,144,145,147,148,152,156,162,167,185,188,190,223,232,233,235,236,242,247,251";
        private string InventoryManagementRoles => "0,9,11,12,13,14,55,57,60,61,82,83,84,85,87,88,89,90,91,93,95,109,112,124,127,128,150,151,170,171,173,183,184,206,208,209,211,227,228,246";
        private string AccountingRoles => "37,38,39,40,41,42,62,63,66,70,71,72,74,98,130,168,169,177,178,182,186,191,192,199,200,201,202,204,218,241,244";
        private string CustomerRewardRoles => "26,34,75,86,92,97,99,100,172,252";
        private string AdvanceInventoryRoles => "17,18,19,58,164,165,166,167,175,176,237,238";
        private string WholesalesRoles => "6,15,121,149,157,158";
        private string PriceProfilesRoles => "101";
        private string PayrollAndAttendanceRoles => "43,44,45,46,47,48,67,68,69,118,123,125,132,138,140,143,155,174,210,219,224,225,239,240";
        private string ProductionManagementRoles => "10,197,198";
        private string MedicalHistoryRoles => "131,133,134,135,136,139,141,216";
        private string LabouratoryManagementRoles => "131,133,134,139,142,179,180,181,215";
        private string HospitalManagementRoles => "131,133,134,139,153,154,216";
        private string HotelManagementRoles => "193,194,195,196,203,207,217,222";
        #endregion roles

        /// <summary>
        /// Basic roles always come first; options that are off contribute empty strings, which are
        /// filtered out before joining so no empty entries or doubled commas appear.
        /// </summary>
        public string Roles =>
            string.Join(",", new[] {
                BasicRoles,
                SalesAndRefund ? SalesAndRefundRoles : string.Empty,
                InventoryManagement ? InventoryManagementRoles: string.Empty,
                Accounting ? AccountingRoles: string.Empty,
                CustomerReward ? CustomerRewardRoles: string.Empty,
                AdvanceInventory ? AdvanceInventoryRoles: string.Empty,
                Wholesales ? WholesalesRoles: string.Empty,
                PriceProfiles ? PriceProfilesRoles: string.Empty,
                PayrollAndAttendance ? PayrollAndAttendanceRoles: string.Empty,
                ProductionManagement ? ProductionManagementRoles: string.Empty,
                MedicalHistory ? MedicalHistoryRoles: string.Empty,
                LabouratoryManagement ? LabouratoryManagementRoles: string.Empty,
                HospitalManagement ? HospitalManagementRoles: string.Empty,
                HotelManagement ? HotelManagementRoles: string.Empty
            }.Where(x => !string.IsNullOrEmpty(x)));
    }

    /// <summary>
    /// One option's identity, labels and on/off state; the option dictionary holds one per enum
    /// value.
    /// </summary>
    public class LicenceOptionItem
    {
        public LicenceOptionItem() { } 
        /// <summary>
        /// The column name is used as the description too.
        /// </summary>
        public LicenceOptionItem(LicenceOption id, string column, bool value = false)
        {
            Id = id;
            Description = column;
            Column = column;
            Value = value;
        }
        public LicenceOptionItem(LicenceOption id, string column, string description, bool value = false)
        {
            Id = id;
            Description = description;
            Column = column;
            Value = value;
        }
        public LicenceOption Id { get; set; }
        public string Description { get; set; }
        public string Column { get; set; }
        public bool Value { get; set; }
    }

    /// <summary>
    /// The member order matches the digit order in Binary and in the key constructor, though both
    /// list their positions explicitly rather than using these values.
    /// </summary>
    public enum LicenceOption
    {
        Basic, SalesAndRefund, InventoryManagement, Accounting, CustomerReward, AdvanceInventory, 
        Wholesales, PriceProfiles, PayrollAndAttendance, ProductionManagement, MedicalHistory,
        LabouratoryManagement, HospitalManagement, HotelManagement
    }
}
