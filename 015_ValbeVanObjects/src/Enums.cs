/*
 * Declares the namespace's shared enums, all with int as underlying type and numbered from 0 in
 * declaration order unless a member sets a value. Some set explicit values, leaving gaps or
 * negative sentinels, and JournalTypes and SalesStatus give one value more than one name. Members
 * with like names in different enums often carry different numbers, so casting a value from one
 * enum to another can land on another member. Inserting or reordering members renumbers every
 * later member, which changes the meaning of any number kept from before.
 */
namespace ValbeVan.Objects
{

    public enum AccountItemTypes
    {
        Expenses,
        CostOfSales,
        ServiceCharge
    }

    //Ledger Account Types
    public enum AccountType
    {
        /// <summary>
        /// Operational is 0, so an unset AccountType field reads as Operational rather than Cash or
        /// Bank.
        /// </summary>
        Operational,
        Cash,
        Bank
    }

    public enum Accounts
    {
        Main,
        Cash,
        Receivables,
        Payables,
        Purchases,
        Sales,
        Salary,
        GeneralCostOfSales,
        SalesTax,
        Income,
        Expenditure,
        /// <summary>
        /// Main to Expenditure run 0 to 10; OperationalExpenses is pinned to 20, so 11 to 19 name
        /// no member and a cast of 15 yields an unnamed value.
        /// </summary>
        OperationalExpenses = 20
    }

    /// <summary>
    /// Test 0 through Prescription 4.
    /// </summary>
    public enum AppointmentItemTypes
    {
        Test,
        Treatment,
        OtherService,
        Disgnosis,
        Prescription
    }

    /// <summary>
    /// General is 0 here as in ConsultationType, but Antenatal is 1 here and 2 there, since
    /// ConsultationType puts MedicalCheck before it; casting between the two shifts it.
    /// </summary>
    public enum AppointmentTypes
    {
        General,
        Antenatal,
        Vaccination
    }

    /// <summary>
    /// Available is 0, the default; Sold, the last, is 6.
    /// </summary>
    public enum AssetStatus
    {
        Available,
        Maintenance,
        Damaged,
        Lost,
        Stolen,
        Transfered,
        Sold
    }

    public enum AssetType
    {
        Depreciating,
        Appreciating
    }

    /// <summary>
    /// Six members numbered 0 to 5 in the order shown.
    /// </summary>
    public enum AttendanceDevices
    {
        ZKTEco,
        Realand,
        GenericC108U,
        Timmy,
        Yoko,
        YokoByName
    }

    /// <summary>
    /// LastBackup 0, LastExternalBackup 1 and LastCloudBackup 2 follow the same order as
    /// BackupLogEntry's Local, External and Cloud flags.
    /// </summary>
    public enum BackupDateType
    {
        LastBackup,
        LastExternalBackup,
        LastCloudBackup
    }

    /// <summary>
    /// Risk 0, Warning 1 and Secure 2, so numeric comparison orders them Risk, then Warning, then
    /// Secure.
    /// </summary>
    public enum BackupHealth
    {
        Risk,
        Warning,
        Secure
    }


    /// <summary>
    /// Numbering starts at 1, so Full is 1, Differential 2 and TransactionLog 3; the default value
    /// 0 names no member and prints as "0".
    /// </summary>
    public enum BackupType
    {
        Full = 1,
        Differential,
        TransactionLog
    }

    public enum BankDepositStatus
    {
        Available,
        Used
    }

    /// <summary>
    /// Pending 0, Paid 1, Confirmed 2; a new field defaults to Pending.
    /// </summary>
    public enum BankStatus
    {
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

    /// <summary>
    /// Shares its first six members and their numbers with Defaults.BitelStringIndex, but
    /// ResponseCode 6 and Status 7 push AuthCode to 8 here, against 6 there.
    /// </summary>
    public enum BitelPaymentDetailsIndex
    {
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

    /// <summary>
    /// Unknown is 0, so an unset value reads as Unknown; the eight groups run APositive 1 to
    /// ONegative 8.
    /// </summary>
    public enum BloodGroup
    {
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


    /// <summary>
    /// Fourteen members, Authorization 0 to Building 13.
    /// </summary>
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

    /// <summary>
    /// Products 0, Services 1, Expenses 2, Combo 3.
    /// </summary>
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


