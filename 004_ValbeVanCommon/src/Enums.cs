/*
 * Declares the shared enumerations used for accounts, appointments, assets, backups, devices,
 * payments, configuration keys and connection targets. Members without explicit values are
 * numbered from 0 in declaration order. Inserting or reordering a member therefore shifts the
 * number of every later member wherever those numbers are stored or compared.
 */
namespace ValbeVan.Common;

public enum AccountHeads
{
    Assets,
    Capital,
    Cash,
    DirectCost,
    Equity,
    Expenses,
    Liabilities,
    Revenue
}

public enum AccountItemTypes
{
    Expenses,
    CostOfSales,
    ServiceCharge
}

public enum AccountType
{
    Operational,
    Cash,
    Bank
}

public enum Accounts
{
    /// <summary>
    /// Explicit values fix the number of each account. After Expenditure at 10 the values jump to
    /// 20, leaving 11 to 19 unassigned.
    /// </summary>
    Main = 0,
    Cash = 1,
    Receivables = 2,
    Payables = 3,
    Purchases = 4,
    Sales = 5,
    Salary = 6,
    GeneralCostOfSales = 7,
    SalesTax = 8,
    Income = 9,
    Expenditure = 10,
    OperationalExpenses = 20
}

public enum AppointmentItemTypes
{
    Test,
    Treatment,
    OtherService,
    Disgnosis,
    Prescription
}

public enum AppointmentTypes
{
    General,
    Antenatal,
    Vaccination
}

public enum AssetStatus
{
    Available,
    Maintenance,
    Damaged,
    Lost,
    Stolen,
    Transferred,
    Sold
}

public enum AssetType
{
    Depreciating,
    Appreciating
}

public enum AttendanceDevices
{
    ZKTEco,
    Realand,
    GenericC108U,
    Timmy,
    Yoko,
    YokoByName
}

public enum BackupDateType
{
    LastBackup,
    LastExternalBackup,
    LastCloudBackup
}

public enum BackupHealth
{
    Risk,
    Warning,
    Secure
}

public enum BackupType
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches none of these members.
    /// </summary>
    Full = 1,
    Differential = 2,
    TransactionLog = 3
}

public enum BankDepositStatus
{
    Available,
    Used
}

public enum BankStatus
{
    /// <summary>
    /// Pending is 0, so an unset status reads as Pending.
    /// </summary>
    Pending,
    Paid,
    Confirmed
}

public enum BarcodePrintMode
{
    BarcodeOnly,
    PriceOnly,
    BarcodeAndPrice,
    Prescription
}

public enum BirthdayFilters
{
    /// <summary>
    /// None is 0 and is therefore the value of an unset filter.
    /// </summary>
    None,
    Today,
    Tomorrow,
    ThisWeek,
    ThisMonth,
    NextWeek,
    NextMonth,
    Next3Days,
    Next7Days,
    Next30Days
}

public enum BitelPaymentDetailsIndex
{
    /// <summary>
    /// Members take the values 0 through 8 in order, so the order itself sets the index each name
    /// yields.
    /// </summary>
    TerminalId,
    TransactionNumber,
    PaymentType,
    Brand,
    AID,
    PAN,
    ResponseCode,
    Status,
    AuthCode
}

public enum BloodGroup
{
    /// <summary>
    /// Unknown is 0, which makes it the value of an unset BloodGroup.
    /// </summary>
    Unknown,
    APositive,
    ANegative,
    ABPositive,
    ABNegative,
    BPositive,
    BNegative,
    OPositive,
    ONegative
}

public enum CardType
{
    Authorization,
    CloseLock,
    Record,
    RoomNumber,
    TimeSync,
    LossReport,
    GroupNumberSetting,
    Guest,
    CheckOut,
    GroupNumber,
    Emergency,
    Master,
    Floor,
    Building
}

public enum CartItemType
{
    Products,
    Services,
    Expenses,
    Combo
}

public enum ChartItemType
{
    Monthly,
    ThisMonth,
    Today
}

public enum ChequeStatus
{
    /// <summary>
    /// Pending is 0, so a cheque status that is never assigned reads as Pending.
    /// </summary>
    Pending,
    Presented,
    Cleared,
    Rejected,
    Returned,
    Replaced
}

