/*
 * Maps the single-purpose dbo.AppConfig table, which holds application-wide switches, limits,
 * receipt, loyalty and tax options, backup and task dates, and company details. Most members are
 * plain columns. A few helpers parse the comma-separated DefaultDepartments and RefundPaymentTypes
 * into ints and PaymentMode values, and GetContact joins phone and email. GetGroups reflects over
 * the ConfigItem enum to list each same-named bool column with its current value as SettingGroup
 * and SettingItem models.
 */
using System;
using ValbeVan.Common.Enums;
using System.Linq;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AppConfig")]
    public class AppConfig
    {
        /// <summary>
        /// Generated by the database on insert, so it stays 0 on a new object until the insert is
        /// submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int SettingId { get; set; }

        [Column]
        public int AbsenceDeductionDays { get; set; }

        /// <summary>
        /// A bool column like this one appears in GetGroups only when a ConfigItem member has
        /// exactly the same name.
        /// </summary>
        [Column]
        public bool AddFreeItemsToSales { get; set; }

        [Column]
        public string Address { get; set; }

        [Column]
        public bool AllowCostPriceChange { get; set; }

        [Column]
        public bool AllowNegative { get; set; }

        [Column]
        public bool AllowOvertime { get; set; }

        [Column]
        public bool AllowTillControl { get; set; }

        [Column]
        public bool ApplyAutoDiscount { get; set; }

        [Column]
        public bool ApplyStreak { get; set; }

        [Column]
        public bool AuthorizePOSProviderChange { get; set; }

        [Column]
        public bool AuthorizeProfileChange { get; set; }

        [Column]
        public bool AutoCapitalize { get; set; }

        [Column]
        public int AutoMarginResolveLimit { get; set; }

        [Column]
        public bool AutoMove { get; set; }

        [Column]
        public bool AutoReceive { get; set; }

        [Column]
        public bool AutoRequestProductOnSales { get; set; }

        [Column]
        public bool AutoSalesFromMove { get; set; }

        [Column]
        public bool AutoTransferToOutlets { get; set; }

        [Column]
        public bool AutomateBankTransactions { get; set; }

        /// <summary>
        /// Unlike the Type wrappers in other entities, this column is mapped directly as an enum
        /// type rather than through an int id.
        /// </summary>
        [Column]
        public global::ValbeVan.Common.Enums.BackupHealth BackupHealth { get; set; }

        [Column]
        public int BankDepositAutoAccountId { get; set; }

        [Column]
        public string BusinessId { get; set; }

        [Column]
        public string CR60WKey { get; set; }

        [Column]
        public bool ChargeCreditInterest { get; set; }

        [Column]
        public bool CheckCreditOnProforma { get; set; }

        [Column]
        public bool CheckInWithCard { get; set; }

        [Column]
        public string CompanyName { get; set; }

        [Column]
        public int CouponDelay { get; set; }

        // an int, as Currencies.CurrencyId and the sync's own AppConfig (002) read it
        [Column]
        public int CurrencyId { get; set; }

        [Column]
        public bool CustomerAtPresale { get; set; }

        /// <summary>
        /// Not nullable, unlike MonthlyTaskLastDate, so a row always carries some date here.
        /// </summary>
        [Column]
        public DateTime DailyTaskLastDate { get; set; }

        /// <summary>
        /// Not a column, and rebuilt on every read, so changes to the returned list are not saved.
        /// Splits on commas and drops empty pieces: "3,,7" gives [3, 7], and null or empty gives an
        /// empty list. Convert.ToInt32 accepts surrounding spaces, so "3, 7" also works, but a
        /// non-numeric piece throws FormatException.
        /// </summary>
        public List<int> DefaultDepartmentIds => string.IsNullOrEmpty(DefaultDepartments) ? new List<int>() : DefaultDepartments.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList();

        /// <summary>
        /// Comma-separated department ids, parsed by DefaultDepartmentIds.
        /// </summary>
        [Column]
        public string DefaultDepartments { get; set; }

        [Column]
        public int DefaultProfile { get; set; }

        [Column]
        public int DefaultReceipt { get; set; }

        [Column]
        public bool DisableAdvancedInventoryMetrics { get; set; }

        [Column]
        public bool DisableNoReceipt { get; set; }

        [Column]
        public bool DisablePOSExtraDetails { get; set; }

        [Column]
        public bool DisplayBarcodeOnReceipt { get; set; }

        [Column]
        public bool DisplayCreditBalanceOnReceipt { get; set; }

        [Column]
        public bool DisplayUnitOnReceipt { get; set; }

        [Column]
        public int DriversDesignationId { get; set; }

        [Column]
        public string EmailAddress { get; set; }

        [Column]
        public bool EnableAccountPosting { get; set; }

        [Column]
        public bool EnableAutoPayments { get; set; }

        [Column]
        public bool EnableBankPaymentControl { get; set; }

        [Column]
        public bool EnableCardPaymentAuth { get; set; }

        [Column]
        public bool EnableEmail { get; set; }

        [Column]
        public bool EnableLoyalty { get; set; }

        [Column]
        public bool EnableLoyaltyForCreditors { get; set; }

        [Column]
        public bool EnableNoneCashAuth { get; set; }

        [Column]
        public bool EnableOnlineSales { get; set; }

        [Column]
        public bool EnableProductLocation { get; set; }

        [Column]
        public bool EnableReceiptSign { get; set; }

        [Column]
        public bool EnableRefundReAuth { get; set; }

        [Column]
        public bool EnableRoomDowngrade { get; set; }

        [Column]
        public bool EnableRoomTypeChange { get; set; }

        [Column]
        public bool EnableSalesAgent { get; set; }

        [Column]
        public bool EnableSalesPriceAdjustment { get; set; }

        [Column]
        public bool EnableServiceProduct { get; set; }

        [Column]
        public bool EnableStaffAccount { get; set; }

        [Column]
        public bool EnableStockInTransit { get; set; }

        [Column]
        public bool EnableStockUnits { get; set; }

        [Column]
        public bool EnableStrictProforma { get; set; }

        [Column]
        public bool EnableTableWaiting { get; set; }

        [Column]
        public bool EnableWSCompany { get; set; }

        [Column]
        public bool EnableWaybill { get; set; }

        [Column]
        public bool EnableWebRefundAuthorization { get; set; }

        [Column]
        public bool EnableWholeSale { get; set; }

        [Column]
        public bool EnforceBackup { get; set; }

        [Column]
        public bool EnforceComboSellingPrice { get; set; }

        [Column]
        public bool EnforceCustomer { get; set; }

        [Column]
        public bool EnforceExpiry { get; set; }

        [Column]
        public bool EnforceSalesAgent { get; set; }

        [Column]
        public bool ExpenseAtSales { get; set; }

        [Column]
        public double FontSize { get; set; }

        [Column]
        public string GuestIdUploadPath { get; set; }

        [Column]
        public bool HideLocationOnReceipt { get; set; }

        [Column]
        public bool HideTaxOnReceipt { get; set; }

        [Column]
        public bool IncludeWHLocationOnReceipt { get; set; }

        [Column]
        public decimal InterestRate { get; set; }

        [Column]
        public bool KitchenMode { get; set; }

        /// <summary>
        /// This and the next two backup times are nullable, so a row can hold no value for them.
        /// </summary>
        [Column]
        public DateTime? LastBackup { get; set; }

        [Column]
        public DateTime? LastCloudBackup { get; set; }

        [Column]
        public DateTime? LastExternalBackup { get; set; }

        [Column]
        public int LoanAccountId { get; set; }

        [Column]
        public int LoanExpenseId { get; set; }

        /// <summary>
        /// Stored as a LINQ to SQL Binary; LogoArray converts it to a byte array.
        /// </summary>
        [Column]
        public global::System.Data.Linq.Binary Logo { get; set; }

        /// <summary>
        /// Not a column. The null-conditional makes a missing logo give null instead of throwing.
        /// </summary>
        public byte[] LogoArray => Logo?.ToArray();

        [Column]
        public decimal LoyaltyCouponValue { get; set; }

        [Column]
        public string LoyaltyMode { get; set; }

        [Column]
        public decimal LoyaltyPointValue { get; set; }

        [Column]
        public int LoyaltyProgram { get; set; }

        [Column]
        public decimal LoyaltyThreshold { get; set; }

        [Column]
        public string LoyaltyValidity { get; set; }

        [Column]
        public bool MergeLoyaltyCoupon { get; set; }

        [Column]
        public bool MergePresaleItems { get; set; }

        [Column]
        public bool MonitorPackedInvoices { get; set; }

        [Column]
        public bool MonitorStaffYearsSpent { get; set; }

        [Column]
        public DateTime? MonthlyTaskLastDate { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.NegativeStockType NegativeStockType { get; set; }

        [Column]
        public int NotifyMonthsToExpiry { get; set; }

        [Column]
        public int OrderPeriod { get; set; }

        [Column]
        public int OutletId { get; set; }

        [Column]
        public int PasswordDaysToExpire { get; set; }

        [Column]
        public int PaymentRefRestrictLimit { get; set; }

        [Column]
        public string PhoneNo { get; set; }

        [Column]
        public int PreSaleValidity { get; set; }

        [Column]
        public bool PriceLevelOverProfile { get; set; }

        [Column]
        public decimal PriceModel { get; set; }

        [Column]
        public bool PrintEvacuation { get; set; }

        [Column]
        public bool PrintPresaleCode { get; set; }

        [Column]
        public int ProfilePriceRounding { get; set; }

        /// <summary>
        /// Comma-separated PaymentMode numbers, parsed by GetRefundPaymentTypes.
        /// </summary>
        [Column]
        public string RefundPaymentTypes { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public bool RemovePointer { get; set; }

        [Column]
        public DateTime ReorderActivityDate { get; set; }

        [Column]
        public DateTime ReorderEndDate { get; set; }

        [Column]
        public int ReorderSaferPeriod { get; set; }

        [Column]
        public int ReorderThreshold { get; set; }

        [Column]
        public int ReportLimit { get; set; }

        [Column]
        public bool SetPriceAtSales { get; set; }

        [Column]
        public bool ShowCostOnPrint { get; set; }

        [Column]
        public bool ShowLocationOnReceipt { get; set; }

        [Column]
        public bool ShowProfitOnSales { get; set; }

        [Column]
        public bool ShowStoreOnReceipt { get; set; }

        [Column]
        public int StaffNotifyYears { get; set; }

        [Column]
        public int Streak { get; set; }

        /// <summary>
        /// Stored as an int. SyncSettingsDialog casts it to and from SyncModes and writes it back
        /// on submit.
        /// </summary>
        [Column]
        public int SyncMode { get; set; }

        /// <summary>
        /// SyncSettingsDialog only writes values of 1 or more here.
        /// </summary>
        [Column]
        public int SyncTranxCount { get; set; }

        [Column]
        public int TaxCalculationMode { get; set; }

        /// <summary>
        /// JSON text that this class stores without parsing.
        /// </summary>
        [Column]
        public string TaxConfigurationJson { get; set; }

        [Column]
        public decimal TaxRate { get; set; }

        [Column]
        public string ThankYouMessage { get; set; }

        [Column]
        public bool TrackDelivery { get; set; }

        [Column]
        public int TransactorValidityDays { get; set; }

        [Column]
        public int TransferMarkup { get; set; }

        [Column]
        public string WSCompanyName { get; set; }

        [Column]
        public int WebSafeQuantity { get; set; }

        [Column]
        public string Website { get; set; }

        /// <summary>
        /// Skips null or empty parts: phone only gives "phone", both give "phone, email", and
        /// neither gives an empty string.
        /// </summary>
        public string GetContact() => string.Join(", ", new[] { PhoneNo, EmailAddress }.Where(x => !string.IsNullOrEmpty(x)));

        /// <summary>
        /// Null is read as empty and yields an empty array, while "1,3" yields the PaymentMode
        /// values 1 and 3. Numbers with no matching member still cast, and a non-numeric piece
        /// throws FormatException.
        /// </summary>
        public PaymentMode[] GetRefundPaymentTypes() => (RefundPaymentTypes ?? string.Empty)
            .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(x => (PaymentMode)Convert.ToInt32(x)).ToArray();

        /// <summary>
        /// The on/off settings: every ConfigItem that names a bool column here, with its current
        /// value. Nothing assigns the items to the other ConfigItemGroups, so all stand in General.
        /// </summary>
        public List<global::ValbeVan.Common.Desktop.Models.SettingGroup> GetGroups()
        {
            // A ConfigItem counts only when its name matches a public property here whose type is
            // bool. Names matching an int or string column, or no property at all, are skipped.
            // Items come in the order Enum.GetValues returns, ascending by value.
            var items = Enum.GetValues(typeof(ConfigItem)).Cast<ConfigItem>()
                .Select(x => new { Item = x, Property = GetType().GetProperty(x.ToString()) })
                .Where(x => x.Property != null && x.Property.PropertyType == typeof(bool))
                .Select(x => new global::ValbeVan.Common.Desktop.Models.SettingItem
                {
                    // Every item is put in General. The regex inserts a space before each capital
                    // not at a word start, so AllowNegative becomes "Allow Negative". Runs of
                    // capitals split letter by letter, so EnableWSCompany becomes "Enable W S
                    // Company".
                    Item = x.Item,
                    Group = ConfigItemGroup.General,
                    Description = System.Text.RegularExpressions.Regex.Replace(x.Item.ToString(), "(\\B[A-Z])", " $1"),
                    Value = (bool)x.Property.GetValue(this)
                }).ToList();

            // Always returns exactly one General group. If no enum member matches a bool column,
            // that group's item list is empty.
            return new List<global::ValbeVan.Common.Desktop.Models.SettingGroup>
            {
                new global::ValbeVan.Common.Desktop.Models.SettingGroup { Id = ConfigItemGroup.General, Description = ConfigItemGroup.General.ToString(), SettingItems = items }
            };
        }
    }
}