    /// <summary>
    /// Pending 0 through Replaced 5; the default is Pending.
    /// </summary>
    public enum ChequeStatus
    {
        Pending,
        Presented,
        Cleared,
        Rejected,
        Returned,
        Replaced
    }

    /// <summary>
    /// Connection 0 through GetOulets 4.
    /// </summary>
    public enum CloudURLs
    {
        Connection,
        GetQueries,
        PostQueries,
        DeleteQueries,
        GetOulets
    }

    public enum ConfigItem
    {
        /// <summary>
        /// Ninety-two members numbered 0 to 91 in order: EnableLoyalty is 0, TaxRate 9 and
        /// EnableRoomDowngrade 91; new items added at the end keep every earlier number.
        /// </summary>
        EnableLoyalty,
        LoyaltyPointValue,
        LoyaltyThreshold, //Total sales value to earn one Point value 
        LoyaltyCouponValue, //Minimum Points to Redeem Coupon
        LoyaltyMode,  //Revenue / Margin
        LoyaltyValidity, //Dyas
        CouponDelay, //Dyas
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
        EnableRoomDowngrade
    }

    public enum ConfigItemGroup
    {
        /// <summary>
        /// General 0 through Hotel 10, eleven groups in all.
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

    public enum ConnectonIndex
    {
        Local,
        Cloud,
        Web
    }

    public enum ConsultationType
    {
        General,
        MedicalCheck,
        Antenatal,
        BabyVaccination
    }

    public enum CurrentReservationType
    {
        Booking,
        Reservation
    }

    /// <summary>
    /// Products 0, Services 1, Transactors 2, the same numbers SaleSummaryKeyType gives its members
    /// of those names.
    /// </summary>
    public enum CustomTagType
    {
        Products,
        Services,
        Transactors
    }

    public enum CustomerReportType
    {
        All,
        Loyal,
        Credit
    }

    public enum EvacuationPurpose
    {
        General,
        Expenses,
        Payment
    }

    /// <summary>
    /// Values are 8 and 9 rather than 0 and 1, so (int)FontSizes.Small is 8; the default 0 names
    /// neither member.
    /// </summary>
    public enum FontSizes
    {
        Small = 8,
        Medium = 9
    }

    public enum Gender
    {
        /// <summary>
        /// Male 0 and Female 1 follow the default numbering, Unknown is pinned to 3, and 2 names no
        /// member; an unset Gender reads as Male, not Unknown.
        /// </summary>
        Male,
        Female,
        Unknown = 3
    }


    public enum Genotype
    {
        /// <summary>
        /// Unknown is 0, so an unset Genotype reads as Unknown.
        /// </summary>
        Unknown,
        AA,
        AS,
        SS
    }

    public enum HardwareProfileComponents
    {
        /// <summary>
        /// CpuId 0, HDDSeriealNo 1, VolumeSerial 2.
        /// </summary>
        CpuId,
        HDDSeriealNo,
        VolumeSerial
    }

    public enum HealthRecordType
    {
        /// <summary>
        /// Thirty-three members, Allergies 0 to Save 32; Vitals is 25, Transaction 26, and
        /// CreateField through Save take 27 to 32.
        /// </summary>
        Allergies,
        Appointment,
        ClinicalFindings,
        Complain,
        ComplianceAssessment,
        Consultation,
        Diagnosis,
        DietryInformation,
        Documents,
        FamilyHistory,
        LabTests,
        MedicalCondition,
        MedicalHistory,
        Medication,
        ParaClinicalFindings,
        PhysicalExamination,
        Reactions,
        Recommendation,
        SocialHistory,
        Surgery,
        SurgicalHistory,
        SystemReview,
        TreatmentPlan,
        Treatments,
        Vaccination,
        Vitals,
        Transaction,
        CreateField,
        Create,
        Alter,
        Modify,
        Invalidate,
        Save

    }

    public enum IdType
    {
        /// <summary>
        /// None 0 through Other 6; an unset IdType reads as None.
        /// </summary>
        None,
        Passport,
        DriversLicense,
        NationalId,
        VotersCard,
        CompanyId,
        Other
    }

    public enum InfractionStatus
    {
        Pending,
        Reviewing,
        Applied,
        Resolved
    }

    public enum InfractionType
    {
        Cash,
        Point
    }

