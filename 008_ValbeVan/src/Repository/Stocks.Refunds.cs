using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Repository
{
    public partial class Stocks
    {
        /// <summary>
        /// Use this method to remove a supplier from the database
        /// </summary>
        /// <param name="model">an instance of the supplier to be removed</param>
        public void Delete(Supplier model)
        {
            var db = Shared.DataContext;

            //refuse to proceed if the supplier has journals 
            if (db.Journals.Count(x => x.TransactorId == model.SupplierId) > 0)
                throw new InvalidOperationException("the select supplier has some attached products, please move these products first");
            
            //remove the supplier
            db.ExecuteCommand("DELETE FROM Suppliers WHERE SupplierId = " + model.SupplierId);
            
            //generate sync row
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        /// <summary>
        /// Use to remove a supplier product
        /// </summary>
        public void Delete(SupplierProduct model)
        {
            Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM SupplierProducts WHERE {0} = {1} AND ProductId = {2}", "SupplierId", model.SupplierId, model.ProductId));
        }

        /// <summary>
        /// Use to remove a list of supplier products
        /// </summary>
        public void Delete(IEnumerable<SupplierProduct> model)
        {
            // All removals run as one batch of statements; an empty list sends an empty command.
            Shared.DataContext.ExecuteCommand(string.Join("\n", model.Select(x => string.Format("DELETE FROM SupplierProducts WHERE {0} = {1} AND ProductId = {2};", "SupplierId", x.SupplierId, x.ProductId))));
        }

        /// <summary>
        /// Saves a refund request
        /// </summary>
        /// <param name="model">The model holding the stock information</param>
        /// <param name="type">The type of refund ie exchange or credit note</param>
        /// <param name="originalJournalId">the original journal to which the return is being made</param>
        /// <param name="user">the user making the refund</param>
        public void Save(List<RefundItem> model, RefundTypes type, int originalJournalId, string user)
        {
            var db = Shared.DataContext;
            var error = string.Empty;
            //refuse to take more than quantity bought
            var original = db.Journals.First(x => x.JournalId == originalJournalId);
            foreach (var itm in model)
            {
                // Each line is checked against the matching stock row on the original journal, so
                // a stock id not found there throws rather than being skipped; all shortfalls are
                // gathered first so the user sees every product at once.
                if (itm.DisplayQuantity > original.Stocks.First(x => x.StockId == itm.StockId).RefundableQuantity)
                    error = error + "\n- " + itm.Description;
            }

            if (!string.IsNullOrEmpty(error))
                throw new InvalidOperationException("there are not enough quantites of these products\n" + error);

            Refund refund = new Refund()
            {
                StatusId = (int)RefundStatus.Pending,
                TypeId = (int)type,
                EnteredBy = user,
                EnteredOn = Shared.Now
            };

            refund.RefundItems.AddRange(model.Select(x => new RefundItem
            {               
                Description = x.Description,
                DisplayQuantity = x.DisplayQuantity,
                PercentageDiscount = x.PercentageDiscount,
                Price = x.Price,
                ProductId = x.ProductId,
                Quantity = x.Quantity,               
                StockId = x.StockId,
                // the line's figures as vw_Refunds gives them, and the refunded share of the sale line's tax
                Gross = x.Price * (decimal)x.Quantity,
                Discount = x.Price * (decimal)x.Quantity * x.PercentageDiscount / 100,
                Net = x.Price * (decimal)x.Quantity * (100 - x.PercentageDiscount) / 100,
                Tax = original.Stocks.First(s => s.StockId == x.StockId).Tax * (decimal)(x.Quantity / original.Stocks.First(s => s.StockId == x.StockId).Quantity)
            }));
            refund.Net = refund.RefundItems.Sum(x => x.Net);
            refund.Tax = refund.RefundItems.Sum(x => x.Tax);
            // what is paid back: as BaseCart.TotalWithTax, the tax is on top only where the sale added it (AfterDiscount)
            refund.NetWithTax = refund.Net + refund.RefundItems.Where(x => original.Stocks.First(s => s.StockId == x.StockId).StockTax?.TaxMode == TaxCalculationModes.AfterDiscount).Sum(x => x.Tax);

            db.Refunds.InsertOnSubmit(refund);
            db.SubmitChanges();

            Shared.SyncGenerator.Generate(refund, SyncFunctions.Local);           
        }

        /// <summary>
        /// use this method to authorise or reject a refund
        /// </summary>
        /// <param name="refundId">the id of the refund to authorise or reject</param>
        /// <param name="statusId">the status to set for the refund (authorised or rejected)</param>
        /// <param name="user">the user making this change</param>
        /// <param name="pos">the point of sale to hold the refund journal (only applicable for exchanges)</param>
        public void AuthorizeOrReject(int refundId, RefundStatus statusId, int storeId, User user, PointOfSale pos, Payment payment = null)
        {
            var db = Shared.DataContext;
            var refund = db.Refunds.First(x => x.RefundId == refundId);

            // Only pending refunds may change, which stops one refund being authorised or paid
            // twice.
            if (refund.StatusId != (int)RefundStatus.Pending)
                throw new InvalidOperationException("The selected refund cannot be authorized or rejected, kindly refresh to confirm the refund status is still pending.");

            // An authorised credit note pays out at once, so payment details are required before
            // the status changes.
            if(statusId == RefundStatus.Authorised && refund.TypeId == (int)RefundTypes.CreditNote && payment == null)
                throw new InvalidOperationException("You need to include payment details to destroy a receipt");

            // The status change is saved and synced before payout, so a payout failure leaves the
            // refund authorised without payment.
            refund.StatusId = (int)statusId;
            refund.RefundLogs.Add(new RefundLog { StatusId = (int)statusId, EnteredOn = Shared.Now, EnteredBy = user.Username });
            db.SubmitChanges();

            Shared.SyncGenerator.Generate(refund, SyncFunctions.Delete);

            //if credit note and approved, pay out credit notes
            if (statusId == RefundStatus.Authorised && refund.TypeId == (int)RefundTypes.CreditNote)
                PayRefund(refund.RefundId, payment, storeId, user, pos, Shared.Now);
        }

        /// <summary>
        /// Use this method to confirm that an credit note had been given to the customer
        /// </summary>
        public void PayRefund(int refundId, Payment payment, int storeId, User user, PointOfSale pos, DateTime currentDate)
        {
            var db = Shared.DataContext;
            var refund = db.Refunds.First(x => x.RefundId == refundId);

            // Payment is allowed only once, from the authorised state, moving the refund to paid.
            if (refund.StatusId != (int)RefundStatus.Authorised)
                throw new InvalidOperationException("Payment cannot be confirmed on the selected refund, kindly refresh to confirm the refund is not already paid.");

            refund.StatusId = (int)RefundStatus.Paid;
            refund.RefundLogs.Add(new RefundLog { StatusId = (int)RefundStatus.Paid, EnteredOn = currentDate, EnteredBy = user.Username });

            // Indexing the first item assumes every item of the refund comes from the same
            // original journal.
            var currentJournal = refund.RefundItems[0].Stock.Journal;

            refund.Journal = JournalFactory.GetRefundJournal(refund, currentJournal, payment, storeId, user, pos, currentDate);

            //add a tax on this refund

            if (refund.Tax > 0)
            {
                Journal taxJnl = new Journal
                {
                    StaffId = user.UserId,
                    ReceiptNo = currentJournal.ReceiptNo,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate,
                    Date = currentDate,
                    TransactorId = ValbeVan.Common.Configuration.Defaults.Transactors.TaxAgencies,
                    OutletId = storeId,
                    PointOfSaleId = pos.PointOfSaleId,
                    Remarks = string.Format("New refund tax by {0} on {1}", user.Username, pos.Description),
                    TypeId = (int)JournalTypes.TaxJournal
                };

                //add ledgers
                taxJnl.Ledgers.Add(new Ledger { AccountId = (int)Accounts.SalesTax, Debit = refund.Tax, Credit = 0 });
                taxJnl.Ledgers.Add(new Ledger { AccountId = (int)Accounts.Sales, Credit = refund.Tax, Debit = 0 });

                // Only refund journal stock lines that carry a stock tax are linked, so a refund
                // with tax but no taxed lines gets a journal with no stock taxes.
                taxJnl.StockTaxes.AddRange(refund.Journal.Stocks.Where(x => x.StockTax != null).Select(x => x.StockTax));

                db.Journals.InsertOnSubmit(taxJnl);
            }

            db.SubmitChanges();
        }

        /// <summary>
        /// Save a new stock adjustment item
        /// </summary>
        /// <param name="model">The stock item to save</param>
        public void Save(StockAdjustment model)
        {
            Save(new[] { model });
        }

        /// <summary>
        /// Save a list of stock adjustment items
        /// </summary>
        /// <param name="model">The list of stock adjustment items to save</param>
        public void Save(IEnumerable<StockAdjustment> model)
        {
            if (model.Any())
            {
                var db = Shared.DataContext;
                var sb = new StringBuilder();

                //check the stocks going out
                if (model.Any(x => x.Stock.StockOut > 0))
                    Shared.CheckStocks(model.Where(x => x.Stock.StockOut > 0).Select(x => x.Stock).ToList(), model.First(x => x.Stock.StockOut > 0).Stock.StoreId);

                foreach (var i in model)
                {
                    // Incoming stock needs a cost, because the adjustment price is written as the
                    // product cost below and a zero would erase it.
                    if (i.Stock.StockIn > 0 && i.Stock.Price == 0)
                        throw new InvalidOperationException("The selected product cannot be adjusted because the cost price is zero" + Environment.NewLine + "If you are stocking this product for the first time, please consider using Stock Posting.");

                    db.StockAdjustments.InsertOnSubmit(i);
                    sb.AppendLine(string.Format("UPDATE Products Set Cost = {0} WHERE ProductId = {1};", i.Stock.Price, i.Stock.ProductId));
                }

                // Adjustments are saved before the cost updates run, so a failed save leaves
                // product costs unchanged.
                db.SubmitChanges();

                //update prices
                if (sb.Length > 0)
                    db.ExecuteCommand(sb.ToString());

                //update margin costs
                var stockIds = model.Where(x => x.Stock.StockOut > 0).Select(x => x.StockId).ToList();
                if (stockIds.Count > 0)
                    Shared.UpdateStocksMarginCostsAsync(stockIds);
            }
        }

        /// <summary>
        /// use this method to save a stock take
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="model">The stock take to be saved</param>
        /// <param name="adoptNewCount">if true the previous quantity counted will be updated with the newly counted one and the print proforma print invoked</param>
        public void Save(IEnumerable<InvoiceItemView> model, int storeId, bool adoptNewCount = false, string checkerIds = "")
        {
            if (!model.Any())
                throw new InvalidOperationException("item list cannot be empty!");

            // A null Counted is written as SQL NULL, and when adoptNewCount is set Quantity is
            // updated only for items that have a counted value.
            string sql = string.Join("", model.Select(x => "UPDATE InvoiceItems SET " +
                //update quantity
                (adoptNewCount && x.Counted != null ? string.Format("Quantity = {0},", x.Counted) : "") +
                //Update counted
                " Counted = " + (x.Counted == null ? "NULL" : x.Counted.ToString()) +
                ", BoxId = " + (x.BoxId == null ? "NULL" : x.BoxId.ToString()) + " " +
                string.Format("WHERE ItemId = {0};\n", x.Id)));

            //if the stocktake is complete or is a new count clear any uncounted items
            if (!model.Any(x => !x.IsComplete) || adoptNewCount)
                sql = sql + string.Format("UPDATE Invoices SET StatusId = {0}, CheckerIds = {{0}} ", (int)InvoiceStatus.Good) + string.Format("WHERE (InvoiceId = {0});\n", model.First().InvoiceId) +
                    string.Format("DELETE FROM InvoiceItems WHERE Counted = 0 AND InvoiceId = {0};", model.First().InvoiceId);

            var db = Shared.DataContext;
            // A null checkerIds is passed as an empty string so the {0} placeholder always
            // receives a value.
            db.ExecuteCommand(sql, checkerIds ?? string.Empty);

            //print if adopting new counts only
            if (adoptNewCount)
                Shared.PrintProforma(db.Invoices.First(x => x.InvoiceId == model.First().InvoiceId), storeId);
        }

        private static double GetExclusionValue(ProductExclusion exclusion)
        {
            // HalfOrder maps to 1.5 while every other exclusion uses its own numeric value as the
            // multiplier, e.g. a rate of 10 with HalfOrder keeps only products whose stock is
            // under 15.
            return exclusion == ProductExclusion.HalfOrder ? 1.5d : (int)exclusion;
        }

        /// <summary>
        /// generate an order based on the store's usage
        /// </summary>
        public List<GenerateOrderItem> GenerateOrder(OrderGenerationOptions options)
        {
            StringBuilder sb = new StringBuilder(@"SELECT 
	                O.ProductId, Code, Description, BrandId, Brand, ManufacturerId, Manufacturer, CategoryId, Category, DepartmentId, 
	                Department, Unit, CostPrice, SellingPrice, ReorderThreshold, ReorderSaferPeriod, OrderPeriod, ReorderStartDate, 
	                ReorderEndDate, AllowFractions, CurrentReorderLevel, CurrentOrderQuantity, LastDate, Validity, Days, TotalUsage, 
	                LocalRate, LocalDailyAvg, LocalReorderQty, LocalOrderQty, LocalStock, LocalRequiredQty, OtherOutletsRate, OtherDailyAvg, 
	                OtherReorderQty, OtherOrderQty, OtherStock, OtherRequiredQty, UniversalRate, UniversalDailyAvg, UniversalReorderQty, 
                    UniversalOrderQty, UniversalStock, UniversalRequiredQty, LastSupplierId, LastSupplier, CAST(" + options.UseUniversal.SQLSerialize() + @" AS bit) AS UseUniversal, 
	                Tags, " + (options.ApplyStoreFactor ? "ISNULL(SP.TransferFactor,1) AS Factor" : "O.Factor") + @" 
                FROM   vw_GenerateOrderItems AS O ");

            //include transfer factor if
            if (options.ApplyStoreFactor)
                sb.AppendLine(string.Format("LEFT JOIN StoreProducts SP ON O.ProductId = SP.ProductId AND SP.StoreId = {0} ", options.StoreId));

            //inner join if select by supplier
            if (options.SelectMode == ProductSelectMode.BySupplier && options.Recipient.GroupId == 0)
                sb.AppendLine(string.Format("INNER JOIN SupplierProducts SPP ON O.ProductId = SPP.ProductId AND SPP.SupplierId = {0} ", options.Recipient.Id));

            //where the required quantity is greater than zero
            sb.AppendLine("WHERE " + (options.UseUniversal ? "UniversalRequiredQty" : "LocalRequiredQty") + " > 0 ");

            switch (options.SelectMode)
            {
                case ProductSelectMode.ByManufacturer:
                    sb.AppendLine(string.Format("AND ManufacturerId = {0} ", options.SelectValue.Id));
                    break;
                case ProductSelectMode.ByDepartment:
                    sb.AppendLine(string.Format("AND DepartmentId = {0} ", options.SelectValue.Id));
                    break;
                case ProductSelectMode.ByCategory:
                    sb.AppendLine(string.Format("AND CategoryId = {0} ", options.SelectValue.Id));
                    break;
            }

            //exclusions-----------------------------
            if (options.Exclusion != ProductExclusion.None)
                sb.AppendLine(options.UseUniversal ? string.Format("AND (UniversalStock < (UniversalRate * {0})) ", GetExclusionValue(options.Exclusion)) : string.Format("AND (LocalStock < (LocalRate * {0})) ", GetExclusionValue(options.Exclusion)));

            //validity
            if (options.Validity.Days > 0)
                sb.AppendLine(string.Format("AND Validity <= {0} ", options.Validity.Days));

            return Shared.GetGenericRepository().GetList<GenerateOrderItem>(sb.ToString());
        }
        
        /// <summary>
        /// generates an order based on the store's reorder levels
        /// </summary>
        public IEnumerable<OrderItem> GenerateOrder(Store store)
        {
            // Only items at or below their reorder level and below their order quantity are
            // suggested, so each quantity is order quantity minus stock and always positive.
            var orderList = Shared.DataContext.StoreItems.Where(x => x.StoreId == store.StoreId && x.ReorderLevel >= x.Quantity && x.OrderQuantity > x.Quantity).ToList();
            if (!orderList.Any())
                throw new InvalidOperationException($"there no products going out of stock in {store.Name}");

            return orderList.Select(x => new OrderItem
            {
                ProductId = x.ProductId,
                Quantity = x.OrderQuantity - x.Quantity < 0 ? 0 :  x.OrderQuantity - x.Quantity,
                ProductDescription = x.Description
                
            }).ToList();
        }

        /// <summary>
        /// generates a transfer
        /// </summary>
        public List<TransferItemModel> GenerateTransfer(TransferGenerationOptions options)
        {
            var repo = Shared.GetGenericRepository();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"DECLARE @retain int = {options.Retention.Days};");
            sb.AppendLine($"DECLARE @days int = {options.Days.Days};");
            sb.AppendLine($"DECLARE @store int = {options.Store.StoreId};");
            sb.AppendLine($"DECLARE @outlet int = {options.Outlet.OutletId};");
            sb.AppendLine("SELECT");
            sb.AppendLine("    vw_StoreStocks_.ProductId,");
            sb.AppendLine("    vw_StoreStocks_.Code,");
            sb.AppendLine("    vw_StoreStocks_.Description,");
            sb.AppendLine("    vw_StoreStocks_.CostPrice,");
            sb.AppendLine("    vw_StoreStocks_.Price,");
            sb.AppendLine("    vw_StoreStocks_.Unit,");
            sb.AppendLine("    vw_StoreStocks_.Quantity AS Stock,");
            sb.AppendLine("    vw_PreThisOutletStocks.DailyRate,");
            // Retain is the stock kept back for the retention period, rounded up, e.g. a rate of
            // 2.5 for 7 days keeps 18; Available is what remains for transfer.
            sb.AppendLine("    CEILING(vw_PreThisOutletStocks.DailyRate * @retain) AS Retain,");
            sb.AppendLine("    vw_StoreStocks_.Quantity - CEILING(vw_PreThisOutletStocks.DailyRate * @retain) AS Available,");
            sb.AppendLine("    OutletStocks.Quantity AS OutletStock,");
            sb.AppendLine("    OutletStocks.DailyRate AS OutletDailyRate,");
            // Required is the outlet usage over the requested days, rounded up, less what the
            // outlet already holds; it can be negative when the outlet is overstocked.
            sb.AppendLine("    CEILING(OutletStocks.DailyRate * @days) AS RequiredRaw,");
            sb.AppendLine("    CEILING(OutletStocks.DailyRate * @days) - OutletStocks.Quantity AS Required");

            sb.AppendLine("FROM vw_StoreStocks_");
            sb.AppendLine("INNER JOIN OutletStocks ON OutletStocks.ProductId = vw_StoreStocks_.UniversalId");
            sb.AppendLine("INNER JOIN vw_PreThisOutletStocks ON vw_StoreStocks_.ProductId = vw_PreThisOutletStocks.ProductId");

            sb.AppendLine("WHERE (vw_StoreStocks_.StoreId = @store) AND (OutletStocks.OutletId = @outlet)");

            //exclusions-----------------------------
            if (options.Exclusion != ProductExclusion.None)
                sb.AppendLine($"AND (vw_StoreStocks_.Quantity < (vw_StoreStocks_.Rate * {GetExclusionValue(options.Exclusion)}))");

            switch (options.SelectMode)
            {
                case ProductSelectMode.ByManufacturer:
                    sb.AppendLine($"AND vw_StoreStocks_.ManufacturerId = {options.SelectValue.Id}");
                    break;

                case ProductSelectMode.ByDepartment:
                    sb.AppendLine($"AND vw_StoreStocks_.DepartmentId = {options.SelectValue.Id}");
                    break;

                case ProductSelectMode.ByCategory:
                    sb.AppendLine($"AND vw_StoreStocks_.CategoryId = {options.SelectValue.Id}");
                    break;
            }

            //validity
            if (options.Validity.Days > 0)
                sb.AppendLine($"AND (vw_StoreStocks_.LastDate >= GETDATE()-{options.Validity.Days})");

            //Add ordering
            sb.AppendLine("ORDER BY Description");
            
            return repo.GetList<TransferItemModel>(sb.ToString());
        }
        
        /// <summary>
        /// Save an outlet transfer
        /// </summary>
        /// <param name="db">the current data context</param>
        /// <param name="model">the transfer model containing the transfer information</param>
        /// <param name="config">the current outlet configuration</param>
        /// <param name="user">the user making the transer</param>
        /// <param name="pos">the currently signed in point of sale</param>
        /// <param name="index">The continous index number for this transer</param>
        public OutletTransfer GenerateTransfer(StoreDataContext db, Transfer model, AppConfig config, User user, PointOfSale pos, int index = 0)
        {
            //verify the stocks are in and parse the outlet transfer for saving
            var time = Shared.Now;
            var stocks = model.GetStocks(user.UserId, user.Username, time);
            // Stock is checked before anything is built, so a shortfall throws before any transfer
            // or journal exists.
            Shared.CheckStocks(stocks, model.StoreId);
            
            //parse the transfer
            OutletTransfer outletTransfer = new OutletTransfer
            {
                DestinationId = model.Outlet.OutletId,
                OriginatingId = config.OutletId,
                TransferNo = Shared.GenerateTransferCode(config.OutletId, model.Outlet.OutletId, pos.PointOfSaleId, index).Replace("--", "-"),
                Username = user.Username,
                Date = time,
                StatusId = (int)TransferStatus.Pending
            };

            outletTransfer.OutletTransferItems.AddRange(stocks.Select(x => new OutletTransferItem { Stock = x }));

            //if the outlet is a franchise add a journal
            if (model.Outlet.IsFranchise)
            {
                if (string.IsNullOrEmpty(model.Outlet.CustomerId))
                    throw new InvalidOperationException("You must attach a customer profile for " + model.Outlet.Description + " before you continue!");

                //try to get the customer
                var customers = Shared.GetGenericRepository().GetList<CustomerView>(SqlFactory.GetSelectQuery("vw_Customers", 0) + " WHERE UniversalId = '" + model.Outlet.CustomerId.Replace("'", "''") + "'");
                if (!customers.Any())
                    throw new InvalidOperationException("Could not find the customer profile for " + model.Outlet.Description + ",\nplease attach a customer profile to continue");

                //save journal
                outletTransfer.Journal = JournalFactory.GetFranchiseTransferJournal(outletTransfer.TransferNo, outletTransfer.OutletTransferItems.Select(x => x.Stock).ToList(), model.Outlet.Description, model.Total, model.StoreId, customers[0], db, user, pos, time);
            }

            return outletTransfer;
        }
        /// <summary>
        /// Gets a supply journal given its invoice no
        /// </summary>
        public Journal GetSupply(string invoiceNo)
        {
            // Matching ignores case, and First throws when no stock posting has that invoice
            // number.
            return Shared.DataContext.Journals.First(x => x.TypeId == (int)JournalTypes.StockPosting && x.ReceiptNo.ToLower() == invoiceNo.ToLower());
        }

        /// <summary>
        /// returns a supply given it's invoice no
        /// </summary>
        public SupplyView GetSupplyView(string invoiceNo)
        {
            // Unlike GetSupply this returns null when nothing matches and does not filter on
            // journal type.
            return Shared.DataContext.SupplyViews.FirstOrDefault(x => x.ReceiptNo.ToLower() == invoiceNo.ToLower());
        }

        /// <summary>
        /// Returns all supplies
        /// </summary>
        public IEnumerable<Journal> GetSupplies()
        {
            return Shared.DataContext.Journals.Where(x => x.TypeId == (int)JournalTypes.StockPosting);
        }

        /// <summary>
        /// Move goods from one store to another
        /// </summary>
        /// <param name="from">The origin store</param>
        /// <param name="to">The destination store</param>
        /// <param name="autoComplete">If set to true the movement will be sent and date received set</param>
        /// <param name="list">The list of items to be moved</param>
        /// <param name="clearRequest">if true any request present will be cleared</param>
        public void MoveProducts(Store from, Store to, List<MoveItem> list, bool autoComplete, bool clearRequest, User user, out Movement model)
        {
            var db = Shared.DataContext;
            var currentDate = Shared.Now;
            var cnf = db.AppConfigs.First();
            
            //instantiate list
            var stocks = list.Select(x => new Stock
            {
                ProductId = x.ProductId,
                StoreId = from.StoreId,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                StaffId = user.UserId,
                StockIn = 0,
                StockOut = x.Quantity,
                Price = x.Price,
                TypeId = (int)StockTypes.TransferOut,
                PercentDiscount = 0
            });

            //check out stocks
            Shared.CheckStocks(stocks, from.StoreId);

            Movement movement = new Movement
            {
                FromStoreId = from.StoreId,
                ToStoreId = to.StoreId,
                EnteredOn = Shared.Now,
                StatusId = (int)(autoComplete ? MovementStatus.Received : MovementStatus.Pending),
                Downloaded = false
            };

            // The stock-out rows are always attached; stock-in rows for the destination are added
            // only when the movement is auto completed.
            movement.MovementItems.AddRange(stocks.Select(x => new MovementItem { Stock = x }));
            if (autoComplete)
            {
                movement.ReceivedOn = currentDate;
                movement.ReceivedBy = "system";

                //stock in transactions
                movement.MovementItems.AddRange(list.Select(x => new MovementItem
                {
                    Stock = new Stock
                    {
                        ProductId = x.ProductId,
                        StoreId = to.StoreId,
                        EnteredBy = user.Username,
                        EnteredOn = currentDate,
                        StaffId = user.UserId,
                        StockOut = 0,
                        StockIn = x.Quantity,
                        Price = x.Price,
                        TypeId = (int)StockTypes.TransferIn,
                        PercentDiscount = 0
                    }
                }));
            }

            //generate reference number
            movement.MovementNo = string.Format("M{0:000000}", db.Movements.Count() + 1);

            db.Movements.InsertOnSubmit(movement);
            db.SubmitChanges();

            //remove request
            if (clearRequest)
                ClearRequests(to.StoreId, from.StoreId);

            model = movement;
        }
    }
}
