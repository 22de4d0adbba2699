/*
 * Records sales, supplier purchases, customers and orders in the store database, and then adjusts
 * product costs, prices, margins and stock expiry. Most methods take a context from
 * Shared.DataContext and stage entity changes. They call SubmitChanges so generated ids exist,
 * then run hand-built SQL batches that use those ids. A sale is submitted, stamped with a receipt
 * number, printed and saved as an invoice. A purchase is submitted, then product costs, supplier
 * links and last-supplier rows are rewritten. Several follow-up steps swallow their exceptions, so
 * callers return normally once the main records are committed.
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
using System.Windows.Forms;
using SqlFactory = ValbeVan.Objects.SqlFactory;
namespace ValbeVan.Repository
{
    public partial class Stocks
    {
        #region Supplies

        /// <summary>
        /// Prints the sales receipt of the journal and saves the invoice when e-mail is enabled
        /// </summary>
        static void PrintSalesReceipt(int journalId, Cart cart, PrintSettings printSettings, int storeId, AppConfig config, string receiptNo, PromoResult presult)
        {
            // The context obtained here is disposed when the block ends, and nothing in this
            // method calls SubmitChanges.
            using (var db = Shared.DataContext)
            {
                // Nothing in the printing branch assigns balance, so it is still zero at the
                // e-mail branch and the customer balance is always fetched there.
                decimal balance = 0M;

                Journal j = db.Journals.FirstOrDefault(x => x.JournalId == journalId);
                // When no journal matches the id, nothing is printed or saved and the method
                // returns without error.
                if (j != null)
                {
                    // PrintSize.None skips only printing; the invoice save further down still
                    // runs.
                    if (cart.PrintSize != PrintSize.None)
                    {
                        // Any exception from building, printing or the waybill is absorbed by the
                        // empty catch below, so printing failures never reach Save.
                        try
                        {
                            // Print Sales Receipt
                            ReceiptDocument doc = new ReceiptDocument();
                            // Loyalty lines apply only to a known transactor (id above zero), and
                            // coupon fields are filled only when the promotion result reports a
                            // win.
                            if (config.EnableLoyalty && j.TransactorId > 0)
                            {
                                doc.LoyaltyBalance = presult.Balance;
                                if (presult.IsWin)
                                {
                                    doc.Coupon = presult.Description;
                                    doc.LoyaltyThreshold = config.LoyaltyThreshold;
                                    doc.CouponValue = presult.Amount;
                                }
                            }

                            doc.Journal = j;
                            // The receipt number is set only on the in-memory journal so the
                            // printed document shows it; the database row is stamped by Save's SQL
                            // batch.
                            doc.Journal.ReceiptNo = receiptNo;
                            doc.PrinterName = printSettings.Name;
                            doc.CustomerName = cart.Customer.Name;
                            doc.Size = cart.PrintSize;
                            doc.PageWidth = printSettings.PageWidth;
                            doc.Copies = printSettings.Copies;
                            doc.PreSeller = cart?.Preseller?.Username;
                            doc.Comments = cart.Comments;
                            doc.PresaleCode = cart.PreSaleCode;
                            doc.StoreId = storeId;
                            if (config.DisplayCreditBalanceOnReceipt)
                            {
                                doc.LedgerBalance = db.GetCustomerBalance(j.TransactorId).Value;
                            }

                            // Half-page receipts are switched to A5, shown through a print dialog
                            // and given the cart's file name; every other size prints with an
                            // empty name.
                            if (doc.Size == PrintSize.HalfPage)
                            {
                                doc.Size = PrintSize.A5;
                                doc.Action = PrintMode.ShowDialog;
                                doc.Print(cart.FileName);
                            }
                            else
                            {
                                doc.Print("");
                            }
                            doc.Dispose();

                            if (config.EnableWaybill && cart.PrintWaybill)
                            {
                                // The waybill gets doc.Size, which is already A5 when the cart
                                // asked for HalfPage.
                                Shared.PrintWaybill(j, config, doc.Size);
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Save invoice
                    try
                    {
                        // Saving the invoice is independent of printing and runs even when
                        // printing was skipped or failed; its errors are swallowed too.
                        if (config.EnableEmail)
                        {
                            if (balance == 0M)
                            {
                                balance = db.GetCustomerBalance(j.TransactorId).Value;
                            }
                            Shared.SaveInvoice(j, balance, config, db);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Validates the cart, stages the sales journal, an optional interest journal and deposit
        /// settlement, and commits them. It then stamps receipt numbers and deposit links with one
        /// SQL batch, prints, starts the margin-cost update and returns the receipt number.
        /// </summary>
        public string Save(Cart cart, User user, PointOfSale pos, PrintSettings printSettings, int storeId)
        {
            if (!cart.Items.Any())
            {
                throw new InvalidOperationException("Cart must contain sales items to be submitted!");
            }

            var db = Shared.DataContext;

            // An invoice id that no longer matches a row rejects the sale before anything is
            // staged.
            if (cart.InvoiceId > 0 && db.Invoices.Count(x => x.InvoiceId == cart.InvoiceId) <= 0)
            {
                throw new InvalidOperationException("The invoice no longer exists and cannot be processed for sales!");
            }

            DateTime now = Shared.Now;
            // First throws when AppConfigs has no row, so a configuration row is required before
            // any sale.
            var config = db.AppConfigs.First();

            PromoResult presult;
            cart.Date = now;
            Shared.SalesCostsOk(cart.Items);

            // A promotion is looked up only when loyalty is enabled and the customer id is above
            // zero; otherwise the factory receives null.
            var promo = config.EnableLoyalty && cart.Customer.Id > 0 ? Shared.GetPromo(config, db) : null;

            // presult comes back from the factory and is passed on to PrintSalesReceipt for the
            // loyalty lines on the receipt.
            Journal sales = JournalFactory.GetSalesJournal(cart, promo, user, pos, db, now, config, out presult);
            db.Journals.InsertOnSubmit(sales);

            // When no interest is charged, this unsaved journal keeps its default JournalId, which
            // is what the check after the submit tests.
            Journal interest = new Journal();
            if (cart.ChargeInterest && cart.CreditInterest.Value > 0M)
            {
                interest = JournalFactory.GetInterestJournal(cart, user, pos, now, config);
                db.Journals.InsertOnSubmit(interest);
            }

            // Payment handling
            var depositIds = cart.Payments.Where(x => x.DepositId > 0).Select(x => x.DepositId);
            // depositIds is a deferred query over cart.Payments, so each Any, Contains and ToArray
            // call below evaluates it again.
            if (depositIds.Any())
            {
                // Validation
                var deps = db.BankDeposits.Where(x => depositIds.Contains(x.Id)).ToList();
                // Deposits already marked NA reject the whole sale and are listed in the message.
                // Ids that match no row never reach deps, so they are not reported.
                var fails = deps.Where(x => x.Status == BankDepositStatus.NA).Select(x => x.ToString()).ToList();
                if (fails.Any())
                {
                    throw new InvalidOperationException("The following bank deposits are no longer available: " + string.Join(", ", fails));
                }

                // Settle deposits
                foreach (var d in deps)
                {
                    // Marking deposits NA here commits them in the same submit as the sales
                    // journal.
                    d.Status = BankDepositStatus.NA;
                }
            }

            // The duplicate check runs before SubmitChanges, so a repeated CartId throws while the
            // staged journals are still unwritten.
            CheckDuplicateTransactions(cart.CartId, db);
            // After this submit the generated JournalId values of the sales and interest journals
            // are available for the SQL that follows.
            db.SubmitChanges();

            // Update Journals, posting-info
            var receiptNo = Shared.GenerateReceiptNo(sales.JournalId);
            var sb = new StringBuilder($"UPDATE Journals SET ReceiptNo = '{receiptNo}' WHERE JournalId = {sales.JournalId}");
            // Only an interest journal that was inserted and submitted has an id above zero.
            if (interest.JournalId > 0)
            {
                sb.AppendLine($"UPDATE Journals SET ReceiptNo = '{receiptNo}' WHERE JournalId = {interest.JournalId}");
            }
            if (depositIds.Any())
            {
                // Links the consumed deposits to the sales journal, which needs the id generated
                // by the submit.
                sb.AppendLine(SqlFactory.GetBankDepositJournalUpdateScript(sales.JournalId, depositIds.ToArray()));
            }

            // Remove used up bank payment authorizations
            foreach (var p in cart.Payments.Where(x => x.Type == PaymentMode.POS || x.Type == PaymentMode.Deposit || x.Type == PaymentMode.Transfer))
            {
                sb.AppendLine(SqlFactory.GetDeleteUsedBankPaymentByReferenceSql(p.Ref, p.GatewayRef));
            }

            // All post-commit statements run as one command after the journals are already saved.
            db.ExecuteCommand(sb.ToString());

            // Printing and invoice errors are absorbed inside PrintSalesReceipt, so the receipt
            // number is returned either way.
            PrintSalesReceipt(sales.JournalId, cart, printSettings, storeId, config, receiptNo, presult);
            
            // Fix current margins in realtime
            Shared.UpdateStocksMarginCostForJournalAsync(sales.JournalId);

            return receiptNo;
        }

        /// <summary>
        /// Looks for any journal whose UniqueReference equals the cart id; a null id is compared as
        /// an empty string, and the value is passed as a query parameter.
        /// </summary>
        private static void CheckDuplicateTransactions(string reference, StoreDataContext db)
        {
            var duplicates = db.ExecuteQuery<ListItem>("SELECT JournalId AS Id, ReceiptNo AS Description FROM Journals WHERE UniqueReference = {0}", reference ?? string.Empty);
            if (duplicates.Any())
            {
                throw new InvalidOperationException($"Transaction already submitted with receipt {duplicates.First().Description}. Please check your records to avoid duplicate sales.");
            }
        }

        /// <summary>
        /// Inserts the customer only when no existing customer has the same code, ignoring case,
        /// and otherwise leaves the stored row untouched. When the code already exists, the summary
        /// lookup uses the CustomerId the caller set, and First throws if the view has no such row.
        /// </summary>
        public SimpleCustomer Save(Customer model)
        {
            var db = Shared.DataContext;

            if (db.Customers.Count(x => x.Code.ToLower() == model.Code.ToLower()) == 0)
            {
                db.Customers.InsertOnSubmit(model);
                db.SubmitChanges();
                // Universal ids are set after the insert, so the customer is reloaded before it is
                // handed to the sync generator.
                db.SetUniversalIds();

                var customer = db.Customers.First(x => x.CustomerId == model.CustomerId);

                Shared.SyncGenerator.Generate(customer, SyncFunctions.Add);
            }

            return db.ExecuteQuery<SimpleCustomer>(
                "SELECT TOP(1) CustomerId AS Id, Code, FullName AS Name, CAST(IsLoyal AS bit) AS IsLoyal, CAST(IsCredit AS bit) AS IsCredit, Tags " +
                $"FROM vw_Customers WHERE (CustomerId = '{model.CustomerId}')")
                .First();
        }

        /// <summary>
        /// An OrderId above zero rewrites the order through SQL; otherwise the order is stamped
        /// with the current time and a generated reference and inserted as new.
        /// </summary>
        public void Save(Order model)
        {
            var db = Shared.DataContext;

            if (model.OrderId > 0)
            {
                // The placeholders {0}, {1} and {2} are filled by ExecuteCommand with the remarks,
                // the outlet id (0 when absent) and the order id.
                var sb = new StringBuilder(
                    "UPDATE Orders SET Remarks = {0} " +
                    $"WHERE ({"OrderId"} = {model.OrderId});\n" +
                    (model.SupplierOrder == null ? string.Empty :
                    $"UPDATE SupplierOrders SET {"SupplierId"} = {model.SupplierOrder.SupplierId} " +
                    $"WHERE (OrderId = {model.OrderId});\n") +
                    // An outlet order (one reopened with only OutletOrder set) updates its OutletOrders row.
                    (model.OutletOrder == null ? string.Empty : "UPDATE OutletOrders SET OutletId = {1} WHERE (OrderId = {2});\n"));

                // Items are replaced by deleting all rows and inserting the current list; an empty
                // list leaves the order with no items, and a missing AgreedPrice is written as
                // NULL.
                sb.AppendLine($"DELETE FROM OrderItems WHERE OrderId = {model.OrderId};");
                sb.AppendLine(string.Join("", model.OrderItems.Select(x =>
                    "INSERT INTO OrderItems (OrderId, ProductId, Quantity, AgreedPrice) " +
                    $"VALUES ({model.OrderId}, {x.ProductId}, {x.Quantity}, {(x.AgreedPrice.HasValue ? x.AgreedPrice.ToString() : "NULL")});\n"
                ).ToArray()));

                db.ExecuteCommand(sb.ToString(), model.Remarks ?? string.Empty, model.OutletOrder?.OutletId ?? 0, model.OrderId);
            }
            else
            {
                model.EnteredOn = Shared.Now;
                model.OrderNo = Shared.GenerateOrderRef();
                db.Orders.InsertOnSubmit(model);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Posts a supplier purchase: a journal with balanced Purchases-debit and Payables-credit
        /// lines for the net amount, the received stock rows, an optional payment journal and
        /// deposit settlement, all in one submit. Product costs and supplier links are rewritten
        /// afterward.
        /// </summary>
        public void Save(Supply supply, PriceModels priceModel, User user, PointOfSale pos, int outletId, out string invoiceNo)
        {
            if (supply.Net <= 0M)
            {
                throw new InvalidOperationException("Somehow the total amount is too low, please try again.");
            }

            var db = Shared.DataContext;
            DateTime now = Shared.Now;

            // The remarks are trimmed of whitespace and then of colons at either end; with an
            // empty invoice number, "Products purchased from X: " becomes "Products purchased from
            // X".
            Journal j = new Journal
            {
                EnteredBy = user.Username,
                EnteredOn = now,
                Date = supply.Date,
                StaffId = user.UserId,
                TransactorId = supply.Supplier.SupplierId,
                PointOfSaleId = pos.PointOfSaleId,
                Remarks = ("Products purchased from " + supply.Supplier.Name + ": " + supply.InvoiceNo).Trim().Trim(':'),
                TypeId = (int)JournalTypes.ProductPurchase,
                OutletId = supply.StoreId
            };

            j.Ledgers.Add(new Ledger()
            {
                AccountId = (int)Accounts.Purchases, // Inventory
                Credit = 0M,
                Debit = supply.Net
            });
            j.Ledgers.Add(new Ledger()
            {
                AccountId = (int)Accounts.Payables, // Accounts Payable
                Credit = supply.Net,
                Debit = 0M
            });

            // Delivery credit for the receiving staff member is recorded only when ReceiverId is
            // above zero, with the net amount and the item count.
            if (supply.ReceiverId > 0)
            {
                j.JournalAssists.Add(new JournalAssist()
                {
                    StaffId = supply.ReceiverId,
                    Amount = supply.Net,
                    Count = supply.Items.Count(),
                    Date = now,
                    Type = StaffScoreType.Delivery
                });
            }

            // Adding the supply's stock rows to the journal inserts them together with it on
            // submit.
            j.Stocks.AddRange(supply.Stocks.ToList());

            // Margin pricing sets the price to cost plus the department margin rounded up: cost
            // 250 at 15% gives 37.5, ceiling 38, price 288. When a product id repeats, the first
            // matching item's cost is used.
            if (priceModel == PriceModels.Margin)
            {
                foreach (var pr in db.Products.Where(x => supply.Items.Select(o => o.ProductId).ToList().Contains(x.ProductId)))
                {
                    decimal cost = supply.Items.First(x => x.ProductId == pr.ProductId).NewCost;
                    pr.Price = cost + Math.Ceiling(cost * (pr.Category.Department.Margin / 100M));
                }
            }

            // The invoice number is the count of existing purchase journals plus one, padded to
            // six digits: 41 existing gives "I000042". The count is taken before this journal is
            // inserted.
            invoiceNo = $"I{db.Journals.Count(x => x.TypeId == (int)JournalTypes.ProductPurchase) + 1:000000}";
            j.ReceiptNo = invoiceNo;

            db.Journals.InsertOnSubmit(j);

            // The supplier payment journal is added only when something was paid at posting time.
            if (supply.AmountPaid > 0M)
            {
                db.Journals.InsertOnSubmit(JournalFactory.GetSupplierPaymentJournal(
                    supply.AmountPaid, supply.Supplier.SupplierId, false, Shared.GenerateJournalRef(), $"Payment for stocks purchased from {supply.Supplier.Name}", supply.Payment,
                    now, supply.StoreId, user, pos.PointOfSaleId, false));
            }

            // Mark bank-deposit as used
            var depositId = 0;
            // Paying from a bank deposit marks it NA in the same submit; First throws if the
            // deposit id has no row.
            if (supply.Payment != null && supply.Payment.Type == PaymentMode.Deposit && supply.Payment.DepositId > 0)
            {
                depositId = supply.Payment.DepositId;
                var dep = db.BankDeposits.First(x => x.Id == depositId);
                dep.Status = BankDepositStatus.NA;
            }

            // This single submit commits the purchase journal, its stocks, the payment journal,
            // the deposit status and any margin price changes.
            db.SubmitChanges();

            // The cost, supplier and last-supplier updates run after the submit and swallow their
            // own errors, so a failure there leaves the purchase posted.
            this.UpdateProductCosts(j.Stocks.ToList(), user.Username, invoiceNo, outletId, false);

            this.UpdateSupplierProducts(supply);

            this.UpdateProductLastSuppliers(supply);

            if (depositId > 0)
            {
                // The deposit-to-journal link needs j.JournalId, which exists only after the
                // submit.
                db.ExecuteCommand(SqlFactory.GetBankDepositJournalUpdateScript(j.JournalId, depositId));
            }
        }

        /// <summary>
        /// Writes each stock's price as the product's cost and logs the change. The doubled braces
        /// leave a literal {0} placeholder that is filled with the username as a parameter. The log
        /// text carries a token that is replaced with the outlet id before it runs, while the sync
        /// generator receives the script with the token still in it. fromPostingError only changes
        /// the log wording. Any error is swallowed.
        /// </summary>
        public void UpdateProductCosts(List<Stock> stocks, string username, string invoiceNo, int outletId, bool fromPostingError)
        {
            try
            {
                // Update Costs
                var script = string.Join("\n", stocks.Select(x =>
                $"UPDATE Products Set Cost = {x.Price}, UpdatedBy = {{0}}, " +
                $"UpdatedOn = GETDATE() WHERE ProductId = {x.ProductId};"));

                var logScript = string.Join("\n", stocks.Select(x =>
                "INSERT INTO Logs (TypeId, Description, ItemUId, StaffUId, OutletId, Date) " +
                $"VALUES (1, UPPER('Cost Price of {Utils.SQLSerialize(x.Description)} was changed to {x.Price} " +
                $"due to {(fromPostingError ? "update on" : "posting")} Invoice: [_replace_outlet_id_]'), " +
                $"'{x.Product.UniversalId}', '{x.Staff.Transactor.UniversalId}', {outletId}, GETDATE())"));

                Shared.DataContext.ExecuteCommand(script, username ?? string.Empty);
                Shared.DataContext.ExecuteCommand(logScript.Replace("[_replace_outlet_id_]", outletId.ToString()));
                Shared.SyncGenerator.GenerateForPriceUpdateAfterPosting(stocks, logScript, username);
            }
            catch { }
        }

        /// <summary>
        /// Deleting and then inserting each supplier–product pair leaves exactly one row per pair,
        /// whether or not it existed before. Errors are ignored.
        /// </summary>
        public void UpdateSupplierProducts(Supply model)
        {
            try
            {
                Shared.DataContext.ExecuteCommand(string.Join("", model.Items.Select(x =>
                $"DELETE FROM {"SupplierProducts"} WHERE ({"SupplierId"} = {model.Supplier.SupplierId}) AND (ProductId = {x.ProductId});\n " +
                $"INSERT INTO {"SupplierProducts"} ({"SupplierId"}, {"ProductId"}) VALUES ({model.Supplier.SupplierId}, {x.ProductId});\n"
                ).ToArray()));
            }
            catch { }
        }

        /// <summary>
        /// Replaces any last-supplier row of each product with this supplier and refreshes the
        /// product's last date; the date update touches only rows that already exist. Errors are
        /// ignored.
        /// </summary>
        public void UpdateProductLastSuppliers(Supply model)
        {
            try
            {
                Shared.DataContext.ExecuteCommand(string.Join("", model.Items.Select(x =>
                $"DELETE FROM ProductLastSuppliers WHERE (ProductId = {x.ProductId});\n " +
                $"INSERT INTO ProductLastSuppliers (ProductId, SupplierId) VALUES ({x.ProductId}, {model.Supplier.SupplierId});\n " +
                $"UPDATE ProductLastDates SET Date = GETDATE() WHERE (Id = {x.ProductId});"
                ).ToArray()));
            }
            catch { }
        }

        /// <summary>
        /// Pushes each stock-in's new cost into the margin rows that draw on it, clears MarginCost
        /// on the dependent stocks, and selects their ids so FixStocksMarginCostAsync can recompute
        /// them. An empty list produces "IN ()", whose error is swallowed, so nothing is
        /// recomputed.
        /// </summary>
        public void UpdateExistingMargins(List<Stock> stocks)
        {
            try
            {
                var repo = Shared.GetGenericRepository();
                var sb = new StringBuilder();

                foreach (var x in stocks)
                {
                    sb.AppendLine($"UPDATE Margins SET Cost = {x.Price} WHERE (StockInId = {x.StockId});");
                }

                var sIds = string.Join(",", stocks.Select(x => x.StockId));
                sb.AppendLine($"UPDATE Stocks SET MarginCost = NULL WHERE StockId IN (SELECT StockId FROM Margins WHERE (StockInId IN ({ sIds })));");
                sb.AppendLine($"SELECT StockId FROM Margins WHERE (StockInId IN ({ sIds }));");

                Shared.FixStocksMarginCostAsync(repo.GetList<int>(sb.ToString()));
            }
            catch { }
        }

        /// <summary>
        /// Routes each price item to the table for its type, where PriceId names a product, price,
        /// wholesale or profile row. Wholesale items use BulkPrice and the other types use
        /// RetailPrice. Items of any other type are ignored, and errors propagate to the caller.
        /// </summary>
        public void UpdateProductPrices(IEnumerable<PriceItem> priceItems)
        {
            string script = string.Empty;
            script += string.Join("", priceItems.Where(x => x.Type == PriceTypes.Retail).Select(x =>
                $"UPDATE Products Set Price = {x.RetailPrice} WHERE ProductId = {x.PriceId};\n").ToArray());

            script += string.Join("", priceItems.Where(x => x.Type == PriceTypes.Multiple).Select(x =>
                $"UPDATE Prices Set Value = {x.RetailPrice} WHERE PriceId = {x.PriceId};\n").ToArray());

            script += string.Join("", priceItems.Where(x => x.Type == PriceTypes.Wholesale).Select(x =>
                $"UPDATE WholeSales Set Price = {x.BulkPrice} WHERE WholeSaleId = {x.PriceId};\n").ToArray());

            script += string.Join("", priceItems.Where(x => x.Type == PriceTypes.Profiled).Select(x =>
                $"UPDATE PriceProfileProducts Set PreferredPrice = {x.RetailPrice} WHERE Id = {x.PriceId};\n").ToArray());

            Shared.DataContext.ExecuteCommand(script);
        }

        /// <summary>
        /// Edits a posted purchase: the journal date and supplier, both ledger sides set to the new
        /// net amount, and stock quantities, costs and expiry dates. Costs and margins are then
        /// rewritten and today's stock balance is rebuilt.
        /// </summary>
        public void Update(Supply supply, PriceModels priceModel, User user, PointOfSale pos, int outletId)
        {
            var db = Shared.DataContext;

            var journal = db.Journals.First(x => x.JournalId == supply.Id);

            journal.Date = supply.Date;
            journal.TransactorId = supply.Supplier.SupplierId;

            foreach (var l in journal.Ledgers)
            {
                if (l.Credit > 0M)
                {
                    l.Credit = supply.Net;
                }
                else if (l.Debit > 0M)
                {
                    l.Debit = supply.Net;
                }
            }

            // Current quantities at the supply's store for the journal's products, keyed by
            // product id, used to check reductions below.
            var storeStocks = db.StoreStocks.Where(x => x.StoreId == supply.StoreId && journal.Stocks.Select(o => o.ProductId).Contains(x.ProductId)).ToDictionary(x => x.ProductId, x => x.Quantity);

            foreach (var s in journal.Stocks)
            {
                // First throws when the edited supply no longer contains a product that the
                // journal holds.
                var sim = supply.Items.First(x => x.ProductId == s.ProductId);

                // Lowering a received quantity is refused if store stock would go negative:
                // received 10, changed to 6, with 3 in store gives 3 − 4 = −1 and throws. A
                // product with no stock row at that store throws KeyNotFoundException here.
                if (sim.Quantity < s.StockIn && storeStocks[sim.ProductId] - (s.StockIn - sim.Quantity) < 0)
                {
                    throw new InvalidOperationException($"You don't have enough quantities of {sim.Description} to facilitate this change.");
                }

                s.StockIn = sim.Quantity;
                s.Price = sim.NewCost;

                // An expiry date is created or updated only when one is supplied; an existing date
                // is kept when the item has none.
                if (sim.ExpiryDate.HasValue)
                {
                    if (s.ExpiryDate == null)
                    {
                        s.ExpiryDate = new ExpiryDate { Date = sim.ExpiryDate.Value };
                    }
                    else
                    {
                        s.ExpiryDate.Date = sim.ExpiryDate.Value;
                    }
                }
            }
            db.SubmitChanges();

            // fromPostingError is true here, so the cost log says "update on" rather than
            // "posting".
            this.UpdateProductCosts(journal.Stocks.ToList(), user.Username, journal.ReceiptNo, outletId, true);
            this.UpdateExistingMargins(journal.Stocks.ToList());
            this.UpdateSupplierProducts(supply);
            Shared.CreateTodayStockBalance();
        }

        /// <summary>
        /// Replaces the stock's expiry row, passing the batch number as a parameter, and clears the
        /// Synced flag on the journal that owns the stock.
        /// </summary>
        public void UpdateStockExpiry(int stockId, DateTime expiryDate, string batchNo)
        {
            Shared.DataContext.ExecuteCommand(
                $"DELETE FROM ExpiryDates WHERE (StockId = {stockId});\n" +
                $"INSERT INTO ExpiryDates (StockId, Date, Batch) VALUES({stockId}, '{Utils.SQLSerialize(expiryDate)}', {{0}});\n" +
                $"UPDATE Journals SET Synced = 0 WHERE (JournalId IN (SELECT JournalId FROM Stocks WHERE (StockId = {stockId})))",
                batchNo ?? string.Empty
            );
        }

        /// <summary>
        /// Sets one stock's cost, copies it into the margin rows that draw on that stock, clears
        /// MarginCost on the dependent stocks and recomputes them from the selected ids. Unlike
        /// UpdateExistingMargins, errors are not caught.
        /// </summary>
        public void UpdateStockCost(int stockId, decimal cost)
        {
            var repo = Shared.GetGenericRepository();
            var sb = new StringBuilder();

            sb.AppendLine($"UPDATE Stocks SET Price = {cost} WHERE (StockId = {stockId});");
            sb.AppendLine($"UPDATE Margins SET Cost = {cost} WHERE (StockInId = {stockId});");
            sb.AppendLine($"UPDATE Stocks SET MarginCost = NULL WHERE StockId IN (SELECT StockId FROM Margins WHERE (StockInId = {stockId}));");
            sb.AppendLine($"SELECT StockId FROM Margins WHERE (StockInId = {stockId});");

            Shared.FixStocksMarginCostAsync(repo.GetList<int>(sb.ToString()));
        }

        /// <summary>
        /// Only the expiry row is deleted; unlike UpdateStockExpiry, the journal's Synced flag is
        /// left as it is.
        /// </summary>
        public void ClearStockExpiry(int stockId)
        {
            Shared.DataContext.ExecuteCommand($"DELETE FROM ExpiryDates WHERE (StockId = {stockId});");
        }

        #endregion Supplies
    }
}
