/*
 * Builds unsaved Journal entities for the till's money and stock events: customer receipts,
 * supplier payments, sales, table orders, room reservations, extensions and room changes, refunds,
 * reversals, tax, commission, interest and manual ledger posts. Each public builder fills the
 * journal header from the user, outlet, point of sale and date, then adds Ledger rows whose debit
 * side and credit side carry the same figures, plus Payment rows and, for sales-like journals,
 * Stock rows. GetSalesJournal and UpdateTableJournal run a fixed chain of private Add helpers,
 * each taking and returning the same journal. Several builders change caller-owned Payment, Cart
 * and tracked Coupon objects and queue coupon inserts on the passed StoreDataContext. None of the
 * methods call SubmitChanges, so saving is left to the caller.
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

namespace ValbeVan
{
    public static class JournalFactory
    {
        /// <summary>
        /// Uses exact decimal equality, so a receipt of 100.00 against payments summing to 99.99
        /// throws. The payment builders call it before they create anything or negate payment
        /// amounts, so a mismatch leaves the caller's payments untouched.
        /// </summary>
        static void EnsureAmountIsAllPaid(decimal amount, decimal totalPaid)
        {
            if (amount != totalPaid)
            {
                throw new InvalidOperationException("The amount ({0:N2}) of this transactions cannot be "
                    .FormatWith(amount) + "more or less than the sum of amount ({0}) paid for it".FormatWith(totalPaid));
            }
        }

        /// <summary>
        /// Runs the SQL text from SqlFactory.GetBeaconSql and returns true only when the first
        /// integer it yields is negative. An empty result gives 0 through FirstOrDefault and so
        /// false. Any exception from the query is swallowed and also gives false, so building a
        /// journal never fails on this check. When it returns true, callers attach a new Beacon to
        /// the journal.
        /// </summary>
        public static bool ShouldFlag(this StoreDataContext db)
        {
            try
            {
                return db.ExecuteQuery<int>(SqlFactory.GetBeaconSql()).FirstOrDefault() < 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Multi-payment receipt entry point. It always passes isRefund as false and enumerates the
        /// payments once into an array for the shared builder.
        /// </summary>
        public static Journal GetCustomerPaymentJournal(decimal amount, int customerId, bool applyLoyal, string voucher, string remarks, IEnumerable<Payment> payments, int outletId, DateTime tranDate, User user, PointOfSale pos, bool audit = false)
        {
            return GetCustomerPaymentJournal(amount, customerId, applyLoyal, voucher, remarks,
                                              false, outletId, tranDate, user, pos, audit, payments.ToArray());
        }

        /// <summary>
        /// Single-payment entry point. Unlike the multi-payment overload, it can build a refund.
        /// </summary>
        public static Journal GetCustomerPaymentJournal(decimal amount, int customerId, bool applyLoyal, string voucher, string remarks, Payment payment, bool isRefund, int outletId, DateTime tranDate, User user, PointOfSale pos, bool audit = false)
        {
            return GetCustomerPaymentJournal(amount, customerId, applyLoyal, voucher, remarks,
                                              isRefund, outletId, tranDate, user, pos, audit, new[] { payment });
        }

        /// <summary>
        /// The amount must equal the sum of payment amounts, which is checked first. The ledger
        /// lines then balance: on a receipt of 300 paid as 200 cash plus 100 card, Customers is
        /// credited 300 and the two payment accounts are debited 200 and 100. For a refund every
        /// side is swapped.
        /// </summary>
        private static Journal GetCustomerPaymentJournal(decimal amount, int customerId, bool applyLoyal, string voucher, string remarks, bool isRefund, int outletId, DateTime tranDate, User user, PointOfSale pos, bool audit, params Payment[] payments)
        {
            EnsureAmountIsAllPaid(amount, payments.Sum(x => x.Amount));

            var now = Shared.Now;
            // Date keeps the current clock time when the transaction falls on today's calendar
            // day; for example a tranDate of today at midnight becomes now. A date on any other
            // day is stored exactly as given.
            var journal = new Journal
            {
                TypeId = (int)JournalTypes.Receipt,
                EnteredBy = user.Username,
                EnteredOn = now,
                Date = tranDate.Date == now.Date ? now : tranDate,
                ReceiptNo = voucher,
                PointOfSaleId = pos.PointOfSaleId,
                OutletId = outletId,
                TransactorId = customerId,
                StaffId = user.UserId,
                Remarks = remarks
            };
            // A receipt credits the customers' control account, lowering what the customer owes; a
            // refund debits it instead.
            journal.Ledgers.Add(new Ledger
            {
                Credit = isRefund ? decimal.Zero : Convert.ToDecimal(amount),
                Debit = isRefund ? Convert.ToDecimal(amount) : decimal.Zero,
                AccountId = (int)SystemLedgers.Customers
            });
            foreach (var payment in payments)
            {
                // The ledger reads payment.Amount while it is still positive. The refund negation
                // below runs after this, so ledger figures stay positive while the stored payment
                // turns negative.
                journal.Ledgers.Add(new Ledger
                {
                    Debit = isRefund ? decimal.Zero : payment.Amount,
                    Credit = isRefund ? payment.Amount : decimal.Zero,
                    AccountId = payment.AccountId,
                    Payment = payment
                });
                if (isRefund)
                {
                    //change the amount into negative
                    payment.Amount = payment.Amount * decimal.MinusOne;
                    payment.Cash = payment.Cash * decimal.MinusOne;
                }
                journal.Payments.Add(payment);
            }
            // A CashAudit is raised only when auditing is requested and at least one payment is
            // not of type Cash. The remarks text is copied as its description.
            if (audit)
                if (payments.Any(x => x.Type != PaymentMode.Cash))
                {
                    journal.CashAudit = new CashAudit { Description = remarks, Resolved = false };
                }
            if (applyLoyal)
            {
                // Loyalty credit is based on the full receipt amount, with 0 passed as the second
                // argument.
                journal.LoyalSale = LoyalSale.CreateCredit(amount, 0);
            }
            return journal;
        }

        /// <summary>
        /// Money flows the other way from a customer receipt. A payment debits Suppliers, lowering
        /// the payable, and credits the paying account. A refund from the supplier swaps both
        /// sides. The amount must equal payment.Amount and is validated before any sign change.
        /// </summary>
        public static Journal GetSupplierPaymentJournal(decimal amount, int supplierId, bool isRefund, string voucher, string remarks, Payment payment, DateTime transactionDate, int outletId, User user, int posId, bool audit = false)
        {
            EnsureAmountIsAllPaid(amount, payment.Amount);

            var now = Shared.Now;
            var journal = new Journal
            {
                TypeId = (int)JournalTypes.Payment,
                EnteredBy = user.Username,
                EnteredOn = now,
                Date = transactionDate.Date == now.Date ? now : transactionDate,
                ReceiptNo = voucher,
                PointOfSaleId = posId,
                OutletId = outletId,
                TransactorId = supplierId,
                StaffId = user.UserId,
                Remarks = remarks
            };
            journal.Ledgers.Add(new Ledger
            {
                Credit = isRefund ? amount : decimal.Zero,
                Debit = isRefund ? decimal.Zero : amount,
                AccountId = (int)SystemLedgers.Suppliers
            });
            journal.Ledgers.Add(new Ledger
            {
                Credit = isRefund ? decimal.Zero : amount,
                Debit = isRefund ? amount : decimal.Zero,
                AccountId = payment.AccountId,
                Payment = payment
            });
            // An outgoing payment is stored with a negative Amount and Cash, for example 500
            // becomes -500. A supplier refund keeps its positive sign. Both ledger lines were
            // already built from the amount argument, so this order does not affect them.
            if (!isRefund)
            {
                payment.Amount = payment.Amount * decimal.MinusOne;
                payment.Cash = payment.Cash * decimal.MinusOne;
            }
            //For payment voucher we have to create a journal when it is cash
            //Then we have to let the cash payment be auditable
            journal.Payments.Add(payment);
            // Here the audit record is raised only for a payment of type Cash, matching the
            // comment above.
            if (audit)
                if (payment.Type == PaymentMode.Cash)
                {
                    journal.CashAudit = new CashAudit { Description = remarks, Resolved = false };
                }
            return journal;
        }

        /// <summary>
        /// Shapes the same entries as a non-refund supplier payment: type Payment, Suppliers
        /// debited, the payment's account credited, and the payment negated. The supplierId becomes
        /// the transactor. Both ledger lines use the amount argument, so negating the payment
        /// before building them does not change their figures.
        /// </summary>
        public static Journal GetIncomeJournal(decimal amount, int supplierId, string voucher, string remarks, Payment payment, DateTime tranDate, int outletId, User user, PointOfSale pos)
        {
            EnsureAmountIsAllPaid(amount, payment.Amount);
            
            var now = Shared.Now;
            var journal = new Journal
            {
                TypeId = (int)JournalTypes.Payment,
                EnteredBy = user.Username,
                EnteredOn = now
            };
            // Same today-keeps-the-clock rule as the other payment builders.
            journal.Date = tranDate.Date == now.Date ? now : tranDate;
            journal.ReceiptNo = voucher;
            journal.PointOfSaleId = pos.PointOfSaleId;
            journal.OutletId = outletId;
            journal.TransactorId = supplierId;
            journal.StaffId = user.UserId;
            journal.Remarks = remarks;

            //change the amount into negative
            payment.Amount = payment.Amount * decimal.MinusOne;
            payment.Cash = payment.Cash * decimal.MinusOne;
            journal.Payments.Add(payment);

            journal.Ledgers.Add(new Ledger
            {
                Credit = decimal.Zero,
                Debit = Convert.ToDecimal(amount),
                AccountId = (int)SystemLedgers.Suppliers
            });
            journal.Ledgers.Add(new Ledger
            {
                Credit = Convert.ToDecimal(amount),
                Debit = decimal.Zero,
                AccountId = payment.AccountId,
                Payment = payment
            });
            return journal;
        }

        /// <summary>
        /// Returns a journal with no header, ledgers or payments, holding only the cart's items,
        /// services, combos, free items and expenses. No promo is passed, so no gift promo stocks
        /// are added.
        /// </summary>
        public static Journal GetTableTempJournal(Cart cart, User user, StoreDataContext db, DateTime currentDate, AppConfig config)
        {
            return AddJournalItems(cart, user, db, currentDate, config, new Journal(), null);
        }

        /// <summary>
        /// Order matters in the chain below. Payments go in first because AddSalesLedgers builds
        /// one debit line per entry in j.Payments. AddCoupon runs before ApplyLoyaltyCoupon so that
        /// coupons redeemed in this sale are excluded from loyalty merging. The promoResult out
        /// value always comes from ApplyLoyaltyCoupon.
        /// </summary>
        public static Journal GetSalesJournal(Cart cart, Promo promo, User user, PointOfSale pos, StoreDataContext db, DateTime currentDate, AppConfig config, out PromoResult promoResult)
        {
            var j = new Journal
            {
                TypeId = (int)JournalTypes.Sales,
                UniqueReference = cart.CartId,
                StaffId = user.UserId,
                ReceiptNo = string.Empty,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                Date = currentDate,
                TransactorId = cart.Customer.Id,
                OutletId = cart.StoreId,
                PointOfSaleId = pos.PointOfSaleId,
                Remarks = "New sales to " + cart.Customer.Name + " by " + user.Username.ToLower() + " on " + pos.Description.ToLower()
            };
            j.Payments.AddRange(cart.GetPayments());
            j = AddSalesLedgers(cart, user, db, config, j);
            j = AddJournalItems(cart, user, db, currentDate, config, j, promo);
            j = AddJournalAssists(j, cart, currentDate);
            j = AddCoupon(cart, db, currentDate, j);
            j = AddPaymentSchedule(cart, user, currentDate, j);
            j = AddDeliveryInfo(cart, j);
            j = AddDeliveryTracking(cart, config, j);
            j = AddChargeToRoom(cart, db, j);

            j = ApplyLoyaltyCoupon(cart, j, promo, config, user, currentDate, db, out promoResult);
            // Checked after the whole journal is assembled. Any failure inside ShouldFlag only
            // means no Beacon.
            if (ShouldFlag(db))
            {
                j.Beacon = new Beacon();
            }
            return j;
        }

        /// <summary>
        /// Credits Sales with the cart's TotalWithTax and debits each payment's account with that
        /// payment's amount. With staff accounts enabled, a cart with a cash payment and a
        /// StaffAccounts row for the current user has its first cash payment's AccountId changed to
        /// the staff account. This change is made on cart.Payments before the loop reads AccountId
        /// from j.Payments.
        /// </summary>
        private static Journal AddSalesLedgers(Cart cart, User user, StoreDataContext db, AppConfig config, Journal j)
        {
            j.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Sales,
                Credit = cart.TotalWithTax,
                Debit = decimal.Zero
            });
            if (config.EnableStaffAccount)
            {
                if (cart.Payments.Any(x => x.Type == PaymentMode.Cash))
                {
                    var staffacct = db.StaffAccounts.FirstOrDefault(x => x.StaffId == user.UserId);
                    if (staffacct != null)
                    {
                        cart.Payments.First(x => x.Type == PaymentMode.Cash).AccountId = staffacct.AccountId;
                    }
                }
            }
            //Add payments
            foreach (var payment in j.Payments)
            {
                j.Ledgers.Add(new Ledger
                {
                    AccountId = payment.AccountId,
                    Debit = payment.Amount,
                    Credit = decimal.Zero,
                    Payment = payment
                });
            }
            return j;
        }
        
        /// <summary>
        /// Collects every Stock row into one list so CheckStocks validates them together against
        /// the outlet and the configured negative-stock rule. Stocks come from products, service
        /// stocks, combo component stocks, and then either the cart's free items or gift promo
        /// stocks. CheckStocks runs only when the list is non-empty.
        /// </summary>
        private static Journal AddJournalItems(Cart cart, User user, StoreDataContext db, DateTime currentDate, AppConfig config, Journal j, Promo promo)
        {
            var stocks = new List<Stock>();
            if (cart.HasProducts())
            {
                stocks.AddRange(cart.GetStocks());
            }
            if (cart.HasServices())
            {
                // Service lines are kept twice: as JournalServices on the journal and as the stock
                // rows they consume, built by GetServiceStocks for the given date and user.
                var jservs = cart.GetJournalServices();
                j.JournalServices.AddRange(jservs);
                stocks.AddRange(jservs.GetServiceStocks(currentDate, user, db));
            }
            if (cart.HasCombos())
            {
                foreach (var item in cart.GetCombos())
                {
                    // Each combo line becomes one ComboSale. A meal combo also gets a Meal with
                    // Status 0.
                    var combo = new ComboSale
                    {
                        Id = item.ExistingId,
                        Description = item.Description,
                        Price = item.Price,
                        Quantity = item.Quantity,
                        PercentDiscount = item.PercentDiscount,
                        StoreId = item.StoreId
                    };
                    if (item.IsMeal)
                    {
                        combo.Meal = new Meal { Status = 0 };
                    }

                    // Component stocks are built only when the combo has a ComboString. They are
                    // both linked to the ComboSale through ComboStock rows and added to the shared
                    // list, so they are stock-checked and booked on the journal like any other
                    // stock.
                    if (!string.IsNullOrEmpty(item.ComboString))
                    {
                        var cstocks = item.ComboItems.GetStocks(
                            item.Quantity, item.StoreId, currentDate, user, db);
                        combo.ComboStocks.AddRange(cstocks.Select(x => new ComboStock
                        {
                            Stock = x
                        }));

                        stocks.AddRange(cstocks);
                    }
                    j.ComboSales.Add(combo);
                }
            }
            // Free items and gift promos are exclusive here. When the cart already holds free
            // items, gift promo stocks are not computed, so gifts are never booked twice.
            if (cart.HasFreeItems())
            {
                stocks.AddRange(cart.GetFreeStocks());
            }
            else if (promo != null && promo.Type == PromoType.Gift)
            {
                stocks.AddRange(GetGiftPromoStocks(cart, promo, currentDate, user, db));
            }
            if (stocks.Any())
            {
                stocks.CheckStocks(cart.StoreId, config.NegativeStockType);
                j.Stocks.AddRange(stocks);
            }
            if (cart.HasExpenseItems())
            {
                // Expense quantities are cast to int, which truncates toward zero, so 2.7 is
                // booked as 2.
                j.Expenses.AddRange(cart.GetExpenseItems().Select(x => new Expense
                {
                    Cost = x.Cost,
                    Description = x.Description,
                    ItemId = x.Id,
                    Quantity = (int)x.Quantity
                }));
            }
            return j;
        }

        /// <summary>
        /// Splits the cart's product and service net total into Main, the lines the promo's
        /// SelectMode covers, and Rest, everything else. Each part buys gifts once per whole
        /// threshold. With Threshold 1000 and Main 2500, each main gift product is given 2 times;
        /// with RestThreshold 500 and Rest 700, each rest gift product is given once. Gift stocks
        /// leave stock as GiftOut at 100 percent discount. A null or non-gift promo returns an
        /// empty list without touching the database.
        /// </summary>
        public static List<Stock> GetGiftPromoStocks(Cart cart, Promo promo, DateTime date, User user, StoreDataContext db)
        {
            if (promo == null || promo.Type != PromoType.Gift)
            {
                return new List<Stock>();
            }
            var sum = new PromoSum();
            var items = cart.GetProductAndServices();
            // With All mode the whole net total is Main and Rest stays zero, so only the main gift
            // branch can apply.
            var total = items.Sum(x => x.Net);
            switch (promo.SelectMode)
            {
                case ProductSelectMode.All:
                    sum.Main = total;
                    sum.Rest = decimal.Zero;
                    break;
                case ProductSelectMode.Department:
                    // The promo stores universal ids, so the matching local DepartmentId values
                    // are looked up first. The SelectIdSql text is placed inside the IN list as
                    // is.
                    var dids = db.ExecuteQuery<int>("SELECT DepartmentId FROM Departments WHERE (DepartmentUId IN ({0}))"
                        .FormatWith(promo.SelectIdSql)).ToList();
                    sum.Main = items.Where(x => dids.Contains(x.DepartmentId)).Sum(x => x.Net);
                    sum.Rest = total - sum.Main;
                    break;
                case ProductSelectMode.Category:
                    var cids = db.ExecuteQuery<int>("SELECT CategoryId FROM Categories WHERE (CategoryUId IN ({0}))"
                        .FormatWith(promo.SelectIdSql)).ToList();
                    sum.Main = items.Where(x => cids.Contains(x.CategoryId)).Sum(x => x.Net);
                    sum.Rest = total - sum.Main;
                    break;
                case ProductSelectMode.Manufacturer:
                    var mids = db.ExecuteQuery<int>("SELECT ManufacturerId FROM Manufacturers WHERE (ManufacturerUId IN ({0}))"
                        .FormatWith(promo.SelectIdSql)).ToList();
                    sum.Main = items.Where(x => mids.Contains(x.ManufacturerId)).Sum(x => x.Net);
                    sum.Rest = total - sum.Main;
                    break;
                // SelectIds is a comma list; null becomes empty and blank entries are dropped.
                // Only cart lines of type Product are matched against the looked-up ProductIds, so
                // a service whose Id happens to match is counted in Rest.
                case ProductSelectMode.SelectedProducts:
                    var keys = (promo.SelectIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    var pids = db.Products.Where(x => keys.Contains(x.UniversalId)).Select(x => x.ProductId).ToList();
                    sum.Main = items.Where(x => x.Type == CartItemType.Product && pids.Contains(x.Id)).Sum(x => x.Net);
                    sum.Rest = total - sum.Main;
                    break;
            }
            //Now proceed
            var sb = new StringBuilder();
            if (sum.Main >= promo.Threshold)
            {
                // Floor division gives the gift count, for example 2500 over 1000 gives 2.
                var qty = Convert.ToInt32(Math.Floor(sum.Main / promo.Threshold));
                sb.Append("SELECT ProductId AS Id, Description, {0} AS Quantity ".FormatWith(qty))
                    .Append("FROM Products WHERE (UniversalId IN ({0}))".FormatWith(promo.SelectGiftIdSql));
            }
            // A rest gift needs both a configured RestGiftIds list and Rest reaching
            // RestThreshold. When both gift parts apply, their selects are joined with UNION ALL
            // into one query.
            if (!string.IsNullOrEmpty(promo.RestGiftIds) && sum.Rest >= promo.RestThreshold)
            {
                var qty = Convert.ToInt32(Math.Floor(sum.Rest / promo.RestThreshold));
                if (sb.Length > 0) sb.AppendLine("UNION ALL");
                sb.AppendLine("SELECT ProductId AS Id, Description, {0} AS Quantity ".FormatWith(qty)
                    + "FROM Products WHERE (UniversalId IN ({0}))".FormatWith(promo.RestGiftIdSql));
            }
            // When neither threshold is reached, no query runs and an empty list comes back.
            if (sb.Length <= 0) return new List<Stock>();
            var giftItems = db.ExecuteQuery<PromoGift>(sb.ToString()).ToList();
            // Each returned gift row becomes a stock-out for the cart's outlet, recorded against
            // the current user and the given date.
            var stocks = giftItems.Select(x => new Stock
            {
                StoreId = cart.StoreId,
                Price = x.Price,
                StaffId = user.UserId,
                EnteredBy = user.Username,
                EnteredOn = date,
                ProductId = x.Id,
                StockOut = x.Quantity,
                StockIn = 0,
                TypeId = (int)StockTypes.GiftOut,
                PercentDiscount = 100
            });
            return stocks.ToList();
        }

        /// <summary>
        /// A buy-get-free promo (BuyGetFreeDialog: Threshold the quantity to buy, SelectMode and the
        /// promo's SelectIds the products it covers): every whole Threshold units of a covered product
        /// in the cart earn one more unit of it free. The free units go among the cart's automatic
        /// free items, as the till's gift promo puts its gifts, so the sale books them through
        /// GetFreeStocks.
        /// </summary>
        public static void AddBuyGetFreeItems(Cart cart, PromoModel promo, NegativeStockType negativeStockType)
        {
            // Leaves the cart unchanged when the promo is missing, inactive, not BuyGetFree, or
            // has a Threshold of zero or less. The last case keeps the division below from using a
            // zero divisor.
            if (promo?.Promo == null || !promo.Promo.Active || promo.Promo.Type != PromoType.BuyGetFree || promo.Promo.Threshold <= 0) return;
            Func<CartItem, bool> covered;
            switch (promo.Promo.SelectMode)
            {
                case ProductSelectMode.All: covered = x => true; break;
                // Unlike GetGiftPromoStocks, matching here uses ids already held in the
                // PromoModel's SelectIds, with no database lookup.
                case ProductSelectMode.Department: covered = x => promo.SelectIds.Contains(x.DepartmentId); break;
                case ProductSelectMode.Category: covered = x => promo.SelectIds.Contains(x.CategoryId); break;
                case ProductSelectMode.Manufacturer: covered = x => promo.SelectIds.Contains(x.ManufacturerId); break;
                case ProductSelectMode.SelectedProducts: covered = x => promo.SelectIds.Contains(x.Id); break;
                default: return;
            }
            // Grouping by product Id pools several cart lines of the same product. With Threshold
            // 3 and lines of 2 and 5 units, 7 / 3 floors to 2 free units.
            foreach (var bought in cart.GetProducts().Where(covered).GroupBy(x => x.Id))
            {
                var quantity = Math.Floor(bought.Sum(x => x.Stock) / (double)promo.Promo.Threshold);
                if (quantity < 1) continue;
                var firstItem = bought.First();
                // The free line copies the first grouped line's details and is marked Auto. Its
                // cost is that line's Cost divided by the line's own Threshold when that is
                // positive, and Cost otherwise. AvailableQty is passed in both available
                // positions.
                cart.AddFreeItem(new CartItem(firstItem.Id, firstItem.Description, quantity, firstItem.RetailPrice, false, firstItem.Threshold > 0 ? firstItem.Cost / (decimal)firstItem.Threshold : firstItem.Cost, firstItem.StoreId, firstItem.AvailableQty, firstItem.AvailableQty,
                    firstItem.AllowFraction, firstItem.Taxable, firstItem.Watched, firstItem.TaxMode, firstItem.TaxRate, firstItem.Type, firstItem.ManufacturerId, firstItem.CategoryId, firstItem.DepartmentId) { Auto = true },
                    true, false, negativeStockType);
            }
        }

        /// <summary>
        /// promoResult starts as a default PromoResult, so callers always get a value, even on the
        /// early return. Only a CashBack promo with loyalty enabled and a positive transactor id
        /// goes further. On that path LoyalSale is set to a credit of the cart's Net, replacing any
        /// LoyalSale already on the journal.
        /// </summary>
        public static Journal ApplyLoyaltyCoupon(Cart cart, Journal journal, Promo promo, AppConfig config, User user, DateTime date, StoreDataContext db, out PromoResult promoResult)
        {
            promoResult = new PromoResult();
            if (!config.EnableLoyalty || journal.TransactorId <= 0 || promo == null || promo.Type != PromoType.CashBack)
            {
                return journal;
            }
            var net = cart.Net;
            journal.LoyalSale = LoyalSale.CreateCredit(net, 0);
            promoResult.Balance = Shared.GetLoyaltyBalance(journal.TransactorId, net);

            // Worked example with Threshold 1000, Discount 50 and Balance 2600: multiplier is 2.
            // When merging is on and an unredeemed coupon exists, it gains 2000 raw value and 100
            // value. Otherwise a new coupon is made worth 1000 and 50, or 2000 and 100 when
            // merging is on but none exists. The reported balance is Balance minus one Threshold,
            // here 1600.
            if (promoResult.Balance >= promo.Threshold)
            {
                //search coupons not awarded in this transactions
                var redeemedCouponIds = journal.Coupons.Select(x => x.CouponId).ToList();
                // Coupons already on journal.Coupons were redeemed by AddCoupon in this same sale,
                // so they are kept out of merging. The query is deferred, so Count and First each
                // run it against the database.
                var unredeemedCoupons = db.Coupons.Where(x => x.CustomerId == journal.TransactorId && x.RedeemedOn == null &&
                    !redeemedCouponIds.Contains(x.CouponId));
                var multiplier = Math.Floor(promoResult.Balance / promo.Threshold);
                Coupon coupon;
                if (config.MergeLoyaltyCoupon && unredeemedCoupons.Count() > 0)
                {
                    coupon = unredeemedCoupons.First();
                    coupon.RawValue += (promo.Threshold * multiplier);
                    coupon.Value += (promo.Discount * multiplier);
                    coupon.EnteredOn = date;
                }
                else
                {
                    coupon = new Coupon
                    {
                        Code = Shared.GenerateCouponCode(),
                        CustomerId = journal.TransactorId,
                        EnteredBy = user.Username,
                        EnteredOn = date,
                        RawValue = promo.Threshold,
                        Value = promo.Discount,
                        PromoId = (int)PromoType.CashBack
                    };
                    if (config.MergeLoyaltyCoupon)
                    {
                        //If we are to merge, let's change the values to reflect multiples..
                        coupon.RawValue = promo.Threshold * multiplier;
                        coupon.Value = promo.Discount * multiplier;
                    }
                    // Only queued on the context. The coupon row is written when the caller
                    // submits changes, in the same save as the journal.
                    db.Coupons.InsertOnSubmit(coupon);
                }
                promoResult = new PromoResult(PromoType.CashBack, coupon.Code, promoResult.Balance - promo.Threshold, coupon.Value);
            }
            return journal;
        }

        private static Journal AddChargeToRoom(Cart cart, StoreDataContext db, Journal j)
        {
            // A positive RoomId marks a charge-to-room sale. First throws when the reservation row
            // is missing. A guest who is no longer Occupied raises InvalidOperationException,
            // which aborts the whole sale build.
            if (cart.Customer.RoomId > 0)
            {
                var room = db.ReservedRooms.First(x => x.Id == cart.Customer.RoomId);
                if (room.Status != ReservationStatus.Occupied)
                {
                    throw new InvalidOperationException("The selected guest is no more in the room");
                }
                j.ReservedRoomJournal = new ReservedRoomJournal
                {
                    ReservedRoomId = room.Id
                };
            }
            return j;
        }

        private static Journal AddDeliveryTracking(Cart cart, AppConfig config, Journal j)
        {
            // A delivery record is made when delivery details exist, or when tracking is on and
            // the cart is not yet delivered. With tracking on, an already delivered cart and no
            // details, none is made.
            if (cart.DeliveryInfo != null || (config.TrackDelivery && !cart.Delivered))
            {
                j.SalesDelivery = new SalesDelivery
                {
                    Delivered = cart.Delivered
                };
            }
            return j;
        }

        private static Journal AddPaymentSchedule(Cart cart, User user, DateTime date, Journal j)
        {
            // The plan is built from the cart's schedule for the cart customer, stamped with the
            // given date and user name.
            if (cart.IncludePaymentSchedule)
            {
                j.PaymentPlans.Add(cart.PaymentSchedule.GetPaymentPlan(cart.Customer.Id, date, user.Username));
            }
            return j;
        }

        private static Journal AddDeliveryInfo(Cart cart, Journal j)
        {
            // Full contact details come only from DeliveryInfo. Otherwise a reduced record is kept
            // when any of customer name, comments, location or presale code is non-empty. A named
            // customer alone is therefore enough to create it.
            if (cart.DeliveryInfo != null)
            {
                j.SalesExtra = new SalesExtra
                {
                    CustomerName = cart.DeliveryInfo.Name,
                    CustomerAddress = cart.DeliveryInfo.Address,
                    CustomerPhone = cart.DeliveryInfo.Phone,
                    CustomerEmail = cart.DeliveryInfo.Email,
                    Comments = cart.Comments,
                    Location = cart.Location,
                    Code = cart.PreSaleCode
                };
            }
            else if (!string.IsNullOrEmpty(cart.Customer.Name) || !string.IsNullOrEmpty(cart.Comments)
                || !string.IsNullOrEmpty(cart.Location) || !string.IsNullOrEmpty(cart.PreSaleCode))
            {
                j.SalesExtra = new SalesExtra
                {
                    CustomerName = cart.Customer.Name,
                    Comments = cart.Comments,
                    Location = cart.Location,
                    Code = cart.PreSaleCode
                };
            }
            return j;
        }

        private static Journal AddCoupon(Cart cart, StoreDataContext db, DateTime date, Journal j)
        {
            // Loads the database coupons whose ids appear in the cart, stamps each as redeemed on
            // the given date, and copies AuthorizedBy from the matching cart coupon. The context
            // tracks these changes, and they are saved with the journal. Cart coupon ids with no
            // database row are passed over silently.
            if (cart.Coupons.Any())
            {
                var coups = db.Coupons.Where(x => cart.Coupons.Select(o => o.CouponId).ToList()
                .Contains(x.CouponId));

                foreach (var cou in coups)
                {
                    cou.RedeemedOn = date;
                    cou.AuthorizedBy = cart.Coupons.First(x => x.CouponId == cou.CouponId).AuthorizedBy;
                    j.Coupons.Add(cou);
                }
            }
            return j;
        }

        /// <summary>
        /// Records which staff helped with the sale and the discount, watchlist and credit
        /// authorizers. The preseller and the dispenser each get the full TotalWithTax and
        /// ItemsCount.
        /// </summary>
        private static Journal AddJournalAssists(Journal j, Cart cart, DateTime date)
        {
            if (cart.Discounter != null)
            {
                j.Discount = new Discount
                {
                    Discounter = cart.Discounter.Username
                };
            }
            if (cart.Preseller != null)
            {
                j.JournalAssists.Add(new JournalAssist
                {
                    StaffId = cart.Preseller.UserId,
                    Amount = cart.TotalWithTax,
                    Count = cart.ItemsCount,
                    Date = date,
                    Type = StaffScoreType.Sales
                });
            }
            if (cart.DispenserId > 0)
            {
                j.JournalAssists.Add(new JournalAssist
                {
                    StaffId = cart.DispenserId,
                    Amount = cart.TotalWithTax,
                    Count = cart.ItemsCount,
                    Date = date,
                    Type = StaffScoreType.Dispensing
                });
            }
            if (cart.PickingItems != null && cart.PickingItems.Any())
            {
                // Picking items are joined to cart lines on Key and summed per picker. Count adds
                // TotalPicked and Amount adds the joined lines' Price. Picking items with no
                // matching cart line drop out of the join.
                var pickerGroup = from pickingItem in cart.PickingItems
                                  join journalItem in cart.Items on pickingItem.Key equals journalItem.Key
                                  select new
                                  {
                                      pickingItem.StaffId,
                                      pickingItem.TotalPicked,
                                      journalItem.Price
                                  }
                                  into grp
                                  group grp by grp.StaffId
                                  into g
                                  select new
                                  {
                                      StaffId = g.Key,
                                      Count = g.Sum(x => x.TotalPicked),
                                      Amount = g.Sum(x => x.Price)
                                  };
                j.JournalAssists.AddRange(pickerGroup.Select(x => new JournalAssist
                {
                    StaffId = x.StaffId,
                    Code = "",
                    Amount = x.Amount,
                    Count = x.Count,
                    Date = date,
                    Type = StaffScoreType.Picking
                }));
            }
            if (!string.IsNullOrEmpty(cart.CheckerIds))
            {
                // The sale is split equally among checkers. With TotalWithTax 900 and three
                // checker ids, each is credited 300.
                var scount = cart.GetCheckerIds().Count;
                j.JournalAssists.AddRange(cart.GetCheckerIds().Select(checkerId => new JournalAssist
                {
                    StaffId = checkerId,
                    Amount = cart.TotalWithTax / scount,
                    Count = cart.ItemsCount / scount,
                    Date = date,
                    Type = StaffScoreType.Checking
                }));
            }
            if (cart.InvoiceBoxes.Count > 0)
            {
                // Each invoice box is stored with its Id and with its Description as the items
                // string.
                j.SalesBoxes.AddRange(cart.InvoiceBoxes.Select(x => new SalesBox
                {
                    BoxId = x.Id,
                    ItemsString = x.Description
                }));
            }
            if (cart.WatchlistAuthorizer != null)
            {
                j.WatchlistAuthorizer = new WatchlistAuthorizer
                {
                    StaffId = cart.WatchlistAuthorizer.UserId
                };
            }
            if (cart.CreditAuthorizer != null)
            {
                j.CreditAuthorizer = new CreditAuthorizer
                {
                    StaffId = cart.CreditAuthorizer.UserId
                };
            }
            return j;
        }

        /// <summary>
        /// Opens a table order. The journal has no payments or ledgers yet, and its
        /// TableTransaction is marked not completed. The table name goes in the remarks. Items and
        /// their stocks are booked now without a promo. UpdateTableJournal later settles the same
        /// journal.
        /// </summary>
        public static Journal GetTableJournal(
            Cart cart, DateTime date, AppConfig config, User user, int posId, StoreDataContext db)
        {
            var j = new Journal
            {
                StaffId = user.UserId,
                ReceiptNo = string.Empty,
                EnteredBy = user.Username,
                EnteredOn = date,
                Date = date,
                TransactorId = cart.Customer.Id,
                OutletId = cart.StoreId,
                PointOfSaleId = posId,
                Remarks = cart.TableName,
                Type = JournalTypes.Sales,
                TableTransaction = new TableTransaction { Completed = false }
            };
            return AddJournalItems(cart, user, db, date, config, j, null);
        }

        /// <summary>
        /// Settles an open table journal without re-adding items, since their stocks were booked
        /// when the table was opened. PreSaleCode and Preseller are set on the cart before
        /// AddJournalAssists reads them, so the staff member who opened the table gets the sales
        /// credit. The date is moved to settlement time, and the receipt number is generated from
        /// the JournalId. Coupons are applied before ApplyLoyaltyCoupon for the same reason as in
        /// GetSalesJournal.
        /// </summary>
        public static Journal UpdateTableJournal(Journal journal, Cart cart, User user, 
            StoreDataContext db, DateTime currentDate, AppConfig config, Promo promo, out PromoResult promoResult)
        {
            cart.PreSaleCode = Shared.GenerateReceiptNo(journal.JournalId);
            cart.Preseller = journal.Staff.User;
            journal.Payments.AddRange(cart.GetPayments());
            journal = AddSalesLedgers(cart, user, db, config, journal);
            journal = AddJournalAssists(journal, cart, currentDate);
            journal = AddCoupon(cart, db, currentDate, journal);
            journal = AddChargeToRoom(cart, db, journal);
            journal.Date = currentDate;
            journal.ReceiptNo = cart.PreSaleCode;
            journal.TableTransaction.Completed = true;
            if (ShouldFlag(db))
            {
                journal.Beacon = new Beacon();
            }

            journal = ApplyLoyaltyCoupon(cart, journal, promo, config, user, currentDate, db, out promoResult);
            return journal;
        }

        /// <summary>
        /// A positive amount is an upgrade: Sales is credited and Customers debited. Zero or
        /// negative is a downgrade using the absolute value, so -300 credits Customers 300 and
        /// debits Sales 300. A zero amount gives a downgrade with zero-value ledger lines. The
        /// Charge payment keeps the signed amount. The caller decides the Beacon through flag
        /// instead of this method calling ShouldFlag.
        /// </summary>
        public static Journal GetRoomChangeJournal(decimal amount, int transactorId,
           string remarks, int storeId, int pointOfSaleId, DateTime currentDate, User user, bool flag)
        {
            var journal = new Journal
            {
                ReceiptNo = string.Empty,
                Type = amount > decimal.Zero ? JournalTypes.RoomUpgrade : JournalTypes.RoomDowngrade,
                Date = currentDate,
                EnteredOn = currentDate,
                EnteredBy = user.Username,
                StaffId = user.UserId,
                TransactorId = transactorId,
                OutletId = storeId,
                PointOfSaleId = pointOfSaleId,
                Remarks = remarks,
            };

            if (amount > decimal.Zero)
            {
                journal.Ledgers.Add(new Ledger
                {
                    AccountId = (int)SystemLedgers.Sales,
                    Credit = amount,
                    Debit = decimal.Zero
                });
                journal.Ledgers.Add(new Ledger
                {
                    AccountId = (int)SystemLedgers.Customers,
                    Credit = decimal.Zero,
                    Debit = amount
                });
            }
            else
            {
                journal.Type = JournalTypes.RoomDowngrade;
                journal.Ledgers.Add(new Ledger
                {
                    AccountId = (int)SystemLedgers.Customers,
                    Credit = Math.Abs(amount),
                    Debit = decimal.Zero,
                });
                journal.Ledgers.Add(new Ledger
                {
                    AccountId = (int)SystemLedgers.Sales,
                    Credit = decimal.Zero,
                    Debit = Math.Abs(amount),
                });
            }

            // Description reads "Credited to account" for a positive amount and "Debited to
            // account" for zero or negative.
            journal.Payments.Add(new Payment
            {
                Amount = amount,
                Cash = decimal.Zero,
                Type = PaymentMode.Charge,
                Description = (amount > decimal.Zero ? "Credited" : "Debited") + " to account",
                Date = currentDate
            });

            if (flag)
            {
                journal.Beacon = new Beacon();
            }
            return journal;
        }

        /// <summary>
        /// Builds a ReceiptReversal that keeps the original receipt number, transactor and outlet.
        /// Payments are copied into new objects with Amount and Cash negated, so the original
        /// journal's payments are not changed. Every ledger line swaps debit and credit; a 500
        /// debit on an account becomes a 500 credit on the same account. Date and EnteredOn both
        /// take the passed date.
        /// </summary>
        public static Journal GetReversePayment(Journal journal, DateTime date, User user, PointOfSale pos)
        {
            var reverse = new Journal
            {
                TypeId = (int)JournalTypes.ReceiptReversal,
                EnteredBy = user.Username,
                EnteredOn = date,
                Date = date,
                ReceiptNo = journal.ReceiptNo,
                PointOfSaleId = pos.PointOfSaleId,
                TransactorId = journal.TransactorId,
                StaffId = user.UserId,
                OutletId = journal.OutletId,
                Remarks = "Reversal: " + journal.Remarks
            };
            reverse.Payments.AddRange(journal.Payments.Select(x => new Payment
            {
                Date = date,
                Amount = decimal.MinusOne * x.Amount,
                Cash = decimal.MinusOne * x.Cash,
                TypeId = x.TypeId,
                Description = x.Description,
                Ref = x.Ref
            }));
            reverse.Ledgers.AddRange(journal.Ledgers.Select(x => new Ledger
            {
                Credit = x.Debit,
                Debit = x.Credit,
                AccountId = x.AccountId
            }));
            return reverse;
        }
        
        /// <summary>
        /// Manual double entry: the same amount is debited to one account and credited to the
        /// other. A non-null payment is attached as given, with no sign change and no ledger link.
        /// </summary>
        public static Journal GetPostToLedger(decimal amount, string remarks, int accountToDebit,
            int accountToCredit, DateTime date, string voucher, int transactorId, int storeId,
            User user, PointOfSale pos, Payment payment)
        {
            var journal = new Journal
            {
                EnteredBy = user.Username,
                EnteredOn = Shared.Now,
                Date = date,
                PointOfSaleId = pos.PointOfSaleId,
                ReceiptNo = voucher,
                TypeId = (int)JournalTypes.Post,
                StaffId = user.UserId,
                OutletId = storeId,
                TransactorId = transactorId,
                Remarks = remarks
            };
            journal.Ledgers.Add(new Ledger
            {
                AccountId = accountToDebit,
                Credit = decimal.Zero,
                Debit = amount
            });
            journal.Ledgers.Add(new Ledger
            {
                AccountId = accountToCredit,
                Credit = amount,
                Debit = decimal.Zero
            });
            if (payment != null)
            {
                journal.Payments.Add(payment);
            }
            return journal;
        }

        /// <summary>
        /// Both Date and EnteredOn are the current time; monthDate only sets the receipt number,
        /// through MonthlySalesTax.GetMonth, and the remark. SystemLedgers.KRA cast to int is used
        /// as the transactor id. The amount credits Suppliers and debits Sales.
        /// </summary>
        public static Journal GetTaxJournal(decimal amount, DateTime monthDate, int outletId, User user, int posId)
        {
            var now = Shared.Now;
            return new Journal
            {
                StaffId = user.UserId,
                ReceiptNo = MonthlySalesTax.GetMonth(monthDate),
                EnteredBy = user.Username,
                EnteredOn = now,
                Date = now,
                TransactorId = (int)SystemLedgers.KRA,
                OutletId = outletId,
                PointOfSaleId = posId,
                Remarks = "Tax Remittance for {0:MMMM yyy}".FormatWith(monthDate),
                TypeId = (int)JournalTypes.TaxPayment,
                Ledgers =
                {
                    new Ledger
                    {
                        AccountId = (int)SystemLedgers.Suppliers,
                        Credit = amount,
                        Debit = decimal.Zero
                    },
                    new Ledger
                    {
                        AccountId = (int)SystemLedgers.Sales,
                        Debit = amount,
                        Credit = decimal.Zero
                    }
                }
            };
        }

        /// <summary>
        /// Books the same Suppliers credit and Sales debit pair as GetTaxJournal, with the
        /// supplier's Id as transactor and a descriptive remark.
        /// </summary>
        public static Journal GetCommissionJournal(decimal amount, ListItem supplier, int storeId, DateTime currentDate, User user, PointOfSale pos)
        {
            var journal = new Journal
            {
                StaffId = user.UserId,
                ReceiptNo = string.Empty,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                Date = currentDate,
                TransactorId = supplier.Id,
                OutletId = storeId,
                PointOfSaleId = pos.PointOfSaleId,
                Remarks = "Commission on sales for " + supplier.Description + " by " + user.Username + " on " + pos.Description,
                TypeId = (int)JournalTypes.Commission
            };

            journal.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Suppliers,
                Credit = amount,
                Debit = decimal.Zero
            });
            journal.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Sales,
                Debit = amount,
                Credit = decimal.Zero
            });
            return journal;
        }

        /// <summary>
        /// Reading CreditInterest.Value throws InvalidOperationException when the nullable has no
        /// value, so the cart must carry an interest figure. Income is credited and Customers
        /// debited by that figure. The outlet comes from config, not from the cart.
        /// </summary>
        public static Journal GetInterestJournal(Cart cart, User user, PointOfSale pos, DateTime currentDate, AppConfig config)
        {
            return new Journal
            {
                StaffId = user.UserId,
                ReceiptNo = string.Empty,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                Date = currentDate,
                TransactorId = cart.Customer.Id,
                OutletId = config.OutletId,
                PointOfSaleId = pos.PointOfSaleId,
                Remarks = "Credit interest for {0} on {1}".FormatWith(cart.Customer.Name, pos.Description),
                TypeId = (int)JournalTypes.Interest,
                Ledgers =
                {
                    new Ledger
                    {
                        AccountId = (int)SystemLedgers.Income,
                        Credit = cart.CreditInterest.Value,
                        Debit = decimal.Zero
                    },
                    new Ledger
                    {
                        AccountId = (int)SystemLedgers.Customers,
                        Debit = cart.CreditInterest.Value,
                        Credit = decimal.Zero
                    }
                }
            };
        }

        /// <summary>
        /// Books an outlet transfer as a sale charged to the receiving customer. A Charge payment
        /// for the total goes to Receivables, Sales is credited and Customers debited. The given
        /// stocks are added as they are, without a CheckStocks call here.
        /// </summary>
        public static Journal GetFranchiseTransferJournal(string transferNo, 
            List<Stock> stocks, string outletName, decimal total, int storeId, CustomerView custs,
            StoreDataContext db, User user, PointOfSale pos, DateTime currentDate)
        {
            var j = new Journal
                {
                    StaffId = user.UserId,
                    ReceiptNo = transferNo,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate,
                    Date = currentDate,
                    TransactorId = custs.Id,
                    OutletId = storeId,
                    PointOfSaleId = pos.PointOfSaleId,
                    Remarks = "Stocks transferred to " + outletName + " by " + user.Username.ToLower()
                        + " on " + pos.Description.ToLower(),
                    TypeId = (int)JournalTypes.Sales
                };
            j.Payments.Add(new Payment
            {
                Type = PaymentMode.Charge,
                Amount = total,
                Cash = decimal.Zero,
                Date = currentDate,
                Description = "Debit to account - " + custs.FullName,
                AccountId = (int)Accounts.Receivables,
                CustomerId = custs.Id
            });
            j.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Sales,
                Credit = total,
                Debit = decimal.Zero
            });
            j.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Customers,
                Debit = total,
                Credit = decimal.Zero
            });
            j.Stocks.AddRange(stocks);
            if (ShouldFlag(db)) j.Beacon = new Beacon();
            return j;
        }

        /// <summary>
        /// Always checks stock with NegativeStockType.Reject, whatever the configured rule, so
        /// returning more than is held throws before any journal exists. Returns is credited and
        /// Suppliers debited by the model total.
        /// </summary>
        public static Journal GetSupplyRefundJournal(SupplyRefundCart model, User user, int posId, out string invoiceNo, StoreDataContext db)
        {
            var now = Shared.Now;
            var stocks = model.GetStocks(user.UserId, user.Username, now);
            stocks.CheckStocks(model.Store.StoreId, NegativeStockType.Reject);
            var journal = new Journal
            {
                EnteredBy = user.Username,
                EnteredOn = now,
                Date = now,
                StaffId = user.UserId,
                TransactorId = model.Supplier.SupplierId,
                PointOfSaleId = posId,
                OutletId = model.Store.StoreId,
                Remarks = "Products returned to {0}".FormatWith(model.Supplier.FullName),
                TypeId = (int)JournalTypes.Returns
            };
            journal.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Returns, Credit = model.Total, Debit = decimal.Zero
            });
            journal.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Suppliers, Credit = decimal.Zero, Debit = model.Total
            });
            journal.Stocks.AddRange(stocks);
            // The number is one more than the count of existing Returns journals, zero-padded to
            // six digits: 41 existing gives R000042.
            invoiceNo = "R{0:000000}".FormatWith(
                db.Journals.Count(x => x.TypeId == (int)JournalTypes.Returns) + 1);

            journal.ReceiptNo = invoiceNo;
            return journal;
        }

        /// <summary>
        /// Books a room reservation like a sale: Sales credited with TotalWithTax, and each
        /// payment's account debited with its amount. It also adds the authorizers, loyalty credit
        /// for loyal customers when loyalty is enabled, and coupon redemption the same way as
        /// AddCoupon. Room consumables become stock-outs, and the reservation record holds one
        /// Reserved row per room.
        /// </summary>
        public static Journal GetReservationJournal(ReservationCart cart, User user,
            PointOfSale pos, DateTime currentDate, AppConfig config, StoreDataContext db)
        {
            var journal = new Journal
            {
                StaffId = user.UserId,
                ReceiptNo = string.Empty,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                Date = currentDate,
                TransactorId = cart.Customer.Id,
                OutletId = cart.StoreId,
                PointOfSaleId = pos.PointOfSaleId,
                Remarks = "{0} night reservation for {1}".FormatWith(cart.NoOfNights,
                string.Join(", ", cart.Rooms.Select(x => x.Description))),
                TypeId = (int)JournalTypes.Reservation
            };
            journal.Payments.AddRange(cart.GetPayments());
            journal.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Sales,
                Credit = cart.TotalWithTax,
                Debit = decimal.Zero
            });
            foreach (var payment in journal.Payments)
            {
                journal.Ledgers.Add(new Ledger
                {
                    AccountId = payment.AccountId,
                    Debit = payment.Amount,
                    Credit = decimal.Zero,
                    Payment = payment
                });
            }
            if (ShouldFlag(db))
            {
                journal.Beacon = new Beacon();
            }
            if (cart.Discounter != null)
            {
                journal.Discount = new Discount
                {
                    Discounter = cart.Discounter.Username
                };
            }
            if (cart.CreditAuthorizer != null)
            {
                journal.CreditAuthorizer = new CreditAuthorizer
                {
                    StaffId = cart.CreditAuthorizer.UserId
                };
            }
            //For loyalty customers..we have to do some calcualations
            if (config.EnableLoyalty && cart.Customer.IsLoyal)
            {
                journal.LoyalSale = LoyalSale.CreateCredit(cart.TotalWithTax, 0);
            }
            
            if (cart.Coupons.Any())
            {
                var coups = db.Coupons.Where(x => cart.Coupons.Select(o => o.CouponId).ToList()
                .Contains(x.CouponId));

                foreach (var cou in coups)
                {
                    cou.RedeemedOn = currentDate;
                    cou.AuthorizedBy = cart.Coupons.First(x => x.CouponId == cou.CouponId).AuthorizedBy;
                    journal.Coupons.Add(cou);
                }
            }
            //We are using regular sql query because of performance issue. Wanted to have single select rather than foreach.
            var stocks = db.ExecuteQuery<StockModel>(@"SELECT RoomConsumables.ProductId, SUM(RoomConsumables.Quantity) AS Quantity, 
                                                                    Products.Description FROM Rooms INNER JOIN RoomConsumables ON 
                                                                    Rooms.RoomTypeId = RoomConsumables.RoomTypeId INNER JOIN Products 
                                                                    ON RoomConsumables.ProductId = Products.ProductId WHERE (Rooms.Id 
                                                                    IN (" + string.Join(",", cart.Rooms.Select(x => x.Id)) + @")) GROUP BY 
                                                                    RoomConsumables.ProductId, Products.Description ").ToList()
                .Select(x => new Stock
                {
                    StoreId = cart.StoreId,
                    TypeId = (int)StockTypes.Sales,
                    ProductId = x.ProductId,
                    StockIn = 0,
                    StockOut = x.Quantity * cart.NoOfNights,
                    Price = decimal.Zero,
                    StaffId = user.UserId,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate
                }).ToList();
            if (stocks.Any())
            {
                // Consumables go through the configured negative-stock check before they are
                // booked, as sale items do.
                stocks.CheckStocks(cart.StoreId, config.NegativeStockType);
                journal.Stocks.AddRange(stocks);
            }
            journal.Reservation = new Reservation
            {
                CheckIn = cart.CheckIn,
                CheckOut = cart.CheckOut
            };
            // Each booked room keeps its own price, tax and tax mode, with the cart customer as
            // guest.
            journal.Reservation.ReservedRooms.AddRange(cart.Rooms.Select(x => new ReservedRoom
            {
                GuestId = cart.Customer.Id,
                RoomId = x.Id,
                Price = x.Price,
                Tax = x.Tax,
                TaxModeId = (int)x.TaxMode,
                StatusId = (int)ReservationStatus.Reserved
            }));
            if (cart.IncludePaymentSchedule)
            {
                journal.PaymentPlans.Add(cart.PaymentSchedule
                .GetPaymentPlan(cart.Customer.Id, currentDate, user.Username));
            }
            return journal;
        }

        /// <summary>
        /// Uses the same payments, ledgers, authorizers, loyalty, coupons, consumables and payment
        /// plan as GetReservationJournal, but creates no Reservation record. Remarks pluralize the
        /// night count, so 1 night reads "1 Night Extension in" followed by the room name.
        /// Consumables are booked again for the extra nights only.
        /// </summary>
        public static Journal GetReservationExtendJournal(ReservationCart cart, string room, User user, 
            PointOfSale pos, DateTime currentDate, AppConfig config, StoreDataContext db)
        {
            var journal = new Journal
            {
                StaffId = user.UserId,
                ReceiptNo = string.Empty,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                Date = currentDate,
                TransactorId = cart.Customer.Id,
                OutletId = cart.StoreId,
                PointOfSaleId = pos.PointOfSaleId,
                Remarks = "{0} Night{1} Extension in {2}".FormatWith(cart.NoOfNights, cart.NoOfNights > 1 ? "s" : "", room),
                TypeId = (int)JournalTypes.Extension
            };
            journal.Payments.AddRange(cart.GetPayments());
            journal.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Sales,
                Credit = cart.TotalWithTax,
                Debit = decimal.Zero
            });
            foreach (var payment in journal.Payments)
            {
                journal.Ledgers.Add(new Ledger
                {
                    AccountId = payment.AccountId,
                    Debit = payment.Amount,
                    Credit = decimal.Zero,
                    Payment = payment
                });
            }
            if (ShouldFlag(db))
            {
                journal.Beacon = new Beacon();
            }
            if (cart.Discounter != null)
            {
                journal.Discount = new Discount
                {
                    Discounter = cart.Discounter.Username
                };
            }
            if (cart.CreditAuthorizer != null)
            {
                journal.CreditAuthorizer = new CreditAuthorizer
                {
                    StaffId = cart.CreditAuthorizer.UserId
                };
            }
            //For loyalty customers..we have to do some calcualations
            if (config.EnableLoyalty && cart.Customer.IsLoyal)
            {
                journal.LoyalSale = LoyalSale.CreateCredit(cart.TotalWithTax, 0);
            }
            if (cart.Coupons.Count > 0)
            {
                var coups = db.Coupons.Where(x => cart.Coupons.Select(o => o.CouponId).ToList()
                .Contains(x.CouponId));

                foreach (var cou in coups)
                {
                    cou.RedeemedOn = currentDate;
                    cou.AuthorizedBy = cart.Coupons.First(x => x.CouponId == cou.CouponId).AuthorizedBy;
                    journal.Coupons.Add(cou);
                }
            }
            //We are using regular sql query because of performance issue. Wanted to have single select rather than foreach.
            var stocks = db.ExecuteQuery<StockModel>(@"SELECT RoomConsumables.ProductId, SUM(RoomConsumables.Quantity) AS Quantity, 
                                                                    Products.Description FROM Rooms INNER JOIN RoomConsumables ON 
                                                                    Rooms.RoomTypeId = RoomConsumables.RoomTypeId INNER JOIN Products 
                                                                    ON RoomConsumables.ProductId = Products.ProductId WHERE (Rooms.Id 
                                                                    IN (" + string.Join(",", cart.Rooms.Select(x => x.Id)) + @")) GROUP BY 
                                                                    RoomConsumables.ProductId, Products.Description ").ToList()
                .Select(x => new Stock
                {
                    StoreId = cart.StoreId,
                    TypeId = (int)StockTypes.Sales,
                    ProductId = x.ProductId,
                    StockIn = 0,
                    StockOut = x.Quantity * cart.NoOfNights,
                    Price = decimal.Zero,
                    StaffId = user.UserId,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate
                }).ToList();
            if (stocks.Count > 0)
            {
                stocks.CheckStocks(cart.StoreId, config.NegativeStockType);
                journal.Stocks.AddRange(stocks);
            }
            if (cart.IncludePaymentSchedule)
            {
                journal.PaymentPlans.Add(cart.PaymentSchedule
                .GetPaymentPlan(cart.Customer.Id, currentDate, user.Username));
            }
            return journal;
        }

        /// <summary>
        /// Reuses the original receipt number and transactor. The remark reads
        /// originalJournal.Transactor, so that navigation must be loaded. The caller's payment
        /// object is negated in place. Sales is debited and the payment's account credited with
        /// refund.Net.
        /// </summary>
        public static Journal GetRefundJournal(Refund refund, Journal originalJournal, Payment payment, int storeId, User user, PointOfSale pos, DateTime currentDate)
        {
            var j = new Journal
            {
                ReceiptNo = originalJournal.ReceiptNo,
                EnteredBy = user.Username,
                EnteredOn = currentDate,
                Date = currentDate,
                StaffId = user.UserId, 
                TransactorId = originalJournal.TransactorId,
                PointOfSaleId = pos.PointOfSaleId,
                OutletId = storeId,
                Remarks = "Refund on " + originalJournal.ReceiptNo + " from " + originalJournal.Transactor.FullName,
                TypeId = (int)JournalTypes.Refund
            };
            //change the amount into negative
            payment.Amount = payment.Amount * decimal.MinusOne;
            payment.Cash = payment.Cash * decimal.MinusOne;
            j.Payments.Add(payment);
            j.Ledgers.Add(new Ledger
            {
                AccountId = (int)SystemLedgers.Sales,
                Credit = decimal.Zero,
                Debit = refund.Net
            });
            j.Ledgers.Add(new Ledger
            {
                AccountId = payment.AccountId,
                Credit = refund.Net,
                Debit = decimal.Zero,
                Payment = payment
            });
            // Loyalty is reversed only when the original sale earned it, with a debit of the
            // refunded net that keeps the original PromoId.
            if (originalJournal.LoyalSale != null)
            {
                j.LoyalSale = LoyalSale.CreateDebit(refund.Net, originalJournal.LoyalSale.PromoId);
            }
            // Each refunded item returns stock as SalesRefund stock-in. Price, discount, store and
            // margin cost are copied from the original stock line so the return values match the
            // sale.
            foreach (var item in refund.RefundItems)
            {
                var stock = new Stock
                {
                    ProductId = item.ProductId,
                    Price = item.Stock.Price,
                    EnteredBy = user.Username,
                    EnteredOn = currentDate,
                    PercentDiscount = item.Stock.PercentDiscount,
                    StaffId = user.UserId,
                    StoreId = item.Stock.StoreId,
                    StockIn = item.Quantity,
                    StockOut = 0,
                    TypeId = (int)StockTypes.SalesRefund,
                    MarginCost = item.Stock.MarginCost
                };
                // A tax row is attached only when the item's tax is positive.
                if (item.Tax > 0)
                {
                    stock.StockTax = new StockTax
                    {
                        Tax = item.Tax
                    };
                }
                j.Stocks.Add(stock);
            }
            return j;
        }
    }
}