    /// <summary>
    /// None 0, Daily 1, through Annually 8.
    /// </summary>
    public enum Interval
    {
        None,
        Daily,
        Weekly,
        BiWeekly,
        Monthly,
        BiMonthly,
        Quaterly,
        Semiannually,
        Annually
    }

    public enum InvoiceTypes
    {
        Proforma,
        PreSales
    }

    public enum ItemCountDataIndex
    {
        /// <summary>
        /// Skip is -1, so Code is 0, Quantity 1, Expiry 2, TimeStamp 3 and Key 4; the default value
        /// 0 is Code, not Skip.
        /// </summary>
        Skip = -1,
        Code,
        Quantity,
        Expiry,
        TimeStamp,
        Key
    }


    public enum JournalTypes
    {
        /// <summary>
        /// ProductPurchase 0 through SalesQuotation 40 carry distinct values, for example Reversal
        /// 13 and StockTransferIn 23; the aliases below reuse some of these.
        /// </summary>
        ProductPurchase,
        Sales,
        Interest,
        Deposit,
        RefundPayment,
        Incomes,
        Expenses,
        StaffLoan,
        Payroll,
        SupplyRefund,
        PayOut,
        AccountPostings,
        SalesTax,
        Reversal,
        InternalTransfer,
        Expenditure,
        Commission,
        ExternalLoan,
        Reservation,
        CancelledReservation,
        RoomExtension,
        RoomUpgrade,
        RoomDowngrade,
        StockTransferIn,
        StockCount,
        StockReturn,
        StockReset,
        WriteOff,
        ConsignmentStockReturn,
        AdjustmentIn,
        Return,
        ServedReturn,
        UnservedReturn,
        StockTransferOut,
        Production,
        Wastage,
        WastageAppendage,
        DeliveryNote,
        ConsignmentStockSupply,
        AdjustmentOut,
        SalesQuotation,
        /// <summary>
        /// Purchase and Supply equal ProductPurchase (0), Refund and CanceledStockItemVoid equal
        /// RefundPayment (4), Cancellation equals Reversal (13) and Invoice equals Sales (1). Equal
        /// values compare equal, a switch may hold only one case per value, and ToString on a
        /// shared value may give any of its names.
        /// </summary>
        Purchase = ProductPurchase,
        Supply = ProductPurchase,
        Refund = RefundPayment,
        CanceledStockItemVoid = RefundPayment,
        Cancellation = Reversal,
        Invoice = Sales
    }


    public enum LayawaySource
    {
        /// <summary>
        /// Sales 0 through OutletTransfer 6.
        /// </summary>
        Sales,
        Presales,
        Wholesale,
        Proforma,
        Purchase,
        StoreTransfer,
        OutletTransfer
    }

    public enum LedgerSummaryType
    {
        /// <summary>
        /// All 0, Receivable 1, Payable 2.
        /// </summary>
        All,
        Receivable,
        Payable
    }

    public enum LoanStatus
    {
        /// <summary>
        /// Pending 0 through Returned 3.
        /// </summary>
        Pending,
        Approved,
        Paid,
        Returned
    }

    public enum LogType
    {
        /// <summary>
        /// Inf 0, Wrn 1, Err 2.
        /// </summary>
        Inf,
        Wrn,
        Err
    }

    public enum LoyaltyModes
    {
        /// <summary>
        /// Revenue 0, CreentMargin 1, OriginalMargin 2.
        /// </summary>
        Revenue,
        CreentMargin,
        OriginalMargin
    }

    public enum Marital
    {
        Single,
        Married,
        Separated,
        Divorced,
        Widowed
    }

    public enum MealStatus
    {
        /// <summary>
        /// Pending 0 through Packed 4.
        /// </summary>
        Pending,
        Preparing,
        Done,
        Served,
        Packed
    }

    public enum MedicalServiceTypes
    {
        Tests,
        Procedures,
        Others
    }


    public enum MedicationType
    {
        Prescribed,
        NonePrescribed
    }

    public enum MovementStatus
    {
        /// <summary>
        /// Pending 0, Received 1; a new movement field defaults to Pending.
        /// </summary>
        Pending,
        Received
    }

    public enum Movements
    {
        Forward,
        Backward
    }

