/*
 * Reads and writes shop data through the shared `Shared.DataContext`. It covers the single
 * `AppConfig` row, custom tags and their items, and the counts and lists that feed notification
 * views. Each tag save inserts or updates, calls `SubmitChanges` and then `SetUniversalIds`, and
 * finally hands the stored row to `Shared.SyncGenerator` with `Insert` or `Update`. Each tag
 * delete first refuses if dependent rows exist, then removes the row with raw SQL and emits a
 * `Delete` sync. Most `Get...Count` methods pair with a list method that uses the same filter, so
 * a change to one filter should be mirrored in its partner.
 */
using ValbeVan.Entities;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Desktop.Common;
using ValbeVan.Data;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using OutletTransferView = ValbeVan.Data.OutletTransferView;

namespace ValbeVan.Repository
{
    public class Misc
    {
        /// <summary>
        /// Returns whichever `AppConfigs` row the query yields first. `First` throws if the table
        /// is empty.
        /// </summary>
        public AppConfig GetConfig()
        {
            return Shared.DataContext.AppConfigs.First();
        }

        /// <summary>
        /// Copies the listed fields from the detached `model` onto the tracked row, then saves. Any
        /// field not listed here keeps its stored value, including the four payment fields that
        /// `UpdatePaymentSettings` handles.
        /// </summary>
        public void UpdateConfig(AppConfig model)
        {
            var db = Shared.DataContext;
            var item = db.AppConfigs.First();

            item.CompanyName = model.CompanyName;
            item.Address = model.Address;
            item.EmailAddress = model.EmailAddress;
            item.Website = model.Website;
            item.PhoneNo = model.PhoneNo;
            item.ReorderActivityDate = model.ReorderActivityDate;
            item.Remarks = model.Remarks;
            item.ThankYouMessage = model.ThankYouMessage;
            item.CurrencyId = model.CurrencyId;
            item.EnableLoyalty = model.EnableLoyalty;
            item.LoyaltyCouponValue = model.LoyaltyCouponValue;
            item.LoyaltyThreshold = model.LoyaltyThreshold;
            item.LoyaltyPointValue = model.LoyaltyPointValue;
            item.LoyaltyMode = model.LoyaltyMode;
            item.LoyaltyValidity = model.LoyaltyValidity;
            item.CouponDelay = model.CouponDelay;
            item.EnableLoyaltyForCreditors = model.EnableLoyaltyForCreditors;
            item.ProfilePriceRounding = model.ProfilePriceRounding;
            item.TransferMarkup = model.TransferMarkup;
            item.TaxCalculationMode = model.TaxCalculationMode;
            item.TaxRate = model.TaxRate;
            item.ChargeCreditInterest = model.ChargeCreditInterest;
            item.InterestRate = model.InterestRate;
            item.RefundPaymentTypes = model.RefundPaymentTypes;
            item.SyncMode = model.SyncMode;
            item.EnableOnlineSales = model.EnableOnlineSales;
            item.SyncTranxCount = model.SyncTranxCount;
            item.WebSafeQuantity = model.WebSafeQuantity;
            item.DefaultProfile = model.DefaultProfile;
            item.DefaultDepartments = model.DefaultDepartments;

            db.SubmitChanges();
        }

        /// <summary>
        /// Updates only the payment-related fields, so saving general settings and saving payment
        /// settings never overwrite each other.
        /// </summary>
        public void UpdatePaymentSettings(AppConfig model)
        {
            var db = Shared.DataContext;
            var item = db.AppConfigs.First();

            item.EnableAutoPayments = model.EnableAutoPayments;
            item.EnableBankPaymentControl = model.EnableBankPaymentControl;
            item.BankDepositAutoAccountId = model.BankDepositAutoAccountId;
            item.AutomateBankTransactions = model.AutomateBankTransactions;

            db.SubmitChanges();
        }

