/*
 * Models a purchase from a supplier and the transfers that follow it. Supply keeps its lines in a
 * private list that AddItem and RemoveItem edit, and derives gross, discount, net, balance and
 * profit from that list on every read. From the same lines it builds Stock entries for the
 * receiving store. It also groups each line's transfer quantities into one Move per store and one
 * Transfer per outlet. SimpleSupply and SimpleSupplyItem are flattened copies, with transfers
 * reduced to a destination id and a quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public class Supply
    {
        public int Id { get; set; }
        public Supply(int storeId, User user, DateTime date)
        {
            StoreId = storeId;
            User = user;
            Date = date;
            // Both lists are created here, so the totals work on a new supply. With no lines and
            // nothing paid, AmountLeft is 0 and IsPaid is already true.
            items = new List<SupplyItem>();
            PriceItems = new List<PriceItem>();
        }

        public bool AllowTransferToStores { get; set; }
        public bool AllowTransferToOutlets { get; set; }
        public DateTime Date { get; set; }
        public string InvoiceNo { get; set; }
        public bool IsPaid => AmountLeft <= 0;
        private List<SupplyItem> items { get; set; }
        public List<PriceItem> PriceItems { get; set; }
        public Supplier Supplier { get; set; }
        public User User { get; set; }
        public int StoreId { get; set; }
        public int OrderSupplierId { get; set; }
        public decimal Gross => items.Sum(x => x.TotalCost);
        public decimal PercentDiscount { get; set; }
        /// <summary>
        /// PercentDiscount is a percentage, not a fraction. Gross 200 at PercentDiscount 10 gives
        /// Discount 20 and Net 180, and paying 180 leaves AmountLeft 0, which also counts as paid
        /// if overpaid.
        /// </summary>
        public decimal Discount => PercentDiscount / 100 * Gross;
        public decimal Net => Gross - Discount;
        public decimal AmountPaid { get; set; }
        public decimal AmountLeft => Net - AmountPaid;
        public Payment Payment { get; set; }
        /// <summary>
        /// Returns whatever list is current. AddItem may replace that list with a new one, so a
        /// reference taken earlier can stop reflecting later edits.
        /// </summary>
        public IEnumerable<SupplyItem> Items => items;
        /// <summary>
        /// Built fresh on every read. LayAwayId, StoreId and the two transfer flags are copied;
        /// supplier, invoice, totals and payment have no place in SimpleSupply.
        /// </summary>
        public SimpleSupply SimpleSupply => new SimpleSupply
        {
            StoreId = StoreId,
            LayAwayId = LayAwayId,
            AllowTransferToStores = AllowTransferToStores,
            AllowTransferToOutlets = AllowTransferToOutlets,
            Items = items?.Select(x => x.SimpleSupplyItem).ToList() ?? new List<SimpleSupplyItem>()
        };

        public void AddItem(SupplyItem model)
        {
            try
            {
                // A product appears at most once. Adding a line whose ProductId is already present
                // drops the old line, and the new one goes to the end.
                if (items.Any(x => x.ProductId == model.ProductId))
                    items = items.Where(x => x.ProductId != model.ProductId).ToList();
                items.Add(model);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void RemoveItem(int productId)
        {
            try
            {
                // First throws InvalidOperationException when no line has that ProductId, and the
                // exception is rethrown to the caller. After a removal, the remaining lines are
                // renumbered 1, 2, 3 in list order through Index.
                items.Remove(items.First(x => x.ProductId == productId));
                var index = 1;
                foreach (var i in items)
                {
                    i.Index = index;
                    index++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public decimal GetProjectedValue()
        {
            // The value of the received quantities at each line's CurrentPrice: 50 units at 3.00
            // give 150.
            return items.Sum(x => x.CurrentPrice * (decimal)x.Quantity);
        }

        public decimal GetEstimatedProfit()
        {
            // The projected sale value minus the discounted purchase cost: a projected value of
            // 250 and a Net of 180 give 70.
            return GetProjectedValue() - Net;
        }

        public decimal GetPercentageProfit()
        {
            // Profit as a percentage of Net, so 70 on 180 gives about 38.89. A Net of zero makes
            // the decimal division throw DivideByZeroException.
            return GetEstimatedProfit() / Net * 100;
        }

        public IEnumerable<Stock> Stocks
        {
            get
            {
                // The date is taken when the property is read, and the lambda captures it, so
                // every Stock shares it. User.UserId and User.Username are read only as the
                // sequence is enumerated.
                var date = Shared.Now;
                return items.Select(x => x.ToStock(StoreId, User.UserId, User.Username, date, PercentDiscount));
            }
        }

        public IEnumerable<Move> StoreTransfers
        {
            get
            {
                var moves = new List<Move>();
                // Any exception while grouping is swallowed by the empty catch. The moves
                // completed before it are returned instead.
                try
                {
                    // Only transfer lines with a positive quantity are used, pooled across all
                    // supply lines. The query is deferred and runs again for each Any, Distinct,
                    // First and Where below.
                    var stockTransfers = items.SelectMany(x => x.StoreTransfers).Where(x => x.Quantity > 0);
                    if (stockTransfers.Any())
                    {
                        foreach (var storeId in stockTransfers.Select(x => x.StoreId).Distinct())
                        {
                            if (stockTransfers.Any(x => x.StoreId == storeId))
                            {
                                // One Move is built per distinct destination store, in first-seen
                                // order. The destination name comes from the first matching line,
                                // and the source store name is left blank.
                                var move = new Move
                                {
                                    FromStore = new Store { StoreId = StoreId, Name = "" },
                                    ToStore = new Store
                                    {
                                        StoreId = storeId,
                                        Name = stockTransfers.First(x => x.StoreId == storeId).StoreDescription
                                    }
                                };
                                move.Items.AddRange(stockTransfers.Where(x => x.StoreId == storeId));
                                moves.Add(move);
                            }
                        }
                    }
                }
                catch
                {
                    // ignored
                }
                return moves;
            }
        }

        public IEnumerable<Transfer> OutletTransfers
        {
            get
            {
                var transfers = new List<Transfer>();
                try
                {
                    // Same grouping as StoreTransfers, keyed by OutletId: only positive
                    // quantities, and one Transfer per outlet built from this supply's StoreId.
                    // The outlet name comes from the first matching line, and exceptions are
                    // swallowed with the partial list returned.
                    var stockTransfers = items.SelectMany(x => x.OutletTransfers).Where(x => x.Quantity > 0);
                    if (stockTransfers.Any())
                    {
                        foreach (var outletId in stockTransfers.Select(x => x.OutletId).Distinct())
                        {
                            if (stockTransfers.Any(x => x.OutletId == outletId))
                            {
                                var transfer = new Transfer(StoreId, new Outlet
                                {
                                    OutletId = outletId,
                                    Description = stockTransfers.First(x => x.OutletId == outletId).OutletDescription
                                });
                                transfer.Items.AddRange(stockTransfers.Where(x => x.OutletId == outletId));
                                transfers.Add(transfer);
                            }
                        }
                    }
                }
                catch
                {
                    // ignored
                }
                return transfers;
            }
        }

        public int ReceiverId { get; set; }
        public int LayAwayId { get; set; }
    }

    public class SupplyItem
    {
        public SupplyItem()
        {
            StoreTransfers = new List<MoveItem>();
            OutletTransfers = new List<TransferItem>();
        }

        public int Index { get; set; }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal LastCost { get; set; }
        public decimal CurrentPrice { get; set; }
        public double ExistingStock { get; set; }
        public bool AllowFractions { get; set; }
        public decimal NewCost { get; set; }
        public double Quantity { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string BatchNo { get; set; }
        /// <summary>
        /// Quantity is converted to decimal: 12.5 units at a NewCost of 4.00 give 50.00.
        /// </summary>
        public decimal TotalCost => (decimal)Quantity * NewCost;
        public List<MoveItem> StoreTransfers { get; set; }
        public List<TransferItem> OutletTransfers { get; set; }
        public double StoreTransferStocks => StoreTransfers.Sum(x => x.Quantity);
        public double OutletTransferStocks => OutletTransfers.Sum(x => x.Quantity);
        /// <summary>
        /// The stock expected to remain in the receiving store: 10 existing plus 50 received, minus
        /// 20 sent to stores and 5 to outlets, leaves 35.
        /// </summary>
        public double FutureBalance => ExistingStock + Quantity - (StoreTransferStocks + OutletTransferStocks);

        /// <summary>
        /// Transfer lines are reduced to an id and a quantity. Id holds the StoreId for store
        /// transfers and the OutletId for outlet transfers, and a null transfer list becomes an
        /// empty one.
        /// </summary>
        public SimpleSupplyItem SimpleSupplyItem => new SimpleSupplyItem
        {
            ProductId = ProductId,
            Description = Description,
            Quantity = Quantity,
            LastCost = LastCost,
            Cost = NewCost,
            ExpiryDate = ExpiryDate,
            BatchNo = BatchNo,
            StoreTranferItems = StoreTransfers?.Select(x => new SimpleSupplyTransferItem { Id = x.StoreId, Quantity = x.Quantity }).ToList() ?? new List<SimpleSupplyTransferItem>(),
            OutletTranferItems = OutletTransfers?.Select(x => new SimpleSupplyTransferItem { Id = x.OutletId, Quantity = x.Quantity }).ToList() ?? new List<SimpleSupplyTransferItem>()
        };

        public Stock ToStock(int storeId, int staffId, string username, DateTime date, decimal percentDiscount)
        {
            // Each supply line becomes one Purchase entry. It records the whole Quantity as stock
            // in at NewCost, with the supply-level discount and LastCost kept as the old cost.
            var stock = new Stock
            {
                StoreId = storeId,
                Price = NewCost,
                StaffId = staffId,
                EnteredBy = username,
                EnteredOn = date,
                ProductId = ProductId,
                StockOut = 0,
                StockIn = Quantity,
                TypeId = (int)StockTypes.Purchase,
                PercentDiscount = percentDiscount,
                OldCost = new OldCost
                {
                    Cost = LastCost                
                }
            };
            // Expiry date and batch are recorded together, and only when an expiry date is set. A
            // BatchNo without an expiry date is not written to the Stock.
            if (ExpiryDate.HasValue)
            {
                stock.ExpiryDate = new ExpiryDate
                {
                    Date = ExpiryDate.Value,
                    Batch = BatchNo
                };
            }
            return stock;
        }
    }


    public class SimpleSupply : ILayawayData
    {
        public SimpleSupply()
        {
            Items = new List<SimpleSupplyItem>();
        }
        public int? ProductionId { get; set; }
        public int? StoreId { get; set; }
        public bool AllowTransferToStores { get; set; }
        public bool AllowTransferToOutlets { get; set; }
        public List<SimpleSupplyItem> Items { get; set; }
        public int LayAwayId { get; set; }
    }

    public class SimpleSupplyItem
    {
        public SimpleSupplyItem()
        {
            StoreTranferItems = new List<SimpleSupplyTransferItem>();
            OutletTranferItems = new List<SimpleSupplyTransferItem>();
        }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal LastCost { get; set; }
        public decimal Cost { get; set; }
        public double Quantity { get; set; }
        public double TransferQuantity { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public List<SimpleSupplyTransferItem> StoreTranferItems { get; set; }
        public List<SimpleSupplyTransferItem> OutletTranferItems { get; set; }
        public string BatchNo { get; set; }
    }

    public class SimpleSupplyTransferItem
    {
        public int Id { get; set; }
        public double Quantity { get; set; }
    }
}