    public enum NominalLedgers
    {
        /// <summary>
        /// FinanceExpenses 0 to CurrentLiabilities 3, then CostOfSales pinned to 5,
        /// NoneCurrentAssets to 7 with NoneCurrentLiabilities 8 and OperationalExpenses 9 after it,
        /// and Revenue pinned to 12; 4, 6, 10 and 11 name no member.
        /// </summary>
        FinanceExpenses,
        DistributionExpenses,
        CurrentAssets,
        CurrentLiabilities,
        CostOfSales = 5,
        NoneCurrentAssets = 7,
        NoneCurrentLiabilities,
        OperationalExpenses,
        Revenue = 12
    }

    public enum OnlineOrderStatus
    {
        /// <summary>
        /// Pending 0 through Cancelled 5.
        /// </summary>
        Pending,
        AwaitingPayment,
        AwaitingConfirmation,
        Paid,
        Delivered,
        Cancelled
    }

    public enum OrderRecipientType
    {
        Supplier,
        Outlet
    }

    public enum OrderStatus
    {
        Pending,
        Supplied,
        Expired
    }

    public enum POSTerminalProviders
    {
        /// <summary>
        /// None is 0, so an unset provider reads as None; the four providers take 1 to 4.
        /// </summary>
        None,
        Evlator,
        UnifiedPaymentVerifone,
        UnifiedPaymentBitel,
        GlobalAccelerexNexgo
    }

    public enum PaymentMode
    {
        /// <summary>
        /// Cash 0 through WebPayment 5; an unset mode reads as Cash.
        /// </summary>
        Cash,
        Cheque,
        Card,
        Credit,
        BankPayment,
        WebPayment
    }

    public enum PayrollExemptionTypes
    {
        Lateness,
        Overtime
    }

    public enum PayrollStatus
    {
        Pending,
        Approved,
        Completed
    }

    public enum PeriodOptions
    {
        /// <summary>
        /// Values are 1, 7, 30 and 365, each period's length in days with a month taken as 30; the
        /// default 0 names no member.
        /// </summary>
        Days = 1,
        Weeks = 7,
        Months = 30,
        Year = 365
    }

    public enum PremiumTypes
    {
        Basic,
        Allowance,
        Deduction
    }

    public enum Premiums
    {
        /// <summary>
        /// BasicAllowance 0 through Contributions 8.
        /// </summary>
        BasicAllowance,
        TransportionAllowance,
        HousingAllowance,
        TaxDeduction,
        PensionDeduction,
        MiscAllowances,
        Extra,
        SecurityDeposit,
        Contributions
    }

    public enum PriceCostFilter
    {
        PriceGreaterThanCost,
        PriceEqualToCost,
        PriceLessThanCost
    }

    public enum PriceModels
    {
        /// <summary>
        /// Fixed 0, Margin 1, Free 2.
        /// </summary>
        Fixed,
        Margin,
        Free
    }

    public enum PriceTypes
    {
        Cost,
        Retail,
        PriceLevel,
        Profile,
        Wholesale
    }

    public enum PrintMode
    {
        /// <summary>
        /// Print 0, then five export modes, ExportToPDF 1 to ExportToJPG 5.
        /// </summary>
        Print,
        ExportToPDF,
        ExportToWord,
        ExportToExcel,
        ExportToPNG,
        ExportToJPG
    }

    public enum PrintOrientations
    {
        Portrait,
        LandScape
    }

    public enum PrintSize
    {
        /// <summary>
        /// None 0, Receipt 1, A4 2, PDF 3.
        /// </summary>
        None,
        Receipt,
        A4,
        PDF
    }

    public enum Printer
    {
        Default,
        Receipt,
        Barcode
    }


    public enum ProductSelectMode
    {
        /// <summary>
        /// AllProducts 0, Department 1, Category 2, Manufacturer 3, SelectedProducts 4;
        /// SalesFilterList has Category 1 and Department 2, so casting between the two swaps them.
        /// </summary>
        AllProducts,
        Department,
        Category,
        Manufacturer,
        SelectedProducts
    }

    public enum ProductSwictItem
    {
        /// <summary>
        /// Taxable 0 through Online 3.
        /// </summary>
        Taxable,
        Watched,
        RawMaterial,
        Online
    }

    public enum ProductionStatus
    {
        /// <summary>
        /// Pending 0, InProgress 1, Complete 2, Cancelled 3.
        /// </summary>
        Pending,
        InProgress,
        Complete,
        Cancelled
    }

