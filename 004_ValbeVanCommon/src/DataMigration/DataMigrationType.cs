/*
 * Smart enum of the kinds of data that can be migrated, each with a name, a numeric value, a
 * MigrationGroup and a transactional flag. The name and value go to the SmartEnum base. Scope
 * reports "Transactional" or "Universal" from the flag. The constructor is private, so the set of
 * kinds is the static fields declared here.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Common.Utilities;

namespace ValbeVan.Common.DataMigration
{
    public sealed class DataMigrationType : SmartEnum<DataMigrationType>
    {
        /// <summary>
        /// Values run 1 to 22 in declaration order, each used once. Groups do not follow that
        /// order: CustomTag (17) joins ProductManagement alongside values 1 to 5.
        /// </summary>
        public static readonly DataMigrationType Manufacturer = new DataMigrationType(nameof(Manufacturer), 1, MigrationGroup.ProductManagement);
        public static readonly DataMigrationType Category = new DataMigrationType(nameof(Category), 2, MigrationGroup.ProductManagement);
        public static readonly DataMigrationType Brand = new DataMigrationType(nameof(Brand), 3, MigrationGroup.ProductManagement);
        public static readonly DataMigrationType Product = new DataMigrationType(nameof(Product), 4, MigrationGroup.ProductManagement);
        public static readonly DataMigrationType Service = new DataMigrationType(nameof(Service), 5, MigrationGroup.ProductManagement);
        public static readonly DataMigrationType PriceLevel = new DataMigrationType(nameof(PriceLevel), 6, MigrationGroup.PriceManagement);
        public static readonly DataMigrationType Wholesale = new DataMigrationType(nameof(Wholesale), 7, MigrationGroup.PriceManagement);
        public static readonly DataMigrationType PriceProfile = new DataMigrationType(nameof(PriceProfile), 8, MigrationGroup.PriceManagement);
        /// <summary>
        /// Store, StockBalance, CashAccount, TransactorBalance, AssetRegister and LoyaltyBalance
        /// are the six transactional kinds, and every other kind takes the default of false.
        /// </summary>
        public static readonly DataMigrationType Store = new DataMigrationType(nameof(Store), 9, MigrationGroup.OutletsAndStores, isTransactional: true);
        public static readonly DataMigrationType StockBalance = new DataMigrationType(nameof(StockBalance), 10, MigrationGroup.InventoryManagement, isTransactional: true);
        /// <summary>
        /// TransactorsAndBalances gathers seven kinds: Transactor, Supplier, Customer, Patient,
        /// Guest, TransactorBalance and LoyaltyBalance.
        /// </summary>
        public static readonly DataMigrationType Transactor = new DataMigrationType(nameof(Transactor), 11, MigrationGroup.TransactorsAndBalances);
        public static readonly DataMigrationType StaffUser = new DataMigrationType(nameof(StaffUser), 12, MigrationGroup.UserManagement);
        public static readonly DataMigrationType Supplier = new DataMigrationType(nameof(Supplier), 13, MigrationGroup.TransactorsAndBalances);
        public static readonly DataMigrationType Customer = new DataMigrationType(nameof(Customer), 14, MigrationGroup.TransactorsAndBalances);
        public static readonly DataMigrationType Patient = new DataMigrationType(nameof(Patient), 15, MigrationGroup.TransactorsAndBalances);
        public static readonly DataMigrationType Guest = new DataMigrationType(nameof(Guest), 16, MigrationGroup.TransactorsAndBalances);
        public static readonly DataMigrationType CustomTag = new DataMigrationType(nameof(CustomTag), 17, MigrationGroup.ProductManagement);
        public static readonly DataMigrationType Accounts = new DataMigrationType(nameof(Accounts), 18, MigrationGroup.FinancialAccountsAndBalances);
        public static readonly DataMigrationType CashAccount = new DataMigrationType(nameof(CashAccount), 19, MigrationGroup.FinancialAccountsAndBalances, isTransactional: true);
        public static readonly DataMigrationType TransactorBalance = new DataMigrationType(nameof(TransactorBalance), 20, MigrationGroup.TransactorsAndBalances, isTransactional: true);
        public static readonly DataMigrationType AssetRegister = new DataMigrationType(nameof(AssetRegister), 21, MigrationGroup.ExpensesAndAssets, isTransactional: true);
        public static readonly DataMigrationType LoyaltyBalance = new DataMigrationType(nameof(LoyaltyBalance), 22, MigrationGroup.TransactorsAndBalances, isTransactional: true);

        /// <summary>
        /// Private, so no instances exist beyond the static fields above. isTransactional defaults
        /// to false when omitted.
        /// </summary>
        private DataMigrationType(string name, int value, MigrationGroup group, bool isTransactional = false) : base(name, value)
        {
            Group = group;
            IsTransactional = isTransactional;
        }

        public MigrationGroup Group { get; }

        public bool IsTransactional { get; }

        /// <summary>
        /// Derived on each read from IsTransactional, so StockBalance gives "Transactional" and
        /// Brand gives "Universal".
        /// </summary>
        public string Scope => IsTransactional ? "Transactional" : "Universal";
    }
}
