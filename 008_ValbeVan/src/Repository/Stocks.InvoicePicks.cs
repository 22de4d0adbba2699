/*
 * Repository operations for invoices, picks, table transactions and promotions. Each method gets a
 * data context or generic repository from Shared and runs either SQL built by Objects.SqlFactory
 * or inline SQL. Cancelling a table transaction first loads and checks it through the two
 * ValidateTableTransaction overloads, then runs one batch that deletes its dependent rows ahead of
 * the transaction and journal rows. Recording a pick inserts and submits a row before a follow-up
 * script runs. GetPromo turns the promotion's universal-id lists into local ids before building
 * the model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Dapper;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using ValbeVan.Enums;
using ValbeVan.Permit;

namespace ValbeVan.Repository
{
    public partial class Stocks
    {


        /// <summary>
        ///     cancel an unsettled transaction with an id of the invoice and associated payment transactions that were probably
        ///     deferred for instance in the case of a light offline transaction
        /// </summary>
        /// <param name="id"></param>
        public void CancelTableTransaction(int id)
        {
            // The context is disposed at the end of this block, so the lookup and the delete batch
            // both run on this one context.
            using (var ctx = Shared.DataContext)
            {
                // The list is empty when no row has this id, and validation then throws before any
                // SQL is built or run.
                var transactions = ctx.TableTransactions.Where(x => x.Id == id).ToList();
                ValidateTableTransaction(transactions);

                // The batch checks Completed = 0 again inside the database, so a transaction
                // completed after the validation above is left untouched. Margins and ComboStocks
                // rows are found through Stocks and ComboSales by JournalId, and Meals through
                // ComboSales, so those deletes must run before Stocks and ComboSales are emptied;
                // otherwise their rows would no longer be matched. The id is an int, so it goes
                // into the script as a plain number.
                var sql = Objects.SqlFactory.WrapSqlTryBlock(
                    // ensure transaction is not completed
                    $"DECLARE @id int = {id};\n" +
                        "IF EXISTS(SELECT * FROM TableTransactions WHERE Id = @id AND Completed = 0)\n" +
                        "BEGIN\n" +
                            // delete margins
                            "\tDELETE FROM Margins WHERE (StockId IN (SELECT StockId FROM Stocks WHERE (JournalId = @id)))\n"
                            // delete combo sales option ingredients
                            + "\tDELETE FROM ComboStocks WHERE (StockId IN (SELECT StockId FROM Stocks WHERE (JournalId = @id)))\n" +
                            // delete combo option components
                            "\tDELETE FROM ComboStocks WHERE (ComboId IN (SELECT Id FROM ComboSales WHERE (JournalId = @id)))\n" +
                            // delete combo option  meals
                            "\tDELETE FROM Meals WHERE (Id IN (SELECT Id FROM ComboSales WHERE (JournalId = @id)))\n"
                            // delete meals details that comprised the combo
                            + "\tDELETE FROM ComboSales WHERE (JournalId = @id)\n"
                            // delete services
                            + "\tDELETE FROM JournalServices WHERE (JournalId = @id)\n" +
                            // delete Stocks
                            "\tDELETE FROM Stocks WHERE (JournalId = @id)\n"
                            // delete Payments
                            + "\tDELETE FROM JournalPayments WHERE (Id = @id)\n" +
                            // delete TableTransaction
                            "\tDELETE FROM TableTransactions WHERE (Id = @id)\n" +
                            // delete the journal
                            "\tDELETE FROM Journals WHERE (JournalId = @id)\n" + "END");
                // The whole delete batch is sent as one command, and its return value is not used.
                ctx.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// Throws when the list is empty; otherwise only the first element is checked for
        /// completion, so any further rows in the list are not inspected.
        /// </summary>
        private void ValidateTableTransaction(List<TableTransaction> tranx)
        {
            if (!tranx.Any()) throw new InvalidOperationException("The table transaction was not found");
            ValidateTableTransaction(tranx[0]);
        }

        /// <summary>
        /// Only the Completed flag is checked; an unsettled transaction passes with no other
        /// condition.
        /// </summary>
        private void ValidateTableTransaction(TableTransaction tranx)
        {
            if (tranx.Completed) throw new InvalidOperationException("The table transaction is already finalized");
        }


        /// <summary>
        ///     Return the presentation model with list of invoice lines for the specified invoice
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <param name="currentStoreId"></param>
        /// <param name="batchNo"></param>
        /// <returns></returns>
        public List<InvoiceItemView> GetInvoiceItems(int invoiceId, int currentStoreId, int batchNo = 0)
        {
            // invoiceId, currentStoreId and batchNo go unchanged to the script builder, and
            // batchNo is 0 when the caller omits it.
            return Shared.GetGenericRepository().GetList<InvoiceItemView>(Objects.SqlFactory.GetInvoiceItems(invoiceId, currentStoreId, batchNo));
        }


        /// <summary>
        ///     Get products that can be returned to suppliers
        /// </summary>
        /// <param name="supplierId">Supplier whose products we desire</param>
        /// <returns></returns>
        public List<SupplyRefundProduct> GetStocksForSupplyRefund(int supplierId)
        {
            // The supplier filter is applied inside the generated script, and the rows are mapped
            // to SupplyRefundProduct by the generic repository.
            string sql = Objects.SqlFactory.GetSupplyRefundProductsScript(supplierId);
            return Shared.GetGenericRepository().GetList<SupplyRefundProduct>(sql);
        }

        /// <summary>
        /// The (int) cast truncates newPick toward zero, so a pick of 2.9 is stored with Quantity
        /// 2.
        /// </summary>
        public void UpdateInvoiceItemPick(int invoiceItemId, decimal newPick, int storeId, int userId)
        {
            var ctx = Shared.DataContext;
            ctx.InvoiceItemPicks.InsertOnSubmit(new InvoiceItemPick
            {
                ItemId = invoiceItemId,
                Quantity = (int)newPick,
                StoreId = storeId,
                StaffId = userId,
                Date = Shared.Now
            });
            // Submitting first puts the new pick row in the database before the picked-invoice
            // update script below runs.
            ctx.SubmitChanges();

            // update all as picked if necessary
            var sql = Objects.SqlFactory.GetUpdatePickedInvoicesScript();
            // The script takes no arguments, so it is not limited to the invoice item just picked.
            ctx.ExecuteCommand(sql);
        }

        public List<ListItem> GetInvoiceBatches(int id)
        {
            var sql = Objects.SqlFactory.GetInvoiceItemsBatchesScript(id);
            return Shared.GetGenericRepository().GetList<ListItem>(sql);
        }

        /// <summary>
        /// get pickers of an invoice
        /// </summary>
        /// <param name="id">invoice id</param>
        /// <returns></returns>
        public List<InvoicePickerModel> GetPickers(int id)
        {
            var sql = Objects.SqlFactory.GetInvoicePickersScript(id);
            return Shared.GetGenericRepository().GetList<InvoicePickerModel>(sql);
        }

        public List<InvoiceItemPickView> GetInvoiceItemPicks(int productId)
        {
            var sql = Objects.SqlFactory.GetInvoiceItemPicksScript(productId);
            return Shared.GetGenericRepository().GetList<InvoiceItemPickView>(sql);
        }

        /// <summary>
        /// Each of the three id lists stays empty when its id string is null or empty. SelectIds
        /// also gives an empty list when SelectMode matches none of the five cases.
        /// </summary>
        public PromoModel GetPromo(AppConfig config)
        {
            var promo = Shared.GetPromo(config);

            var selectProductIds = new List<int>();
            var selectGiftIds = new List<int>();
            var restGiftIds = new List<int>();
            var repository = Shared.GetGenericRepository();

            if (!string.IsNullOrEmpty(promo.SelectIds))
            {
                switch (promo.SelectMode)
                {
                    case ProductSelectMode.Department:
                        // In this mode the list holds DepartmentId values rather than product ids;
                        // the Category, Manufacturer and Brand cases likewise return the key of
                        // their own table.
                        selectProductIds =
                            repository.GetList<int>($"SELECT DepartmentId FROM Departments WHERE (UniversalId IN ({promo.SelectIdSql}))");
                        break;

                    case ProductSelectMode.Category:
                        selectProductIds =
                            repository.GetList<int>($"SELECT CategoryId FROM Categories WHERE (UniversalId IN ({promo.SelectIdSql}))");
                        break;

                    case ProductSelectMode.Manufacturer:
                        selectProductIds =
                            repository.GetList<int>($"SELECT ManufacturerId FROM Manufacturers WHERE (UniversalId IN ({promo.SelectIdSql}))");
                        break;

                    case ProductSelectMode.Brand:
                        selectProductIds =
                            repository.GetList<int>($"SELECT Id FROM Brands WHERE (UniversalId IN ({promo.SelectIdSql}))");
                        break;

                    case ProductSelectMode.Item:
                        // Only the Item mode resolves the selection to ProductId values.
                        selectProductIds = repository.GetList<int>($"SELECT ProductId FROM Products WHERE (UniversalId IN ({promo.SelectIdSql}))");
                        break;
                }
            }

            if (!string.IsNullOrEmpty(promo.SelectGiftIds))
            {
                // Gift ids are always looked up in Products, whatever SelectMode is.
                selectGiftIds = repository.GetList<int>($"SELECT ProductId FROM Products WHERE (UniversalId IN ({promo.SelectGiftIdSql}))");
            }

            if (!string.IsNullOrEmpty(promo.RestGiftIds))
            {
                restGiftIds = repository.GetList<int>($"SELECT ProductId FROM Products WHERE (UniversalId IN ({promo.RestGiftIdSql}))");
            }

            // The model receives the promotion together with the three resolved lists, and any
            // list with no source ids is empty.
            return new PromoModel(promo, selectProductIds, selectGiftIds, restGiftIds);
        }

        /// <summary>
        ///     Checks if an invoice exists
        /// </summary>
        /// <param name="invoiceId">The invoice we are inspecting</param>
        /// <returns>True if the invoice exists.False if it does not</returns>
        public bool InvoiceExists(int invoiceId)
        {
            // The COUNT is compared with zero, so the result is true for one or more matching
            // rows.
            var sql = $"SELECT COUNT(*) FROM Invoices WHERE (InvoiceId = {invoiceId})";
            return Shared.GetGenericRepository().Get<int>(sql) > 0;
        }


        public List<ListItem> GetActiveSessionsAsListItems()
        {
            // Each session becomes a ListItem keyed by its Id. Its text is "store - description -
            // mode name", with the mode name taken from StockCountSelectionModes.Parse of the
            // stored SelectionMode; for example, a store "Main" and description "Shelf A" give
            // "Main - Shelf A - " followed by that name.
            return GetActiveSessions().Select(x =>
                new ListItem(x.Id, $"{x.Store} - {x.Description} - {StockCountSelectionModes.Parse(x.SelectionMode).Name}")).ToList();
        }
    }
}