    public enum ProductionType
    {
        Core,
        Kitchen,
        Restaurant,
        PackProduct,
        UnpackProduct
    }

    public enum ProfilePricing
    {
        /// <summary>
        /// MockOnPrice 0, MarkupCost 1, DiscountOnPrice 2.
        /// </summary>
        MockOnPrice,
        MarkupCost,
        DiscountOnPrice
    }

    public enum ProformaSource
    {
        Wholesale,
        Retail,
        Items
    }

    public enum PromoMode
    {
        Gross,
        Profit
    }

    public enum PromoType
    {
        Coupon,
        Point,
        Gift
    }

    public enum RPSummaryKeys
    {
        /// <summary>
        /// Transactor 0, Day 1, Week 2, Month 3, Quater 4, Outlet 5. SalesSummaryKeys numbers the
        /// same names differently, for example Day 7 and Outlet 4, so a cast from here lands on
        /// another member: RPSummaryKeys.Day, 1, becomes SalesSummaryKeys.Category.
        /// </summary>
        Transactor,
        Day,
        Week,
        Month,
        Quater,
        Outlet
    }

    public enum RefundItemSerializeIndex
    {
        /// <summary>
        /// Code 0, Description 1, Price 2, Quantity 3, in the order shown.
        /// </summary>
        Code,
        Description,
        Price,
        Quantity
    }

    public enum RefundStatus
    {
        /// <summary>
        /// Pending 0, Rejected 1, Authorized 2, Completed 3.
        /// </summary>
        Pending,
        Rejected,
        Authorized,
        Completed
    }

    public enum RefundTypes
    {
        Normal,
        DestroyReceipt
    }

    public enum ReservationStatus
    {
        /// <summary>
        /// Pending 0, CheckedIn 1, CheckedOut 2, Cancel 3, Booking 4; the default 0 is Pending.
        /// </summary>
        Pending,
        CheckedIn,
        CheckedOut,
        Cancel,
        Booking,
        /// <summary>
        /// ReservedRooms hold ValbeVan.Common.Enums.ReservationStatus numbers, none of which means
        /// not arrived; -1 is one no stored status carries.
        /// </summary>
        NotArrived = -1
    }


    public enum RoleGroups
    {
        /// <summary>
        /// Stores 0 through DataManagement 14.
        /// </summary>
        Stores,
        Products,
        Inventory,
        Customers,
        Staffs,
        Miscellaneous,
        Accounts,
        Payroll,
        Sales,
        JournalReports,
        InventoryReports,
        AccountsReports,
        CustomersReports,
        StaffsReports,
        DataManagement
    }

    public enum RoleTypes
    {
        /// <summary>
        /// Paged 0, Action 1, Hidden 2.
        /// </summary>
        Paged,
        Action,
        Hidden
    }

