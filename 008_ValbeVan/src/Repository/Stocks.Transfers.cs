/*
 * Records stock leaving for outlets, stock being received, and the lay-aways, invoices, orders and
 * stock balances around them, all through Shared.DataContext. Outgoing transfers go through four
 * steps in order: build one per model, check stock, insert and submit, then finalize. Finalizing
 * recomputes margin costs and generates sync payloads from the transfer views. Receiving takes one
 * of two paths. Physical receipts add transfer-in lines to a movement. Logical receipts replay a
 * stored script and may post a franchise stock-return journal. Most other members are single LINQ
 * or raw-SQL reads and deletes, and invoice deletions also emit a delete sync record.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SqlFactory = ValbeVan.Objects.SqlFactory;
using OutletTransferView = ValbeVan.Entities.OutletTransferView;
using OutletTransferItemView = ValbeVan.Entities.OutletTransferItemView;

namespace ValbeVan.Repository
{
    public partial class Stocks
    {
        /// <summary>
        /// Transfers are committed before finalization, so the out parameter is assigned only when
        /// finalization succeeds; otherwise the caller learns about the saved transfers from the
        /// thrown exception.
        /// </summary>
        public void TransferToOutlet(Entities.Store fromStore, List<Transfer> models, User user, PointOfSale pos, out List<OutletTransfer> transfers)
        {
            var db = Shared.DataContext;
            var currentDate = Shared.Now;
            var config = db.AppConfigs.First();
            // Stock lines are taken from every model up front, all stamped with one user and one
            // timestamp, so the check below sees the whole batch together.
            var stocks = models.SelectMany(x => x.GetStocks(user.UserId, user.Username, currentDate)).ToList();
            var otransfers = new List<OutletTransfer>();
            for (int i = 0; i < models.Count; i++)
            {
                var model = models[i];
                // Each model's position in the list is passed along with it.
                otransfers.Add(GenerateTransfer(db, model, config, user, pos, i));
            }
            // The check runs before InsertAllOnSubmit, so whatever it does about shortages happens
            // before any of these transfers is queued or submitted.
            Shared.CheckStocks(stocks, fromStore.StoreId, NegativeStockType.Approve);
            db.OutletTransfers.InsertAllOnSubmit(otransfers);
            // Submitting first gives the transfers the stored TransferId values that finalization
            // reads back below.
            db.SubmitChanges();
            try
            {
                FinalizeTransfer(otransfers.Select(x => x.TransferId).ToArray(), db);
            }
            catch (Exception)
            {
                // The transfers stay saved; the new exception carries them so the caller can tell
                // which ones did not finish, and the caught exception is not attached to it.
                throw new TransferCouldNotBeSentException(otransfers.ToArray());
            }
            transfers = otransfers;
        }

        /// <summary>
        /// Two steps, in order: update margin costs for the given transfer ids, then generate sync
        /// data from the view rows read through the supplied context. Being public, it can be run
        /// on its own for transfers that were saved earlier.
        /// </summary>
        public void FinalizeTransfer(int[] transferIds, StoreDataContext db)
        {
            Shared.UpdateStocksMarginCostForTransfers(transferIds, null);
            Shared.SyncGenerator.Generate(GetTransferForSync(db, transferIds));
        }

        /// <summary>
        /// Convenience overload that runs the lookup on Shared.DataContext.
        /// </summary>
        public List<OutletTransferViewModel> GetTransferForSync(int[] transferIds)
        {
            return GetTransferForSync(Shared.DataContext, transferIds);
        }

        /// <summary>
        /// The outlet transfers (vw_OutletTransfers) dated inside the range.
        /// </summary>
        public IEnumerable<OutletTransferView> GetOutletTransfers(ValbeVan.Enums.DateRanges range)
        {
            // BETWEEN includes both ends of the range; rows come newest first and are materialized
            // before returning.
            var (from, to) = range.GetDateRange();
            return Shared.DataContext.ExecuteQuery<OutletTransferView>(
                "SELECT * FROM vw_OutletTransfers WHERE (Date BETWEEN {0} AND {1}) ORDER BY Date DESC", from, to).ToList();
        }

        /// <summary>
        /// Both queries build their IN list by joining the ids with commas, so ids {4, 7} become
        /// "IN (4,7)". Items are loaded once and matched to their transfer in memory by TransferId;
        /// a transfer with no items gets an empty list.
        /// </summary>
        public List<OutletTransferViewModel> GetTransferForSync(StoreDataContext db, params int[] transferIds)
        {
            var transfers = db.ExecuteQuery<OutletTransferView>("SELECT * FROM vw_OutletTransfers WHERE (TransferId IN (" + string.Join(",", transferIds) + ")) ");
            var allItems = db.ExecuteQuery<OutletTransferItemView>("SELECT * FROM vw_OutletTransferItems WHERE (TransferId IN (" + string.Join(",", transferIds) + ")) ").ToList();

            return transfers.Select(x => new OutletTransferViewModel(x, allItems.Where(o => o.TransferId == x.TransferId).ToList())).ToList();
           
        }

        /// <summary>
        /// The id means a movement id for physical receipts and a PendingOutletTransfers id for
        /// logical ones; any other type value does nothing.
        /// </summary>
        public void ReceiveProducts(int id, int storeId, User user, PointOfSale pos, TransferType type)
        {
            var db = Shared.DataContext;
            switch (type)
            {
                case TransferType.Physical:
                    {
                        ReceiveProducts(id, storeId, user, db);
                        break;
                    }
                case TransferType.Logical:
                    {
                        var ptransfer = db.PendingOutletTransfers.First(x => x.Id == id);
                        // Only the text before the first "--" is kept, and empty pieces are
                        // dropped, so "A--B" gives "A" and "--A--B" also gives "A".
                        var transferScript = ptransfer.Script.Split(new[] { "--" }, StringSplitOptions.RemoveEmptyEntries).First();
                        // Both function calls are replaced by the receiving store id, so with
                        // storeId 12 the shop and the warehouse references both become 12.
                        transferScript = transferScript.Replace("dbo.GetFirstShop()", storeId.ToString()).Replace("dbo.GetFirstWarehouse()", storeId.ToString());
                        // One batch runs the script, stamps the receiving user on the transfer
                        // whose TransferNo equals the pending Ref, and removes the pending row;
                        // null username or Ref become empty strings.
                        db.ExecuteCommand(transferScript + "\n" + "UPDATE OutletTransfers SET Username = {0} WHERE (TransferNo = {1});" + "\n" + "DELETE FROM PendingOutletTransfers WHERE Id = {2};", user.Username ?? string.Empty, ptransfer.Ref ?? string.Empty, id);
                        //update journal
                        var transfer = db.OutletTransfers.First(x => x.TransferNo == ptransfer.Ref);
                        // A journal is posted only when the transfer came from a franchise outlet
                        // that has a customer id.
                        var outlet = db.Outlets.First(x => x.OutletId == transfer.OriginatingId);
                        if (outlet.IsFranchise && !string.IsNullOrEmpty(outlet.CustomerId))
                        {
                            // Single quotes in the customer id are doubled so it stays inside the
                            // SQL string literal.
                            var customers = Shared.GetGenericRepository().GetList<CustomerView>(SqlFactory.GetSelectQuery("vw_Customers") + " WHERE UniversalId = '" + outlet.CustomerId.Replace("'", "''") + "'");
                            if (customers.Any())
                            {
                                var dt = Shared.Now;
                                var sCustomer = customers[0];
                                // The first matching customer is the party the stock-return
                                // journal is posted against.
                                var journal = new Journal
                                {
                                    StaffId = user.UserId,
                                    ReceiptNo = transfer.TransferNo,
                                    EnteredBy = user.Username,
                                    EnteredOn = dt,
                                    Date = dt,
                                    TransactorId = sCustomer.Id,
                                    OutletId = storeId,
                                    PointOfSaleId = pos.PointOfSaleId,
                                    Remarks = "Stocks returned from " + outlet.Description + " by " + user.Username.ToLower() + " on " + pos.Description.ToLower(),
                                    TypeId = (int)JournalTypes.StockReturn
                                };
                                // The full transfer total goes to the customer's debtors account
                                // as an account payment, with no cash.
                                journal.Payments.Add(new Payment { Type = PaymentMode.Account, Amount = transfer.Total, Cash = decimal.Zero, Date = dt, Description = "Debit to account - " + sCustomer.FullName, AccountId = (int)SystemAccounts.DebtorsAccount, CustomerId = sCustomer.Id });
                                // The two ledger lines balance: the stock-return account is
                                // debited and debtors credited by the same total, so a total of
                                // 250 gives a debit of 250 and a credit of 250.
                                journal.Ledgers.Add(new Ledger { AccountId = (int)SystemAccounts.StockReturnAccount, Debit = transfer.Total, Credit = decimal.Zero });
                                journal.Ledgers.Add(new Ledger { AccountId = (int)SystemAccounts.DebtorsAccount, Credit = transfer.Total, Debit = decimal.Zero });
                                // The transfer items' stock rows are linked to the journal as
                                // well.
                                journal.Stocks.AddRange(transfer.OutletTransferItems.Select(x => x.Stock));
                                // Linking the journal to the transfer lets one SubmitChanges save
                                // the journal with its payments, ledgers and stock links.
                                transfer.Journal = journal;
                                db.SubmitChanges();
                            }
                        }
                        // The transfer is read again and a status-update sync is generated,
                        // whether or not a journal was posted.
                        Shared.SyncGenerator.GenerateForStatusUpdate(db.OutletTransfers.First(x => x.TransferNo == ptransfer.Ref));
                        break;
                    }
            }
        }

        /// <summary>
        /// Used for physical transfers.
        /// </summary>
        /// <param name="moveId"></param>
        /// <param name="storeId"></param>
        /// <param name="user"></param>
        public void ReceiveProducts(int moveId, int storeId, User user, StoreDataContext db)
        {
            var currentDate = Shared.Now;
            var movement = db.Movements.First(x => x.MoveId == moveId);
            if (movement.StatusId == (int)MovementStatus.Received)
            {
                throw new InvalidOperationException(string.Format("The selected movement has already been received by {0} at {1:dd-MMM-yyy HH:mm}", movement.ReceivedBy, movement.ReceivedOn));
            }
            // Each existing item gets a transfer-in twin at the receiving store whose StockIn
            // equals the original StockOut, so an item that sent out 5 adds a line with StockIn 5
            // and StockOut 0. ToList builds all the new items before AddRange, so the collection
            // is not changed while it is being enumerated.
            movement.MovementItems.AddRange(movement.MovementItems.Select(x => new MovementItem
            {
                Stock = new Stock
                {
                    ProductId = x.Stock.ProductId,
                    StoreId = storeId,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate,
                    StaffId = user.UserId,
                    StockOut = 0,
                    StockIn = x.Stock.StockOut,
                    Price = x.Stock.Price,
                    TypeId = (int)StockTypes.TransferIn,
                    PercentDiscount = decimal.Zero
                }
            }).ToList());
            movement.StatusId = (int)MovementStatus.Received;
            movement.ReceivedBy = user.Username;
            movement.ReceivedOn = currentDate;
            db.SubmitChanges();
        }

        /// <summary>
        /// A default id means insert. An id that is not found is reset to default and inserted as
        /// new. A found row has only Amount, Label, Tag and JsonData copied onto it.
        /// </summary>
        public void Save(LayAway model)
        {
            var db = Shared.DataContext;
            if (model.LayAwayId == default)
            {
                db.LayAways.InsertOnSubmit(model);
            }
            else
            {
                var layaway = db.LayAways.FirstOrDefault(x => x.LayAwayId == model.LayAwayId);
                if (layaway == null)
                {
                    model.LayAwayId = default;
                    db.LayAways.InsertOnSubmit(model);
                }
                else
                {
                    layaway.Amount = model.Amount;
                    layaway.Label = model.Label;
                    layaway.Tag = model.Tag;
                    layaway.JsonData = model.JsonData;
                }
            }

            db.SubmitChanges();
        }

        /// <summary>
        /// The query is deferred and runs on the shared context when the caller enumerates it.
        /// </summary>
        public IEnumerable<LayAway> GetLayAways(int staffId)
        {
            var db = Shared.DataContext;
            return db.LayAways.Where(x => x.StaffId == staffId);
        }

        /// <summary>
        /// The source enum is compared by its integer value against SourceId.
        /// </summary>
        public IEnumerable<LayAway> GetLayAways(int staffId, LayawaySource source)
        {
            var db = Shared.DataContext;
            return db.LayAways.Where(x => x.StaffId == staffId && x.SourceId == (int)source);
        }

        /// <summary>
        /// First throws when no lay-away has that id.
        /// </summary>
        public LayAway GetLayAway(int layAwayId)
        {
            var db = Shared.DataContext;
            return db.LayAways.First(x => x.LayAwayId == layAwayId);
        }

        public List<InvoiceView> GetPreSales(string username)
        {
            return Shared.GetGenericRepository().GetList<InvoiceView>(SqlFactory.GetInvoices(InvoiceTypes.PreSales, username));
        }

        public List<InvoiceView> GetProformasAndPresales()
        {
            return Shared.GetGenericRepository().GetList<InvoiceView>(SqlFactory.GetInvoices());
        }

        /// <summary>
        /// A null status is passed through to SqlFactory unchanged.
        /// </summary>
        public List<InvoiceView> GetProformaViews(SalesStatus? status = default)
        {
            return Shared.GetGenericRepository().GetList<InvoiceView>(SqlFactory.GetInvoices(InvoiceTypes.Proforma, status: status));
        }

        /// <summary>
        /// Delivered proformas not yet packed; the query is deferred.
        /// </summary>
        public IEnumerable<Invoice> GetUnpackedProformas()
        {
            var db = Shared.DataContext;
            return db.Invoices.Where(x => x.TypeId == (int)InvoiceTypes.Proforma && x.StatusId == (int)SalesStatus.Delivered && !x.Packed);
        }

        /// <summary>
        /// Only entries that parse as integers are kept, so " 3, x,5" becomes "3" and "5" and the
        /// query uses IN (3,5). Names are joined with ", " in the order the query returns them.
        /// </summary>
        public string GetCheckers(string checkerIds)
        {
            var db = Shared.DataContext;
            var ids = (checkerIds ?? string.Empty).Split(',').Select(x => x.Trim()).Where(x => int.TryParse(x, out _));
            return string.Join(", ", db.ExecuteQuery<string>("SELECT FullName FROM vw_Staffs WHERE (StaffId IN (" + string.Join(",", ids) + "))"));
        }

        public Invoice GetInvoice(int invoiceId)
        {
            var db = Shared.DataContext;
            // Throws instead of returning null when the invoice is missing.
            return db.Invoices.FirstOrDefault(x => x.InvoiceId == invoiceId) ?? throw new InvalidOperationException("The invoice does not exist.");
        }

        public Invoice GetInvoice(string invoiceNo)
        {
            var db = Shared.DataContext;
            // Both sides are lowered, so the number is matched without regard to case.
            return db.Invoices.FirstOrDefault(x => x.InvoiceNo.ToLower() == invoiceNo.ToLower()) ?? throw new InvalidOperationException("The invoice number entered does not exist.");
        }

        public void PackInvoice(string invoiceNo, string location)
        {
            var db = Shared.DataContext;
            // Null arguments become empty strings; every invoice with that number is marked packed
            // at the given location.
            db.ExecuteCommand("UPDATE Invoices SET Packed = 1, Location = {0} WHERE InvoiceNo = {1}", location ?? string.Empty, invoiceNo ?? string.Empty);
        }

        public void PackInvoice(int invoiceId, string location)
        {
            var db = Shared.DataContext;
            db.ExecuteCommand("UPDATE Invoices SET Packed = 1, Location = {0} WHERE InvoiceId = {1}", location ?? string.Empty, invoiceId);
        }

        public Order GetOrder(int orderId)
        {
            var db = Shared.DataContext;
            return db.Orders.First(x => x.OrderId == orderId);
        }

        public OutletTransfer GetOutletTransfer(int transferId)
        {
            var db = Shared.DataContext;
            return db.OutletTransfers.First(x => x.TransferId == transferId);
        }

        public List<PurchaseItem> GetRecentPurchaseProducts(int days = 7)
        {
            var db = Shared.DataContext;
            // With days = 7, the window is items entered after now minus seven days; results are
            // ordered by Date, not EnteredOn.
            return db.PurchaseItems.Where(x => x.EnteredOn > Shared.Now.AddDays(days* -1)).OrderByDescending(x => x.Date).ToList();
        }

        public IEnumerable<PurchaseItem> GetPurchaseProducts(int journalId)
        {
            var db = Shared.DataContext;
            // Returns purchase items whose JournalId differs from the given id.
            return db.PurchaseItems.Where(x => x.JournalId != journalId);
        }

        public IEnumerable<OutletTransferView> GetPendingOutletTransfers()
        {
            var db = Shared.DataContext;
            // Every transfer whose status is not Closed.
            return db.OutletTransferViews.Where(x => x.StatusId != (int)TransferStatus.Closed);
        }

        public SupplierOrder GetSupplierOrder(int orderId)
        {
            var db = Shared.DataContext;
            return db.SupplierOrders.First(x => x.OrderId == orderId);
        }

        public void DeleteLayAway(int layAwayId)
        {
            var db = Shared.DataContext;
            // The integer id is formatted straight into the command text.
            db.ExecuteCommand($"DELETE FROM LayAways WHERE LayAwayId = {layAwayId}");
        }

        public void ClearLayAway(int userId)
        {
            var db = Shared.DataContext;
            db.ExecuteCommand($"DELETE FROM LayAways WHERE StaffId = {userId}");
        }

        public void ClearLayAway(int userId, LayawaySource source)
        {
            var db = Shared.DataContext;
            // The source is written as its integer value.
            db.ExecuteCommand($"DELETE FROM LayAways WHERE StaffId = {userId} AND SourceId = {(int)source}");
        }

        public void DeleteOrder(int orderId)
        {
            var db = Shared.DataContext;
            // Dependent rows are deleted first, moving from items, outlet orders and supplier
            // orders to the Orders row itself.
            db.ExecuteCommand($"DELETE FROM OrderItems WHERE OrderId = {orderId}; "
                + $"DELETE FROM OutletOrders WHERE OrderId = {orderId}; "
                + $"DELETE FROM SupplierOrders WHERE OrderId = {orderId}; "
                + $"DELETE FROM Orders WHERE OrderId = {orderId}");
        }

        public void ClearOrders()
        {
            var db = Shared.DataContext;
            // The statements run as one batch without separators and delete every row in all four
            // tables.
            db.ExecuteCommand("DELETE FROM OrderItems " +
                "DELETE FROM OutletOrders " +
                "DELETE FROM SupplierOrders " +
                "DELETE FROM Orders");
        }

        /// <summary>
        /// Nothing runs when neither id is positive. Otherwise a delete sync is sent using
        /// invoiceId as given, even if only a lay-away was removed.
        /// </summary>
        public void DeleteInvoiceORLayawayAfterSales(int invoiceId, int layawayId)
        {
            if (invoiceId <= 0 && layawayId <= 0)
            {
                return;
            }
            var sqlQuery = new StringBuilder();
            
            if(invoiceId > 0)
            {
                sqlQuery.AppendLine($"DELETE FROM InvoiceItems WHERE InvoiceId = {invoiceId}; " + $"DELETE FROM Invoices WHERE InvoiceId = {invoiceId}; ");
            }

            if (layawayId > 0)
            {
                sqlQuery.AppendLine($"DELETE FROM LayAways WHERE LayAwayId = {layawayId}; ");
            }
            
            var db = Shared.DataContext;
            db.ExecuteCommand(sqlQuery.ToString());

            // The sync needs only the id, the Proforma type and an empty item list to describe the
            // deletion.
            var invoiceView = new InvoiceView { Id = invoiceId, Type = InvoiceTypes.Proforma };
            Shared.SyncGenerator.Generate(invoiceView, new List<InvoiceItemView>(), SyncFunctions.Delete);
        }

        public void DeleteInvoice(int invoiceId)
        {
            var db = Shared.DataContext;
            db.ExecuteCommand($"DELETE FROM InvoiceItems WHERE InvoiceId = {invoiceId}; "
                + $"DELETE FROM Invoices WHERE InvoiceId = {invoiceId}");

            var invoiceView = new InvoiceView { Id = invoiceId, Type = InvoiceTypes.Proforma };
            Shared.SyncGenerator.Generate(invoiceView, new List<InvoiceItemView>(), SyncFunctions.Delete);
        }

        public void ClearInvoices(string username, InvoiceTypes type)
        {
            var db = Shared.DataContext;
            // Summary removes all invoices and their items. Any other type limits both deletes to
            // invoices with that TypeId, and items go first.
            db.ExecuteCommand("DELETE FROM InvoiceItems" + (type == InvoiceTypes.Summary ? "" : $" WHERE InvoiceId IN (SELECT InvoiceId FROM Invoices WHERE TypeId = {(int)type})") + ";"
                + "\n" + "DELETE FROM Invoices" + (type == InvoiceTypes.Summary ? "" : $" WHERE TypeId = {(int)type}") + ";");
            // Clearing pre-sales sends no sync; every other type triggers a clear-invoices sync.
            if (type != InvoiceTypes.PreSales)
            {
                Shared.SyncGenerator.GenerateToClearInvoices();
            }
        }

        public void ClearPendingOrders()
        {
            // The first delete removes items of pending orders that also have supplier orders. The
            // second removes supplier orders whose InvoiceId matches a pending order id.
            var script = $"DELETE FROM OrderItems WHERE OrderId IN (SELECT OrderId FROM Orders WHERE StatusId = {(int)OrderStatus.Pending}) AND OrderId IN (SELECT OrderId FROM SupplierOrders);\n"
                + $"DELETE FROM SupplierOrders WHERE InvoiceId IN (SELECT OrderId FROM Orders WHERE StatusId = {(int)OrderStatus.Pending});\n"
                + $"SELECT OrderId FROM Orders WHERE StatusId = {(int)OrderStatus.Pending} AND OrderId NOT IN (SELECT OrderId FROM OrderItems)";
            var db = Shared.DataContext;
            db.ExecuteCommand(script);
        }

        public List<StockInEntry> GetStockInEntriesByProduct(int id, bool onlyAvailableItems = false)
        {
            return Shared.GetGenericRepository().GetList<StockInEntry>(SqlFactory.GetFetchStockItemsScript(id, onlyAvailableItems));
        }

        public void Save(SupplyRefundCart model, User user, PointOfSale pos, out string invoiceNo)
        {
            // The context is disposed when the block ends.
            using (var db = Shared.DataContext)
            {
                // The factory builds the refund journal and returns the generated invoice number
                // through the out parameter.
                var journal = JournalFactory.GetSupplyRefundJournal(model, user, pos.PointOfSaleId, out invoiceNo, db);
                db.Journals.InsertOnSubmit(journal);
                db.SubmitChanges();
                // Universal ids are set after the submit, and the margin-cost update then runs
                // with the journal id the submit produced.
                db.SetUniversalIds();
                Shared.UpdateStocksMarginCostForJournalAsync(journal.JournalId);
            }
        }

        public double GetStockBalance(int productId)
        {
            return Shared.DataContext.GetStockQuantity(productId).Value;
        }

        public double GetStockBalance(int productId, int storeId)
        {
            var db = Shared.DataContext;
            return db.GetStoreQuantity(productId, storeId).Value;
        }

        public List<StoreStock> GetProductStockInStores(int productId)
        {
            return Shared.DataContext.StoreStocks.Where(x => x.ProductId == productId).ToList();
        }

        /// <summary>
        /// When isControlled is false, only store rows flagged as not controlled are returned. When
        /// it is true, all store rows for the product come back without a controlled filter.
        /// </summary>
        public List<StoreStock> GetProductStockInStores(int productId, bool isControlled)
        {
            if (!isControlled)
            {
                return Shared.DataContext.ExecuteQuery<StoreStock>($"SELECT * FROM vw_StoreStocks WHERE (ProductId = {productId}) AND (IsControlled = {Utils.SQLSerialize(isControlled)})").ToList();
            }
            return GetProductStockInStores(productId);
        }

        public List<OutletStockItem> GetProductStockInOutlets(int productId)
        {
            var query = "SELECT OutletId, ProductId, Code, Description, Outlet, CostPrice, Quantity, DailyRate " 
                + $"FROM vw_OutletStocks_ WHERE ProductId = {productId}";
            return Shared.GetGenericRepository().GetList<OutletStockItem>(query);
        }

        /// <summary>
        /// A positive excludeOutletId leaves that outlet out; zero or below returns every outlet
        /// holding any of the given products.
        /// </summary>
        public List<OutletStockView> GetProductStockInOutlets(int excludeOutletId, params int[] productIds)
        {
            var db = Shared.DataContext;
            if(excludeOutletId > 0)
            {
                return db.OutletStockViews.Where(x => x.OutletId != excludeOutletId && productIds.Contains(x.ProductId)).ToList();
            }
            return db.OutletStockViews.Where(x => productIds.Contains(x.ProductId)).ToList();
        }

        public List<SupplyRefundView> GetPendingSupplyRefund()
        {
            var db = Shared.DataContext;
            // Supply refunds with no ReturnedOn date are treated as pending.
            return db.SupplyRefundViews.Where(x => x.ReturnedOn == null).ToList();
        }

        public Entities.Store GetStore(int storeId)
        {
            var db = Shared.DataContext;
            return db.Stores.First(x => x.StoreId == storeId);
        }

        /// <summary>
        /// Only two changes are refused: Supplied to Expired and Expired to Supplied. Any allowed
        /// change, Expired included, stamps SuppliedOn and SuppliedBy, which is why the Expired
        /// message also reads those fields.
        /// </summary>
        public void UpdateOrder(int orderId, OrderStatus orderStatus, string updateBy)
        {
            var db = Shared.DataContext;
            var order = db.Orders.First(x => x.OrderId == orderId);
            if(order.StatusId == (int)OrderStatus.Supplied && orderStatus == OrderStatus.Expired)
            {
                throw new InvalidOperationException("This order cannot be marked as expired as it has been supplied"
                    + (order.SuppliedBy == null ? string.Empty : " by " + order.SuppliedBy)
                    + (order.SuppliedOn == null ? string.Empty : $" at {order.SuppliedOn:dd-MMM-yyy HH:mm}"));
            }
            if (order.StatusId == (int)OrderStatus.Expired && orderStatus == OrderStatus.Supplied)
            {
                throw new InvalidOperationException("This order cannot be supplied as it has been marked as expired"
                    + (order.SuppliedBy == null ? string.Empty : " by " + order.SuppliedBy)
                    + (order.SuppliedOn == null ? string.Empty : $" at {order.SuppliedOn:dd-MMM-yyy HH:mm}"));
            }
            order.StatusId = (int)orderStatus;
            order.SuppliedOn = Shared.Now;
            order.SuppliedBy = updateBy;
            db.SubmitChanges();
        }
    }
}