        /// <summary>
        /// A matching `Id` means update; otherwise the model is inserted. On update only
        /// `Description` and `Multi` are copied. The duplicate-description check runs only on the
        /// insert path.
        /// </summary>
        public void Save(CustomTag model)
        {
            var db = Shared.DataContext;
            SyncFunctions func = SyncFunctions.Insert;

            if (db.CustomTags.Count(x => x.Id == model.Id) > 0)
            {
                func = SyncFunctions.Update;

                var item = db.CustomTags.First(x => x.Id == model.Id);

                item.Description = model.Description;
                item.Multi = model.Multi;
            }
            else
            {
                // The `{0}` in `ExecuteQuery` is sent as a query parameter, not pasted into the
                // SQL text.
                if (db.ExecuteQuery<int>(
                    "SELECT Count(*) FROM CustomTags WHERE Description = {0}", model.Description)
                    .First() > 0)
                {
                    throw new Exception("The name - " + model.Description + " already existis!");
                }

                db.CustomTags.InsertOnSubmit(model);
            }

            db.SubmitChanges();
            // Runs only after `SubmitChanges`, so a new row already exists in the database when
            // this is called.
            db.SetUniversalIds();

            // Re-reads the row by `model.Id`, so on insert this relies on `SubmitChanges` having
            // filled in the new `Id`. The stored entity, not the caller's object, is passed on
            // with `func`.
            Shared.SyncGenerator.Generate(db.CustomTags.First(x => x.Id == model.Id), func);
        }

        public List<CustomTag> GetCustomTags(CustomTagType type)
        {
            // Casting the enum to `int` outside the lambda makes the query a plain integer
            // comparison against `TypeId`.
            int value = (int)type;
            return Shared.DataContext.CustomTags.Where(x => x.TypeId == value).ToList();
        }

        /// <summary>
        /// Follows the same insert-or-update path as the tag overload, but an update copies only
        /// `Description`.
        /// </summary>
        public void Save(CustomTagItem model)
        {
            var db = Shared.DataContext;
            SyncFunctions func = SyncFunctions.Insert;

            if (db.CustomTagItems.Count(x => x.Id == model.Id) > 0)
            {
                func = SyncFunctions.Update;

                var item = db.CustomTagItems.First(x => x.Id == model.Id);

                item.Description = model.Description;
            }
            else
            {
                // Names only have to be unique within one tag, so the same description can exist
                // under different `TagId` values.
                if (db.ExecuteQuery<int>(
                    "SELECT Count(*) FROM CustomTagItems WHERE Description = {0} AND TagId = {1}",
                    model.Description,
                    model.TagId)
                    .First() > 0)
                {
                    throw new Exception("The name - " + model.Description + " already existis!");
                }

                db.CustomTagItems.InsertOnSubmit(model);
            }

            db.SubmitChanges();
            db.SetUniversalIds();

            Shared.SyncGenerator.Generate(db.CustomTagItems.First(x => x.Id == model.Id), func);
        }