public enum CloudConnectionMode
{
    Direct,
    Proxy
}

public enum CloudURLs
{
    Connection,
    GetQueries,
    PostQueries,
    DeleteQueries,
    GetOutlets
}

public enum ConfigItem
{
    /// <summary>
    /// Each key's number is its position in this list. New keys added at the end leave the existing
    /// numbers unchanged, while keys inserted earlier renumber everything after them.
    /// </summary>
    EnableLoyalty,
    LoyaltyPointValue,
    LoyaltyThreshold,
    LoyaltyCouponValue,
    LoyaltyMode,
    LoyaltyValidity,
    CouponDelay,
    EnableLoyaltyForCreditors,
    TaxCalculationMode,
    TaxRate,
    HideTaxOnReceipt,
    EnableWholeSale,
    AddSalesComment,
    ProfilePriceRounding,
    CustomerAtPresale,
    AutoSalesFromMove,
    ExpenseAtSales,
    TrackDelivery,
    HideSalesQuantity,
    MonitorPackedInvoices,
    EnableSalesAgent,
    CheckCreditOnProforma,
    EnableStrictProforma,
    SetPriceAtSales,
    EnablePaymentSchedule,
    PreSaleValidity,
    DisplayTotalStocksOnSales,
    ShowProfitOnSales,
    AutoRequestProductOnSales,
    EnableStaffAsCustomer,
    EnableStaffAccount,
    EnableSync,
    EnableOnlineSales,
    SyncMode,
    IgnoreUniversalPrice,
    SyncTranxCount,
    WebSafeQuantity,
    AutoReceive,
    AllowNegative,
    AutoTransferByDefault,
    EnforceExpiry,
    AutoTransferToStores,
    AutoTransferToOutlets,
    AuthorizeProfileChange,
    AuthorizeCreditSales,
    AuthorizePOSProviderChange,
    EnableWebRefundAuthorization,
    EnableRefundReAuth,
    EnableNoneCashAuth,
    EnableCardPaymentAuth,
    DefaultReceipt,
    PrintPresaleCode,
    HideLocationOnReceipt,
    DisplayBarcodeOnReceipt,
    DisplayCreditBalanceOnReceipt,
    IncludeWHLocationOnReceipt,
    DisplayUnitOnReceipt,
    DisableNoReceipt,
    TrackDispensary,
    AllowOvertime,
    AbsenceDeductionDays,
    ChargeCreditInterest,
    InterestRate,
    EnableWSCompany,
    AutoReceiveOutletTransfer,
    AutoCapitalize,
    DisablePOSExtraDetails,
    DisableUncheckedInvoiceSales,
    EnableWaybill,
    EnableCustomerExpense,
    EnableReceiptSign,
    EnableServiceProduct,
    EnableStockUnits,
    EnableSalesPriceAdjustment,
    WSCompanyName,
    ReorderNotificationMonths,
    NotifyMonthsToExpiry,
    MonitorStaffYearsSpent,
    MergeLoyaltyCoupon,
    PrintEvacuation,
    EnableBankPaymentControl,
    CheckInWithCard,
    ShowCostOnPrint,
    ApplyStreak,
    PriceLevelOverProfile,
    AllowTillControl,
    ShowStoreOnReceipt,
    KitchenMode,
    RestrictOutletItems,
    EnableTableWaiting,
    EnableRoomTypeChange,
    EnableRoomDowngrade,
    MergePresaleItems,
    ApplyAutoDiscount,
    AddFreeItemsToSales,
    LimitNegativeToTotalStocks,
    EnableStockInTransit,
    EnforceCustomer,
    EnforceSalesAgent,
    EnableAutoPayments,
    EnforceComboSellingPrice,
    EnableZeroUncountedStocks
}

public enum ConfigItemGroup
{
    /// <summary>
    /// General is 0 and is therefore the default group.
    /// </summary>
    General,
    Sales,
    Inventory,
    Loyalty,
    SalesTax,
    Payment,
    Authorization,
    Receipt,
    Synchronization,
    Payroll,
    Hotel
}

public enum ConnectionIndex
{
    /// <summary>
    /// Local is 0, the value a ConnectionIndex takes when it is not set.
    /// </summary>
    Local,
    Cloud,
    Web
}