    public enum Roles
    {
        /// <summary>
        /// 235 members numbered 0 to 234 in order, from Stores 0 to MergeTransactors 234; for
        /// example ChangePrice is 4 and Dashboard 231. Roles added at the end keep every earlier
        /// number.
        /// </summary>
        Stores,
        Departments,
        Manufacturers,
        ProductCategories,
        ChangePrice,
        Products,
        WholesaleDefinition,
        WatchlistItems,
        /// <summary>
        /// Supppliers, value 8, is a separate member from Suppliers, value 220.
        /// </summary>
        Supppliers,
        Supplies,
        VoidSupplies,
        AdjustStocks,
        Stocks,
        StockPosting,
        StockMovement,
        AuthorizeRefunds,
        GenerateProfomaInvoice,
        GenerateOrder,
        PendingOrders,
        DeleteOrder,
        IssueDiscounts,
        Qualifications,
        Designations,
        Regions,
        Customers,
        CreditCustomers,
        LoyalCustomers,
        Staffs,
        UserManagement,
        StaffLogItems,
        StaffLog,
        ReprintReceipt,
        InvoiceDetails,
        StoreSettings,
        LoyaltySetup,
        ExpenseItems,
        Expenses,
        Accounts,
        AccountPosting,
        CustomersAccount,
        SuppliersAccount,
        Evacuation,
        Banks,
        AttendanceGroups,
        StaffLoan,
        AuthorizeLoan,
        PayrollStaffs,
        Payroll,
        AuthorizePayroll,
        Sales,
        TransactionSummary,
        SalesReport,
        RefundsReport,
        DiscountReport,
        SalesMarginReport,
        StockReport,
        ProductSalesTracking,
        SupplybyProduct,
        Orders,
        ProformaInvoices,
        StockAdjustments,
        ReorderList,
        AccountsSummary,
        LedgerSummary,
        AccountReceivable,
        AccountPayable,
        Incomes,
        StaffLoanReport,
        DeductionsAndBonuses,
        /// <summary>
        /// Payrolls is 69, a separate member from Payroll at 47.
        /// </summary>
        Payrolls,
        Ledgers,
        BalanceSheet,
        ChequeLogs,
        CustomersList,
        CreditCustomersList,
        LoyalCustomersList,
        StaffList,
        StaffLogs,
        UsersList,
        UserActivities,
        SalesSummary,
        Services,
        ExpiringProducts,
        MovementSummary,
        StockMovements,
        WarehouseTracker,
        LoyalCustomerLedger,
        InventoryTracker,
        SupplySummary,
        EndofDay,
        ReturnOutward,
        SupplybyInvoice,
        Coupons,
        CountStocks,
        DeletedProducts,
        ReturnToWarehouse,
        ProductRanking,
        AuthorizeCoupon,
        CreditCustomerLedger,
        LoyalSales,
        CustomerRanking,
        PriceProfiles,
        ChangeDesignatedPrice,
        SetupStore,
        DownloadStocks,
        UploadSales,
        SalesAnalysis,
        EvacuateCash,
        PreSales,
        ReturnOutwardReport,
        PresalesReport,
        PresalesSummary,
        ReceiveStocks,
        Locations,
        CashOnly,
        RefundSummary,
        AuthorizeCreditSales,
        CreateLoyalCustomersAtSales,
        WorkFreeDays,
        TaxableProducts,
        AuthorizeWatchListSales,
        Wholesale,
        PriceLevels,
        BonusDeduction,
        StockAdjustmentTypes,
        StaffAnalysis,
        OnlineProducts,
        TransferToOutlets,
        UniversalStocks,
        ExpensesReport,
        BankAccounts,
        AuthorizePOSTerminalChange,
        PayrollExemptions,
        Patients,
        MedicalServices,
        Appointments,
        MedicalTests,
        OldServices,
        Deductions,
        PatientsReport,
        Attendance,
        ScheduleReport,
        Schedules,
        Payee,
        AuthorizePayments,
        AuthorizeProfileChange,
        TransactiionDetails,
        ProductSales,
        ServiceSales,
        OnlineWholesaleItems,
        OutletTransfers,
        UpdateExpiry,
        DiscountSales,
        InPatients,
        AvailableBeds,
        StaffAttendance,
        EvacuationSummary,
        WholesalesReport,
        WholesaleSummary,
        ExpenseDetails,
        PaymentSummary,
        PaymentDetails,
        ViewSalesMargin,
        ProductLogs,
        ScanInvoice,
        AuthorizeInvoice,
        SignInvoice,
        SetPriceAtSales,
        PaymentShedules,
        UpdateInterestRate,
        StocksByStores,
        StockAge,
        LoyalBalances,
        UpdateMarginCost,
        AuthorizeStaffScore,
        GiveStockIncentives,
        Incentives,
        AssetCategories,
        Assets,
        LabResults,
        LabTests,
        LabReferences,
        CashFlow,
        TransferHistory,
        TransferSummary,
        DeleteProformaInvoice,
        Payments,
        ViewCostPrice,
        PresaleDetails,
        ApplyGeneralMarkup,
        ViewProfitOnSales,
        BankReconciliation,
        ConfirmReconciliation,
        Guests,
        Reservations,
        Rooms,
        HouseKeeping,
        RawMaterials,
        ProductFormula,
        CashLedger,
        GeneralLedger,
        TransactorAccounts,
        BankPayments,
        ManageCards,
        MergeAccounts,
        MergeProducts,
        ResendStocks,
        ReservationReport,
        StockSummary,
        RecentPurchases,
        ManageStaffShift,
        OutletStocks,
        ViewAllReport,
        PrintPriceTags,
        UserGroups,
        TestResults,
        MedicalFrontDesk,
        Kitchen,
        ExternalLoans,
        DriveJobs,
        Suppliers,
        EditExpenses,
        ManageRoomTypes,
        DeleteInvoice,
        Infractions,
        ReviewInfractions,
        InfractionsReport,
        AccessControlledStores,
        StockCountSessions,
        OutletProducts,
        ResolveFraudAlert,
        Dashboard,
        DeleteInvoicesLayaway,
        TableManagement,
        MergeTransactors
    }

