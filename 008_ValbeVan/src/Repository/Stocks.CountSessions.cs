/*
 * Saves sales invoices and keeps related tables in step. Also serves stock, transfer, delivery,
 * store-request and adjustment queries, and starts or refreshes stock count sessions. Saving an
 * invoice goes through the shared data context, then runs raw SQL on that same context to fill
 * numbers and stock values, and then passes the saved invoice to the sync generator;
 * UpdateInvoiceStatus does the same after a status change. Most other members build SQL text with
 * string.Format and run it either on ValbeVan.Shared.DataContext or on a generic repository. A
 * stock count session is created by one batch script, which only runs after its selection clause
 * has passed checks for a duplicate session, an empty result and overlap with open counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValbeVan.Repository
{
    public partial class Stocks
    {
        /// <summary>
        /// Inserts a new invoice when model.Id is zero or negative and updates the stored one
        /// otherwise. In both cases it then runs follow-up SQL, copies the final InvoiceId and
        /// InvoiceNo back into model, sends the invoice to the sync generator and returns the id.
        /// Throws InvalidOperationException when an update names an invoice that is not in the
        /// database.
        /// </summary>
        public int Save(ValbeVan.Entities.InvoiceModel model, int storeId, ValbeVan.Entities.User user)
        {
            ValbeVan.Entities.StoreDataContext dc = ValbeVan.Shared.DataContext;
            string scripts = string.Empty;
            if (model.Id > 0)
            {
                ValbeVan.Entities.Invoice current = dc.Invoices.FirstOrDefault(x => x.InvoiceId == model.Id) ?? throw new InvalidOperationException("Invoice to be updated was not found");
                current.CustomerId = model.CustomerId;
                current.Customer = model.CustomerName;
                // Model items with Id zero or above match existing lines, and negative ids mark
                // lines added on screen. Any stored line whose ItemId is not in this list is
                // queued for deletion.
                var newIds = model.Items.Where(x => x.Id >= 0).Select(x => x.Id).ToList();
                dc.InvoiceItems.DeleteAllOnSubmit(current.InvoiceItems.Where(x => !newIds.Contains(x.ItemId)));
                // Each matching line takes the model's quantity and deal price, and BatchNo is
                // reset to 0 on every kept line.
                foreach (var item in current.InvoiceItems.Where(x => newIds.Contains(x.ItemId)))
                {
                    var newItem = model.Items.FirstOrDefault(x => x.Id == item.ItemId);
                    if (newItem != null)
                    {
                        item.Quantity = newItem.Quantity;
                        item.DealPrice = newItem.DealPrice;
                        item.BatchNo = 0;
                    }
                }

                // Negative-id items are converted and appended, so the database assigns their real
                // ids on SubmitChanges.
                current.InvoiceItems.AddRange(model.Items.Where(x => x.Id < 0).Select(x => x.ToInvoiceItem()));
                // Saving an on-hold invoice moves it to Picked and recomputes its page count with
                // integer division by 20: 45 items give 2, and 19 items give 0.
                if (current.Status == ValbeVan.Common.Enums.SalesStatus.OnHold)
                {
                    current.Status = ValbeVan.Common.Enums.SalesStatus.Picked;
                    current.Pages = model.Items.Count / 20;
                }

                dc.SubmitChanges();
                // Status is read after the on-hold change above, so an invoice that was OnHold
                // gets no save script here; only one already Pending does. Otherwise scripts stays
                // empty and nothing extra is appended to the batch below.
                if (current.Status == ValbeVan.Common.Enums.SalesStatus.Pending)
                    scripts = InvoiceSaveScript(model, true);
            }
            else
            {
                // A new invoice starts with PrintCount 0, has the user as both enterer and
                // processor, and gets the same integer page count as on update.
                ValbeVan.Entities.Invoice invoice = new ValbeVan.Entities.Invoice
                {
                    InvoiceNo = model.InvoiceNo,
                    CustomerId = model.CustomerId,
                    Customer = model.CustomerName,
                    EnteredBy = user.Username,
                    EnteredOn = ValbeVan.Shared.Now,
                    TypeId = (int)model.Type,
                    ProfileId = model.ProfileId,
                    ProcessorId = user.UserId,
                    StatusId = (int)model.Status,
                    Pages = model.Items.Count / 20,
                    PrintCount = 0
                };
                invoice.InvoiceItems.AddRange(model.Items.Select(x => x.ToInvoiceItem()));
                dc.Invoices.InsertOnSubmit(invoice);
                // SubmitChanges has to run before InvoiceId is read, because the identity is only
                // filled in once the insert is sent.
                dc.SubmitChanges();
                model.Id = invoice.InvoiceId;
                scripts = InvoiceSaveScript(model, true);
            }

            // Runs as one batch. First, blank invoice numbers become the last four digits of
            // InvoiceId formatted with '000#', so id 123456 gives 3456. Next, every invoice line
            // whose deal price equals its price in vw_InvoiceItems has DealPrice set to 0. Last,
            // any save script runs. Neither UPDATE is limited to this invoice.
            dc.ExecuteCommand("UPDATE Invoices SET InvoiceNo = FORMAT(InvoiceId % 10000, '000#') WHERE (InvoiceNo = '');\n UPDATE InvoiceItems SET DealPrice = 0 WHERE (ItemId IN (SELECT Id FROM vw_InvoiceItems WHERE (DealPrice = Price)));" + scripts);
            // What the wholesale and proforma screens take back on recall: each line's quantity in stock units (its
            // available quantity there; packs times the pack's units, as vw_InvoiceItems' Stock) and, when a line is
            // sold by a pack (WholeSaleId set), the invoice as wholesale (Home opens such an invoice on Wholesale).
            dc.ExecuteCommand(ValbeVan.Objects.SqlFactory.GetInvoiceStockValuesScript(), model.Id);
            // The number is read back after the batch, so a number filled in above reaches the
            // caller through model.InvoiceNo.
            model.InvoiceNo = dc.ExecuteQuery<string>(string.Format("SELECT InvoiceNo FROM Invoices WHERE (InvoiceId = {0})", model.Id)).First();
            // Syncing comes last, so the views it reads already hold the number and stock values
            // set above.
            SendInvoiceToCloud(model.Id, storeId);
            return model.Id;
        }

        /// <summary>
        /// Loads the invoice header view and its item views for the store and passes both to the
        /// sync generator under SyncFunctions.AddInvoice. Save and UpdateInvoiceStatus call it
        /// after their changes are committed.
        /// </summary>
        public void SendInvoiceToCloud(int id, int storeId)
        {
            var repo = ValbeVan.Shared.GetGenericRepository();
            ValbeVan.Shared.SyncGenerator.Generate(repo.Get<ValbeVan.Data.InvoiceView>(ValbeVan.Objects.SqlFactory.GetInvoice(id)), 
                repo.GetList<ValbeVan.Data.InvoiceItemView>(ValbeVan.Objects.SqlFactory.GetInvoiceItems(id, storeId, 0)), 
                ValbeVan.Common.Enums.SyncFunctions.AddInvoice);
        }

        /// <summary>
        /// Returns the single boolean that the factory's picked-items script produces for this
        /// invoice.
        /// </summary>
        public bool AllInvoiceItemsPicked(int id)
        {
            var repo = ValbeVan.Shared.GetGenericRepository();
            return repo.Get<bool>(ValbeVan.Objects.SqlFactory.GetAllInvoiceItemsPickedScript(id));
        }

        /// <summary>
        /// Loads the invoice or throws, commits the new status and syncs the invoice again. Only
        /// the move to Picked is guarded: it is refused unless the invoice is currently Pending,
        /// and every other status is written as given.
        /// </summary>
        public void UpdateInvoiceStatus(int id, ValbeVan.Common.Enums.SalesStatus status, int storeId)
        {
            ValbeVan.Entities.StoreDataContext dc = ValbeVan.Shared.DataContext;
            ValbeVan.Entities.Invoice invoice = dc.Invoices.FirstOrDefault(x => x.InvoiceId == id) ?? throw new InvalidOperationException("The invoice does not exist");
            if (status == ValbeVan.Common.Enums.SalesStatus.Picked && invoice.Status != ValbeVan.Common.Enums.SalesStatus.Pending)
            {
                throw new InvalidOperationException("The current invoice status is " + invoice.StatusDescription + ", therefore cannot be set to Picked");
            }

            invoice.Status = status;
            dc.SubmitChanges();
            SendInvoiceToCloud(id, storeId);
        }

        /// <summary>
        /// Removes the invoice's lines before the invoice row in the same command, so no
        /// InvoiceItems row is left referring to a deleted invoice.
        /// </summary>
        public void Delete(ValbeVan.Entities.Invoice invoice)
        {
            ValbeVan.Entities.StoreDataContext dc = ValbeVan.Shared.DataContext;
            dc.ExecuteCommand(string.Format("DELETE FROM InvoiceItems WHERE (InvoiceId = {0});", invoice.InvoiceId) +
                       string.Format("DELETE FROM Invoices WHERE (InvoiceId = {0})", invoice.InvoiceId));
        }

        /// <summary>
        /// Only the timestamp is formatted into the text. string.Format applies to the first
        /// literal alone, so the {0} and {1} in the appended part stay as placeholders, and
        /// ExecuteCommand fills them from username and stockId as parameters.
        /// </summary>
        public void UpdateSupplierRefund(int stockId, string username)
        {
            ValbeVan.Shared.DataContext.ExecuteCommand(string.Format("Update SupplyRefunds set ReturnedOn = '{0:dd/MMM/yyy HH:mm:ss}', ", ValbeVan.Shared.Now) +
                "UpdatedBy = {0} WHERE StockId = {1}", username, stockId);
        }

        /// <summary>
        /// Does the same update as the single-stock overload for many stocks. Their ids are joined
        /// into the IN list, so stocks 4 and 9 give "IN (4,9)", and username still travels as
        /// parameter {0}.
        /// </summary>
        public void UpdateSupplierRefund(System.Collections.Generic.List<ValbeVan.Entities.SupplyRefundView> items, string username)
        {
            ValbeVan.Shared.DataContext.ExecuteCommand(string.Format("Update SupplyRefunds set ReturnedOn = '{0:dd/MMM/yyy HH:mm:ss}', ", ValbeVan.Shared.Now) +
                "UpdatedBy = {0} WHERE StockId IN (" + string.Join(",", items.Select(x => x.StockId)) + ")", username);
        }

        /// <summary>
        /// Returns the product's purchase stock rows, newest journal first, capped at count (1000
        /// by default). The query is deferred and runs when enumerated.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ValbeVan.Entities.Stock> GetRecentPurchases(int productId, int count = 1000) { return ValbeVan.Shared.DataContext.Stocks.Where(x => x.ProductId == productId && x.Journal.TypeId == (int)ValbeVan.Common.Enums.JournalTypes.ProductPurchase).OrderByDescending(x => x.Journal.EnteredOn).Take(count); }
        /// <summary>
        /// Totals one product's sales from vw_ProductSales between the start of from and 23:59 on
        /// to. Only the first row's cost and net are used, and both become zero when nothing sold.
        /// The returned Description is the argument, not the database value, and Details is an
        /// empty list.
        /// </summary>
        public ValbeVan.Entities.DailySalesGroup GetSalesSummary(int productId, System.DateTime from, System.DateTime to, string description)
        {
            string script = string.Format(@"SELECT ProductId AS Id, Description, SUM(Quantity) AS Quantity, SUM(Gross) AS Gross, SUM(Discount) AS Discount, SUM(Net) AS Net, SUM(TotalCost) AS TotalCost, 
    SUM(Profit) AS Profit, MIN(EnteredOn) AS StartDate, MAX(EnteredOn) AS EndDate 
FROM vw_ProductSales 
WHERE (EnteredOn BETWEEN '{0:dd/MMM/yyy}' AND '{1:dd/MMM/yyy 23:59}') AND ProductId = {2} 
GROUP BY ProductId, Description;", from, to, productId);
            var list = ValbeVan.Shared.DataContext.ExecuteQuery<ValbeVan.Entities.SalesSummary>(script).ToList();
            return new ValbeVan.Entities.DailySalesGroup
            {
                Id = productId,
                Description = description,
                TotalCost = list.Any() ? list.First().TotalCost : System.Decimal.Zero,
                TotalSales = list.Any() ? list.First().Net : System.Decimal.Zero,
                Details = new System.Collections.Generic.List<ValbeVan.Entities.DailySalesItem>()
            };
        }

        /// <summary>
        /// Returns the value of the data context's stock quantity function for the product.
        /// </summary>
        public double GetStockValue(int productId)
        {
            return ValbeVan.Shared.DataContext.GetStockQuantity(productId).Value;
        }

        /// <summary>
        /// Returns one store's stock rows limited to the given product ids; passing no ids yields
        /// an empty list.
        /// </summary>
        public System.Collections.Generic.List<ValbeVan.Entities.StoreStock> GetStockValuesInStore(int storeId, params int[] productIds)
        {
            return ValbeVan.Shared.DataContext.StoreStocks.Where(x => x.StoreId == storeId && productIds.Contains(x.ProductId)).ToList();
        }

        /// <summary>
        /// Adds the pending movements into this store (StatusId 0) to the count of all rows in
        /// PendingOutletTransfers, which is not filtered by store. SingleOrDefault gives 0 if no
        /// row comes back.
        /// </summary>
        public int GetPendingTransfersCount(int storeId)
        {
            return ValbeVan.Shared.DataContext.ExecuteQuery<int>(string.Format(@"SELECT
                    (SELECT COUNT(*) FROM Movements where StatusId = 0 and ToStoreId = {0}) +
                    (SELECT COUNT(*) FROM PendingOutletTransfers)", storeId))
                .SingleOrDefault();
        }

        /// <summary>
        /// Deferred query over outlet transfers still at TransferStatus.Pending.
        /// </summary>
        public IEnumerable<ValbeVan.Entities.OutletTransfer> GetPendingTransfers()
        {
            return ValbeVan.Shared.DataContext.OutletTransfers.Where(x => x.StatusId == (int)ValbeVan.Common.Enums.TransferStatus.Pending);
        }

        /// <summary>
        /// Merges pending movements into the store and pending outlet transfers into one
        /// materialised list.
        /// </summary>
        public IEnumerable<ValbeVan.Entities.GeneralPendingTransfer> GetPendingTransfers(int storeId)
        {
            ValbeVan.Entities.StoreDataContext dc = ValbeVan.Shared.DataContext;
            var transfers = new List<ValbeVan.Entities.GeneralPendingTransfer>();
            transfers.AddRange(dc.Movements.Where(x => x.StatusId == (int)ValbeVan.Common.Enums.MovementStatus.Pending && x.ToStoreId == storeId).Select(x => x.ToGeneralPendingTransfer()));
            // Reading has a side effect. The batch first deletes pending outlet rows whose Ref
            // already appears as a TransferNo in OutletTransfers, then returns the rest, so
            // entries that have become transfers drop out.
            transfers.AddRange(dc.ExecuteQuery<ValbeVan.Entities.PendingOutletTransfer>("DELETE FROM PendingOutletTransfers WHERE (Ref IN (SELECT TransferNo FROM OutletTransfers));\nSELECT * FROM PendingOutletTransfers;")
                .Select(x => x.ToGeneralPendingTransfer()));
            return transfers;
        }

        /// <summary>
        /// First throws when no supplier has this id.
        /// </summary>
        public ValbeVan.Entities.Supplier GetSupplier(int supplierId) { return ValbeVan.Shared.DataContext.Suppliers.First(x => x.SupplierId == supplierId); }
        /// <summary>
        /// Matches movement numbers case-insensitively by lowering both sides; First throws when
        /// none matches.
        /// </summary>
        public ValbeVan.Entities.Movement GetMovement(string id) { return ValbeVan.Shared.DataContext.Movements.First(x => x.MovementNo.ToLower() == id.ToLower()); }
        /// <summary>
        /// Reads the price profile's id and description as a ListItem through the generic
        /// repository.
        /// </summary>
        public ValbeVan.Entities.ListItem GetProfileDescriptionOrDefault(int profileId)
        {
            return ValbeVan.Shared.GetGenericRepository().Get<ValbeVan.Entities.ListItem>(string.Format("SELECT ProfileId AS Id, Description FROM PriceProfiles WHERE ProfileId = {0}", profileId));
        }
        /// <summary>
        /// Deferred query for account items of the service charge type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ValbeVan.Entities.AccountItem> GetAccountItems()
        {
            return ValbeVan.Shared.DataContext.AccountItems.Where(x => x.TypeId == (int)ValbeVan.Common.Enums.AccountItemTypes.ServiceCharge);
        }
        /// <summary>
        /// Deferred query for deliveries not yet marked delivered.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ValbeVan.Entities.SalesDelivery> GetPendingDelivery()
        {
            return ValbeVan.Shared.DataContext.SalesDeliveries.Where(x => !x.Delivered);
        }
        /// <summary>
        /// Stamps the delivery with the database server's clock. In the parameter order, {0} is
        /// journalId and {1} is username.
        /// </summary>
        public void UpdateDelivery(int journalId, string username)
        {
            ValbeVan.Shared.DataContext.ExecuteCommand("UPDATE SalesDeliveries SET Delivered = 1, DeliveredOn = GETDATE(), DeliveredBy = {1} WHERE (JournalId = {0})", journalId, username);
        }

        /// <summary>
        /// Compares payment references case-insensitively by lowering both sides, and any match
        /// counts.
        /// </summary>
        public bool PaymentRefExists(string transactionRef)
        {
            return ValbeVan.Shared.DataContext.Payments.Count(x => x.Ref.ToLower() == transactionRef.ToLower()) > 0;
        }

        /// <summary>
        /// Keeps one request per (FromStoreId, ToStoreId, ProductId). An existing row has the
        /// quantity added, so 5 already requested plus 3 gives 8; otherwise a new row is inserted.
        /// </summary>
        public void Save(ValbeVan.Entities.StoreRequest request)
        {
            ValbeVan.Shared.DataContext.ExecuteCommand(
                string.Format("IF EXISTS(SELECT * FROM StoreRequests WHERE (FromStoreId = {0}) AND (ToStoreId = {1}) AND (ProductId = {2})) ", request.FromStoreId, request.ToStoreId, request.ProductId) +
                string.Format("BEGIN UPDATE StoreRequests SET Quantity = (Quantity + {0}) WHERE (ProductId = {1}) AND (ToStoreId = {2}) AND (FromStoreId = {3}) END ", request.Quantity, request.ProductId, request.ToStoreId, request.FromStoreId) +
                string.Format("ELSE BEGIN INSERT INTO StoreRequests (FromStoreId, ToStoreId, ProductId, Quantity) VALUES ({0}, {1}, {2}, {3}) END", request.FromStoreId, request.ToStoreId, request.ProductId, request.Quantity));
        }

        /// <summary>
        /// Returns every row of vw_StoreRequests.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ValbeVan.Data.StoreRequestView> GetStoreRequests()
        { return ValbeVan.Shared.GetGenericRepository().GetList<ValbeVan.Data.StoreRequestView>("SELECT * FROM vw_StoreRequests"); }
        /// <summary>
        /// Matches FromStoreId against destinationId and ToStoreId against originatingId, in that
        /// order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ValbeVan.Data.StoreRequestView> GetStoreRequests(int originatingId, int destinationId)
        { return ValbeVan.Shared.GetGenericRepository().GetList<ValbeVan.Data.StoreRequestView>(string.Format("SELECT * FROM vw_StoreRequests WHERE (FromStoreId = {0}) AND (ToStoreId = {1})", destinationId, originatingId)); }
        /// <summary>
        /// Runs the DELETE through the repository's list query and discards the returned list; the
        /// next three members work the same way with other filters.
        /// </summary>
        public void DeleteStoreRequest(int id)
        { ValbeVan.Shared.GetGenericRepository().GetList<ValbeVan.Data.StoreRequestView>(string.Format("DELETE FROM StoreRequests WHERE (Id = {0})", id)); }
        /// <summary>
        /// Deletes all requests raised from the given store.
        /// </summary>
        public void ClearRequestsFromStore(int id)
        { ValbeVan.Shared.GetGenericRepository().GetList<ValbeVan.Data.StoreRequestView>(string.Format("DELETE FROM StoreRequests WHERE (FromStoreId = {0})", id)); }
        /// <summary>
        /// Deletes all requests aimed at the given store.
        /// </summary>
        public void ClearRequestsToStore(int id)
        { ValbeVan.Shared.GetGenericRepository().GetList<ValbeVan.Data.StoreRequestView>(string.Format("DELETE FROM StoreRequests WHERE (ToStoreId = {0})", id)); }
        /// <summary>
        /// Deletes only the requests from one given store to another.
        /// </summary>
        public void ClearRequests(int fromId, int toId)
        { ValbeVan.Shared.GetGenericRepository().GetList<ValbeVan.Data.StoreRequestView>(string.Format("DELETE FROM StoreRequests WHERE (FromStoreId = {0}) AND (ToStoreId = {1})", fromId, toId)); }
        /// <summary>
        /// Returns seven labelled rows, Ids 1 to 7, all cast to money so the UNION has one value
        /// type. Only stock rows entered after midnight of date count. Type 6 rows feed the gain
        /// line (StockIn × Price) and type 7 rows feed the loss line (StockOut × Price). Difference
        /// sums (StockIn − StockOut) × Price over both types, so a type 6 row of 2 in at 10 and a
        /// type 7 row of 1 out at 15 give a gain of 20, a loss of 15 and a difference of 5. ISNULL
        /// turns an empty sum into 0.
        /// </summary>
        public System.Collections.Generic.List<ValbeVan.Entities.DisplaySummaryItem> GetAdjustmentSummary(System.DateTime date)
        {
            return ValbeVan.Shared.DataContext.ExecuteQuery<ValbeVan.Entities.DisplaySummaryItem>(
                    string.Format(@"DECLARE @AdjustmentSummaryDate datetime = '{0:dd/MMM/yyy}';
        SELECT 1 AS Id, 'No of Products' AS Description, CAST(COUNT(*) AS money) AS Value FROM Products WHERE Active = 1
        UNION
        SELECT 2 AS Id, 'No of Products Adjusted' AS Description, CAST(COUNT(*) AS money) AS Value FROM Products WHERE Active = 1 and ProductId in (SELECT ProductId FROM Stocks WHERE (EnteredOn > @AdjustmentSummaryDate) and TypeId in (6,7) and (StockIn + StockOut) > 0)
        UNION
        SELECT 3 AS Id, 'No of Products Not Adjusted' AS Description, CAST(COUNT(*) AS money) AS Value FROM Products WHERE Active = 1 and ProductId not in (SELECT ProductId FROM Stocks WHERE (EnteredOn > @AdjustmentSummaryDate) and TypeId in (6,7) and (StockIn + StockOut) > 0)
        UNION
        SELECT 4 AS Id, 'No of Adjustments' AS Description, CAST(COUNT(*) AS money) AS Value FROM Stocks WHERE (EnteredOn > @AdjustmentSummaryDate) and TypeId in (6,7) and (StockIn + StockOut) > 0
        UNION
        SELECT 5 AS Id, 'Estimated Loss' AS Description, CAST(ISNULL(SUM(StockOut * Price),0) AS money) AS Value FROM Stocks WHERE (EnteredOn > @AdjustmentSummaryDate) and TypeId = 7
        UNION
        SELECT 6 AS Id, 'Estimated Gain' AS Description, CAST(ISNULL(SUM(StockIn * Price),0) AS money) AS Value FROM Stocks WHERE (EnteredOn > @AdjustmentSummaryDate) and TypeId = 6
        UNION
        SELECT 7 AS Id, 'Difference' AS Description, CAST(ISNULL(SUM((StockIn - StockOut) * Price),0) AS money) AS Value FROM Stocks WHERE (EnteredOn > @AdjustmentSummaryDate) and TypeId in (6,7)", date))
                .ToList();
        }

        /// <summary>
        /// Returns every stock count session not yet completed, across all stores.
        /// </summary>
        public System.Collections.Generic.List<ValbeVan.Data.StockCountSessionView> GetActiveSessions()
        {
            var repo = ValbeVan.Shared.GetGenericRepository();
            return repo.GetList<ValbeVan.Data.StockCountSessionView>("SELECT * FROM vw_StockCountSessions WHERE Completed = 0;");
        }

        /// <summary>
        /// Returns one incomplete session wrapped with its related data, or null when none is open.
        /// A storeId of zero or more limits the search to that store, and the default of -1
        /// searches all stores. TOP(1) has no ORDER BY, so when several sessions match, which one
        /// comes back is not fixed.
        /// </summary>
        public ValbeVan.Entities.StockCountSessionComboModel GetActiveSession(int storeId = -1)
        {
            var repo = ValbeVan.Shared.GetGenericRepository();
            string script = storeId >= 0 ? string.Format("AND StoreId = {0} ", storeId) : "";
            var activeSession = repo.Get<ValbeVan.Data.StockCountSessionView>(
                "SELECT TOP(1) * FROM vw_StockCountSessions WHERE Completed = 0 " + script + ";");
            if (activeSession != null)
                return ValbeVan.Shared.GetStockCountSessionCombo(activeSession, repo);
            return null;
        }

        /// <summary>
        /// Wraps a session found by id, completed or not, the same way as GetActiveSession. Throws
        /// InvalidOperationException instead of returning null when the session is missing.
        /// </summary>
        public ValbeVan.Entities.StockCountSessionComboModel GetSession(int id)
        {
            var repo = ValbeVan.Shared.GetGenericRepository();
            var session = repo.Get<ValbeVan.Data.StockCountSessionView>(string.Format("SELECT TOP(1) * FROM vw_StockCountSessions WHERE Id = {0};", id));
            if (session != null)
                return ValbeVan.Shared.GetStockCountSessionCombo(session, repo);
            throw new InvalidOperationException("Stock count session not found");
        }

        /// <summary>
        /// Pairs one count item's view with the count records of its whole session, as loaded by
        /// GetStockItemCountViewsBySession.
        /// </summary>
        public ValbeVan.Entities.StockCountItemComboModel GetStockCountItemCombo(int id, int sessionId)
        {
            var repo = ValbeVan.Shared.GetGenericRepository();
            ValbeVan.Data.StockCountItemView itemView = repo.Get<ValbeVan.Data.StockCountItemView>(string.Format("SELECT * FROM vw_StockCountItems WHERE Id = {0}", id));
            return new ValbeVan.Entities.StockCountItemComboModel(itemView, ValbeVan.Shared.GetStockItemCountViewsBySession(sessionId, repo));
        }

        /// <summary>
        /// Creates a stock count session and its item rows in one batch. It first refuses a
        /// duplicate open session, an empty product selection and products already in an open count
        /// for the store. Each item's InitialStock is the product's current quantity in
        /// vw_StoreStocks_, and the new session is returned with its items and counts.
        /// </summary>
        public ValbeVan.Entities.StockCountSessionComboModel StartNewStockCountingSession(ValbeVan.Entities.StartCountModel model)
        {
            StringBuilder builder = new StringBuilder();
            StringBuilder selectionClause = new StringBuilder();
            string locationFilter = string.Empty;

            var repo = ValbeVan.Shared.GetGenericRepository();
            // Single quotes are doubled so the selection text can sit inside a SQL string literal,
            // both in the duplicate check and in the insert.
            string selectedItems = model.SelectedItems?.Replace("'", "''");

            // Counts open sessions with the same store, location, selection mode and selections. A
            // location of 0 or below is written as NULL, and the AllProducts mode stores no
            // selections.
            if (repo.Get<int>(String.Format("SELECT COUNT(*) FROM StockCountSessions WHERE StoreId = {0} ", model.Store.StoreId) +
                "AND LocationId = " + ((model.Location.LocationId > 0) ? model.Location.LocationId.ToString() : "NULL") + " " +
                String.Format("AND SelectionMode = {0} ", model.SelectionMode.Value) +
                "AND Selections = " + ((model.SelectionMode == ValbeVan.Enums.StockCountSelectionModes.AllProducts) ? "NULL" : "'" + selectedItems + "'") + " AND Completed = 0;") > 0)
            {
                throw new InvalidOperationException("A stock count session with the same criteria already exists. Please complete or delete the existing session before starting a new one.");
            }

            // Applies the same NULL rules as the check above, so the stored row uses the values
            // that the check compared.
            string locationId = (model.Location.LocationId > 0) ? model.Location.LocationId.ToString() : "NULL";
            string selections = (model.SelectionMode == ValbeVan.Enums.StockCountSelectionModes.AllProducts) ? "NULL" : "'" + selectedItems + "'";
            string description = model.Description?.Replace("'", "''");

            builder.AppendLine("INSERT INTO StockCountSessions (Description, StoreId, LocationId, SelectionMode, Selections, StartDate, Completed) ");
            builder.AppendLine(string.Format("VALUES ('{0}', {1}, {2}, {3}, {4}, GETDATE(), 0);", description, model.Store.StoreId, locationId, model.SelectionMode.Value, selections));
            // Keeps the new session's id in @SessionId for the final SELECT at the end of the
            // batch.
            builder.AppendLine("DECLARE @SessionId int = SCOPE_IDENTITY();");
            builder.AppendLine("INSERT INTO StockCountItems (SessionId, ProductId, InitialStock)");
            // Item rows copy each matching product's current store quantity as InitialStock. The
            // FROM is left open so that the selection clause built below supplies the join and
            // WHERE.
            builder.AppendLine("SELECT IDENT_CURRENT('StockCountSessions'), S.ProductId, S.Quantity FROM vw_StoreStocks_ AS S ");
            // A positive location limits products to those assigned to it through
            // ProductLocations.
            if (model.Location.LocationId > 0)
            {
                selectionClause.AppendLine("INNER JOIN ProductLocations AS PL ON S.ProductId = PL.ProductId ");
                locationFilter = String.Format("AND PL.LocationId = {0} ", model.Location.LocationId);
            }

            // The clause always filters by store and active products, and the location filter is
            // empty when no location was chosen. ApplySelectionFilterForStockCount then narrows
            // the clause by selection mode.
            selectionClause.Append(String.Format("WHERE S.StoreId = {0} AND S.Active = 1 {1}", model.Store.StoreId, locationFilter));
            selectionClause = ApplySelectionFilterForStockCount(selectionClause, model.SelectionMode, model.SelectedItems, repo);
            builder.AppendLine(selectionClause.ToString());
            builder.AppendLine("SELECT TOP(1) * FROM vw_StockCountSessions WHERE Id = @SessionId;");

            // Both checks reuse the exact clause the insert uses, so they test the same set of
            // products. The insert batch runs only after both pass.
            if (repo.Get<int>(String.Format("SELECT COUNT(*) FROM vw_StoreStocks_ AS S {0};", selectionClause)) == 0)
            {
                throw new InvalidOperationException("No products found for the selected criteria");
            }

            // If any selected product is already in an incomplete count for this store, the whole
            // request is rejected.
            if (repo.Get<int>(String.Format("SELECT COUNT(*) FROM vw_StoreStocks_ AS S {0} ", selectionClause) +
                "AND (S.ProductId IN (SELECT ProductId FROM vw_StockCountItems " +
                    String.Format("WHERE (Completed = 0) AND (StoreId = {0})));", model.Store.StoreId)) > 0)
            {
                throw new InvalidOperationException("There are overlapping products in the selected criteria");
            }

            // Runs the inserts and the final SELECT together, and the repository maps the returned
            // row into the session view.
            var sessionView = repo.Get<ValbeVan.Data.StockCountSessionView>(builder.ToString());

            return new ValbeVan.Entities.StockCountSessionComboModel(sessionView, ValbeVan.Shared.GetStockCountItemViewsBySession(sessionView.Id, repo), ValbeVan.Shared.GetStockItemCountViewsBySession(sessionView.Id, repo));
        }

        /// <summary>
        /// Brings an open session in line with current stock, if its selection mode allows
        /// refreshing. Items for inactive products are removed along with their counts, and active
        /// products that now match but are not yet in the session are added with their current
        /// quantity. Items already present keep their InitialStock and counts.
        /// </summary>
        public ValbeVan.Entities.StockCountSessionComboModel ResetCountSession(ValbeVan.Entities.StockCountSessionModel model)
        {
            if (!model.SelectionMode.CanBeRefreshed)
            {
                throw new InvalidOperationException("The selection mode for this stock count session does not allow refreshing");
            }

            var builder = new System.Text.StringBuilder();
            string locationFilter = string.Empty;

            // Counts must be deleted first, because their subquery finds the items through
            // StockCountItems; once those items were deleted, their counts could no longer be
            // selected.
            builder.AppendLine(string.Format("DELETE FROM StockItemCounts WHERE (ItemId IN (SELECT Id FROM StockCountItems WHERE (SessionId = {0}) AND (ProductId IN (SELECT ProductId FROM Products WHERE (Active = 0))))) ", model.Id));
            builder.AppendLine(string.Format("DELETE FROM StockCountItems WHERE (SessionId = {0}) AND (ProductId IN (SELECT ProductId FROM Products WHERE (Active = 0))) ", model.Id));
            builder.AppendLine("INSERT INTO StockCountItems (SessionId, ProductId, InitialStock) ");
            builder.AppendLine(string.Format("SELECT {0}, S.ProductId, Quantity FROM vw_StoreStocks_ AS S ", model.Id));
            if (model.Location.Id > 0)
            {
                builder.AppendLine("INNER JOIN ProductLocations AS PL ON S.ProductId = PL.ProductId ");
                locationFilter = string.Format("AND PL.LocationId = {0} ", model.Location.Id);
            }

            builder.AppendLine(string.Format("WHERE StoreId = {0} AND Active = 1 ", model.Store.Id));
            // Skips products already in the session, so a refresh never duplicates items or
            // overwrites their InitialStock.
            builder.AppendLine(string.Format("AND S.ProductId NOT IN (SELECT ProductId FROM StockCountItems WHERE SessionId = {0}) ", model.Id));
            // The location filter follows the NOT IN line. Here the selection filter is appended
            // to the whole script rather than to a separate clause.
            builder.AppendLine(locationFilter);
            var repo = ValbeVan.Shared.GetGenericRepository();
            builder = ApplySelectionFilterForStockCount(builder, model.SelectionMode, model.SelectedItems, repo);
            // The final SELECT in the same batch returns the refreshed session row.
            builder.AppendLine(string.Format("SELECT * FROM vw_StockCountSessions WHERE Id = {0};", model.Id));
            var sessionView = repo.Get<ValbeVan.Data.StockCountSessionView>(builder.ToString());
            return new ValbeVan.Entities.StockCountSessionComboModel(sessionView, ValbeVan.Shared.GetStockCountItemViewsBySession(sessionView.Id, repo), ValbeVan.Shared.GetStockItemCountViewsBySession(sessionView.Id, repo));
        }
    }
}
