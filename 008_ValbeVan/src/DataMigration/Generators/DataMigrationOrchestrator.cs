/*
 * Collects every migration script from one shared repository, in a fixed order. Master data comes
 * first unless only transactional data is wanted, followed by stores, stock balances, cash,
 * transactor and loyalty balances, and the asset register.
 */
using ValbeVan.Data;
using ValbeVan.Common.DataMigration;
using System.Collections.Generic;

namespace ValbeVan.DataMigration.Generators
{
    public static class DataMigrationOrchestrator
    {
        public static List<DataMigrationScript> GenerateAll(bool transactionalOnly = false)
        {
            // The same repository instance is passed to every generator.
            var repo = Shared.GetGenericRepository();
            var scripts = new List<DataMigrationScript>();
            // When transactionalOnly is true, the master-data generators are skipped entirely.
            // Store, stock, balance and asset scripts are still produced.
            if (!transactionalOnly)
            {
                // Entries keep this order in the returned list.
                scripts.AddRange(new[]
                {
                    ManufacturerGenerator.Generate(repo),
                    CategoryGenerator.Generate(repo),
                    BrandGenerator.Generate(repo),
                    ProductGenerator.Generate(repo),
                    ServiceGenerator.Generate(repo),
                    CustomTagGenerator.Generate(repo),
                    PriceLevelGenerator.Generate(repo),
                    WholesaleGenerator.Generate(repo),
                    PriceProfileGenerator.Generate(repo),
                    TransactorGenerator.Generate(repo),
                    StaffUserGenerator.Generate(repo),
                    SupplierGenerator.Generate(repo),
                    CustomerGenerator.Generate(repo),
                    PatientGenerator.Generate(repo),
                    GuestGenerator.Generate(repo),
                    AccountsGenerator.Generate(repo)
                });
            }
            scripts.Add(StoreGenerator.Generate(repo));

            // StockBalanceGenerator returns several scripts, which are appended in the order it
            // gives them.
            scripts.AddRange(StockBalanceGenerator.GenerateAll(repo));

            scripts.Add(CashAccountGenerator.Generate(repo));
            scripts.Add(TransactorBalanceGenerator.Generate(repo));
            scripts.Add(LoyaltyBalanceGenerator.Generate(repo));

            // The asset register is added last. Each generator runs its queries right away, so a
            // failing query stops the whole list from being built.
            scripts.Add(AssetRegisterGenerator.Generate(repo));
            return scripts;
        }
    }
}