        /// <summary>
        /// Refuses while any `CustomTagItems` row still points at this tag. The row is deleted with
        /// a direct SQL command rather than through the context's change tracking.
        /// </summary>
        public void Delete(CustomTag model)
        {
            var db = Shared.DataContext;

            if (db.CustomTagItems.Count(x => x.TagId == model.Id) > 0)
            {
                throw new Exception("the selected tag has some attached items, please move these items first");
            }

            db.ExecuteCommand(string.Format("DELETE FROM CustomTags WHERE Id = {0}", model.Id));

            // The caller's `model` is passed to the sync generator because the row no longer
            // exists to be re-read.
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        public CustomTag GetCustomTag(int id)
        {
            // `First` throws when no tag has this `id`.
            return Shared.DataContext.CustomTags.First(x => x.Id == id);
        }

        public List<CustomTagItem> GetCustomTagItems()
        {
            return Shared.DataContext.CustomTagItems.ToList();
        }

        public List<CustomTagItem> GetCustomTagItems(int id)
        {
            return Shared.DataContext.CustomTagItems.Where(x => x.TagId == id).ToList();
        }

        /// <summary>
        /// Blocks deletion while either `TransactorTags` or `ProductTags` still reference the item.
        /// </summary>
        public void Delete(CustomTagItem model)
        {
            var db = Shared.DataContext;

            if (db.TransactorTags.Count(x => x.TagItemId == model.Id) > 0 ||
                db.ProductTags.Count(x => x.TagItemId == model.Id) > 0)
            {
                throw new Exception("the selected tag item has some attached transactors / products, please move these items first");
            }

            db.ExecuteCommand(
                string.Format("DELETE FROM CustomTagItems WHERE Id = {0}", model.Id));

            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        public DateTime GetLastActivityDate()
        {
            // When Stocks is empty, the date comes from Transactors instead. TOP(1) is ordered
            // by date descending, so the latest date is returned.
            var dt = Shared.DataContext.ExecuteQuery<DateTime>("IF NOT EXISTS(SELECT * FROM Stocks) BEGIN \r\n\tSELECT TOP(1) UpdatedOn AS Date FROM Transactors ORDER BY UpdatedOn DESC\r\nEND ELSE BEGIN\r\n\tSELECT TOP(1) EnteredOn AS Date FROM Stocks ORDER BY EnteredOn DESC\r\nEND").ToList();

            // The result is empty only when `Stocks` is empty and `Transactors` has no rows; in
            // that case the current time from `Shared.Now` is returned.
            if (dt.Any() == false) return Shared.Now;

            return dt.First();
        }

        /// <summary>
        /// `COUNT(*)` always yields one row, so `SingleOrDefault` returns that count. Items sitting
        /// exactly at their reorder level are included, matching `GetReorderItems`.
        /// </summary>
        public static int GetReorderItemsCount()
        {
            return Shared.DataContext.ExecuteQuery<int>(
            @"SELECT COUNT(*) FROM vw_StockItems WHERE Quantity <= ReorderLevel")
            .SingleOrDefault();
        }

        /// <summary>
        /// The cutoff comes from the database server's `GETDATE()`, not from `Shared.Now`. A
        /// payment due at this moment counts as overdue.
        /// </summary>
        public static int GetOverduePaymentsCount()
        {
            return Shared.DataContext.ExecuteQuery<int>(
            @"SELECT COUNT(*) FROM vw_PaymentSchedules WHERE (DueDate <= GETDATE())")
            .SingleOrDefault();
        }

        /// <summary>
        /// `ListItem` carries each group: `Id` holds `StatusId` and `GroupId` holds the count. For
        /// example, three refunds with status 0 and one with status 2 give keys `(RefundStatus)0`
        /// mapped to 3 and `(RefundStatus)2` mapped to 1. A status with no rows has no key at all.
        /// </summary>
        public static System.Collections.Generic.Dictionary<RefundStatus, int> GetPendingRefundsCount()
        {
            return Shared.DataContext.ExecuteQuery<ListItem>(
            @"SELECT StatusId AS Id, COUNT(*) AS GroupId FROM vw_Refunds WHERE StatusId IN (0,2) GROUP BY StatusId")
            .ToDictionary(x => (RefundStatus)x.Id, y => y.GroupId);
        }

        /// <summary>
        /// Status values 0, 1 and 2 count as pending. This counts the `OutletTransfers` table,
        /// while `GetPendingTransfers` reads the `vw_OutletTransfers` view.
        /// </summary>
        public static int GetPendingTransfersCount()
        {
            return Shared.DataContext.ExecuteQuery<int>(
            @"SELECT COUNT(*) FROM OutletTransfers WHERE (StatusId < 3)")
            .SingleOrDefault();
        }

        /// <summary>
        /// The appointment type's integer value is formatted into the SQL. Only records dated
        /// strictly after the server's current time are counted.
        /// </summary>
        public static int GetAppointmentsCount()
        {
            return Shared.DataContext.ExecuteQuery<int>(string.Format(
                @"SELECT COUNT(*) FROM HealthRecords WHERE (TypeId = {0}) AND (Date > GETDATE())", (int)HealthRecordType.Appointment))
            .SingleOrDefault();
        }

        /// <summary>
        /// Counts every `Beacons` row. `GetFraudTransactions` joins beacons to transactions, so its
        /// row count can differ from this number.
        /// </summary>
        public static int GetFraudTransactionsCount()
        {
            return Shared.DataContext.ExecuteQuery<int>(
            @"SELECT COUNT(*) FROM Beacons")
            .SingleOrDefault();
        }

        /// <summary>
        /// Counts the `LastPriceDates` table, whereas `GetNewPrices` lists from
        /// `vw_LastPriceDates`.
        /// </summary>
        public static int GetNewPriceCount()
        {
            return Shared.DataContext.ExecuteQuery<int>(
            @"SELECT COUNT(*) FROM LastPriceDates")
            .SingleOrDefault();
        }

        public static int GetRefillCount()
        {
            return Shared.DataContext.ExecuteQuery<int>(
            @"SELECT COUNT(*) FROM vw_Refills WHERE (NotifyDate > GETDATE())")
            .SingleOrDefault();
        }

        /// <summary>
        /// The ids are joined straight into the `IN` list. For example, `{4, 9}` produces `DELETE
        /// FROM Beacons WHERE (Id IN (4,9))`.
        /// </summary>
        public static void ResolveFraudTransactions(int[] ids)
        {
            Shared.DataContext.ExecuteCommand(
                "DELETE FROM Beacons WHERE (Id IN (" + string.Join(",", ids) + "))");
        }

        public static void ResolvePriceNotifications(string[] ids)
        {
            // Returns early because an empty `IN ()` list would not be valid SQL.
            if (ids.Length == 0) return;

            // Builds one numbered placeholder per id so each id is sent as a parameter. For
            // example, two ids give `{0},{1}` and the `ids` array supplies the values.
            var placeholders = string.Join(",", ids.Select((x, i) => "{" + i + "}"));

            Shared.DataContext.ExecuteCommand(
                "DELETE FROM LastPriceDates WHERE (Id IN (" + placeholders + "))", ids.Cast<object>().ToArray());
        }

        /// <summary>
        /// Fetches available stock entries whose expiry falls on or before `now` plus `months`,
        /// using the generic repository. `AddMonths` adds calendar months and clamps the day to the
        /// end of shorter months. The same `now` is passed to `ExpiryListsModel` along with the
        /// list.
        /// </summary>
        public static ExpiryListsModel GetExpiringProducts(DateTime now, int months)
        {
            var repo = Shared.GetGenericRepository();

            var expiringDate = now.AddMonths(months);

            var productsList = repo.GetList<AvailableStockInEntry>(
                SqlFactory.GetFetchAvailableStockItemsScript(
                    expiryTo: expiringDate));

            return new ExpiryListsModel(productsList, now);
        }

        /// <summary>
        /// Lists the rows that `GetReorderItemsCount` counts, using the same filter.
        /// </summary>
        public static List<StockItem> GetReorderItems()
        {
            return Shared.DataContext.ExecuteQuery<StockItem>(
                "SELECT * FROM vw_StockItems WHERE Quantity <= ReorderLevel")
                .ToList();
        }

        /// <summary>
        /// Lists the rows that `GetOverduePaymentsCount` counts, using the same filter.
        /// </summary>
        public static List<PaymentScheduleView> GetOverduePayments()
        {
            return Shared.DataContext.ExecuteQuery<PaymentScheduleView>(
                "SELECT * FROM vw_PaymentSchedules WHERE (DueDate <= GETDATE())")
                .ToList();
        }

        /// <summary>
        /// Lists refunds with status 0 or 2, the same set `GetPendingRefundsCount` groups.
        /// </summary>
        public static List<RefundView> GetPendingRefunds()
        {
            return Shared.DataContext.ExecuteQuery<RefundView>(
                "SELECT * FROM vw_Refunds WHERE StatusId IN (0,2)")
            .ToList();
        }

        /// <summary>
        /// Same status filter as `GetPendingTransfersCount`, but read from the view rather than the
        /// table.
        /// </summary>
        public static List<OutletTransferView> GetPendingTransfers()
        {
            return Shared.DataContext.ExecuteQuery<OutletTransferView>(
                "SELECT * FROM vw_OutletTransfers WHERE (StatusId < 3)")
                .ToList();
        }

        /// <summary>
        /// Sorts the upcoming appointments by date descending, so the furthest one comes first.
        /// </summary>
        public static List<HealthRecord> GetUpcomingAppointments()
        {
            return Shared.DataContext.ExecuteQuery<HealthRecord>(
                string.Format("SELECT * FROM HealthRecords WHERE (TypeId = {0}) AND (Date > GETDATE()) ORDER BY Date DESC",
                (int)HealthRecordType.Appointment))
                .ToList();
        }

        /// <summary>
        /// Returns transaction rows whose `JournalId` matches a beacon. A beacon with no matching
        /// journal adds nothing, and a journal with several transaction rows appears several times.
        /// </summary>
        public static List<Transaction> GetFraudTransactions()
        {
            return Shared.DataContext.ExecuteQuery<Transaction>(
                "SELECT vw_Transactions.* FROM vw_Transactions INNER JOIN Beacons ON vw_Transactions.JournalId = Beacons.Id")
                .ToList();
        }

        /// <summary>
        /// Lists every row of the view, with no filter.
        /// </summary>
        public static List<LastPriceDateView> GetNewPrices()
        {
            return Shared.DataContext.ExecuteQuery<LastPriceDateView>(
                "SELECT * FROM vw_LastPriceDates")
                .ToList();
        }

        /// <summary>
        /// Uses the same future `NotifyDate` filter as `GetRefillCount`.
        /// </summary>
        public static List<Refill> GetRefills()
        {
            return Shared.DataContext.ExecuteQuery<Refill>(
                "SELECT * FROM vw_Refills WHERE (NotifyDate > GETDATE())")
                .ToList();
        }
    }
}