    public enum RoomStatus
    {
        /// <summary>
        /// Clean 0 through OutOfOrder 4; an unset status reads as Clean.
        /// </summary>
        Clean,
        Dirty,
        OutOfService,
        HouseUse,
        OutOfOrder
    }

    public enum SaleSortItem
    {
        /// <summary>
        /// DescriptionAtoZ 0 through MostExpensivetoCheapest 5, each sort followed by its reverse.
        /// </summary>
        DescriptionAtoZ,
        DescriptionZtoA,
        LowesttoHighestQuantity,
        HighesttoLowestQuantity,
        CheapesttoMostExpensive,
        MostExpensivetoCheapest
    }

    public enum SaleSummaryKeyType
    {
        /// <summary>
        /// Default is -1, so Products 0, Services 1 and Transactors 2 match CustomTagType; the
        /// default value 0 is Products, not Default.
        /// </summary>
        Default = -1,
        Products,
        Services,
        Transactors
    }

    public enum SaleTypes
    {
        Cash,
        Credit
    }


    public enum SalesFilterList
    {
        /// <summary>
        /// Products 0, Category 1, Department 2, Manufacturer 3, Store 4.
        /// </summary>
        Products,
        Category,
        Department,
        Manufacturer,
        Store
    }


    public enum SalesItemType
    {
        /// <summary>
        /// Product 0 and Service 1, the same numbers SalesReportItemType gives them.
        /// </summary>
        Product,
        Service
    }


    public enum SalesReportItemType
    {
        /// <summary>
        /// Combo 2, Reservation 3, RoomExtension 4 and RoomChange 5 follow Product 0 and Service 1.
        /// </summary>
        Product,
        Service,
        Combo,
        Reservation,
        RoomExtension,
        RoomChange,
    }

    public enum SalesStatus
    {
        Processed,
        Picked,
        Checked,
        Sold,
        Sent,
        Delivered,
        /// <summary>
        /// Open equals Processed, so both are 0 and compare equal; Picked 1 through Delivered 5
        /// follow Processed.
        /// </summary>
        Open = Processed
    }

    public enum SalesSummaryKeys
    {
        /// <summary>
        /// Department 0 through Store 11; Day to Quater are 7 to 10 here, not the 1 to 4 of
        /// RPSummaryKeys.
        /// </summary>
        Department,
        Category,
        Manufacturer,
        Product,
        Outlet, //Store (As an Outlet)
        Transactor,
        Staff,
        Day,
        Week,
        Month,
        Quater,
        Store //WareHouse
    }

    public enum SalesTranx
    {
        /// <summary>
        /// All 0 and SalesAndRefund 1, then SalesOnly pinned to 4 with RefundOnly 5 after it, and
        /// OutletTransfer pinned to 9; 2, 3 and 6 to 8 name no member.
        /// </summary>
        All,
        SalesAndRefund,
        SalesOnly = 4,
        RefundOnly,
        OutletTransfer = 9
    }

    public enum Shift
    {
        /// <summary>
        /// Morning 0 through OffDay 3; an unset shift reads as Morning.
        /// </summary>
        Morning,
        Afternoon,
        Night,
        OffDay
    }

    public enum SortOrders
    {
        /// <summary>
        /// Accending 0, Descending 1.
        /// </summary>
        Accending,
        Descending
    }

    public enum StaffLogCategories
    {
        /// <summary>
        /// Lateness 0 through Leave 5.
        /// </summary>
        Lateness,
        Absense,
        OtherQueries,
        Warnings,
        Suspension,
        Leave
    }

    public enum StaffScoreType
    {
        /// <summary>
        /// StockPosting 0 through Adjust 10, eleven score types.
        /// </summary>
        StockPosting,
        Sales,
        Presales,
        Dispense,
        PickItems,
        CheckItems,
        PrepareMeal,
        ServeMeal,
        TidyUpPlate,
        Cleaning,
        Adjust
    }
}
