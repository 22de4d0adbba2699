/*
 * Plans stock transfers out of a store, either to a single outlet or, through TransferProducts,
 * spread over several outlets at once. Transfer keeps a list of TransferItem rows, blocks a
 * repeated product from exceeding its existing stock, and turns its rows into transfer-out Stock
 * records. TransferProducts holds one TransferProduct per product, each listing per-outlet
 * TransferItem quantities. Its OutletTransfers property regroups those rows into one Transfer per
 * outlet. The Simple* classes are reduced copies built from the same data, and
 * SimpleTransferProducts carries StoreId and LayAwayId through the ILayawayData interface.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Transfer
    {
        public Transfer()
        {
            Items = new List<TransferItem>();
        }
        public Transfer(int storeId, Outlet outlet)
        {
            StoreId = storeId;
            Outlet = outlet;
            Items = new List<TransferItem>();
        }
        public int StoreTypeId { get; set; }
        public int StoreId { get; set; }
        public Outlet Outlet { get; set; }
        public List<TransferItem> Items { get; set; }
        public decimal Total { get { return Items.Sum(x => x.Amount); } }

        /// <summary>
        /// A new snapshot is built on every read. Later changes to Items do not reach a copy taken
        /// earlier.
        /// </summary>
        public SimpleTransfer SimpleTransfer { get { return new SimpleTransfer() { Items = Items?.Select(x => x.SimpleTransferItem).ToList() ?? new List<SimpleTransferItem>() }; } }

        /// <summary>
        /// A repeated product is merged into the existing row. Its summed quantity is checked
        /// against that row's ExistingStock: for example, ExistingStock 10 with 6 already queued
        /// rejects another 5, because 11 is more than 10. A first-time product is copied in without
        /// that check, keeping the caller's Index.
        /// </summary>
        public void AddItem(TransferItem model)
        {
            try
            {
                TransferItem tempTrItem;
                if(Items.Any(x => x.ProductId == model.ProductId))
                {
                    tempTrItem = Items.First(x => x.ProductId == model.ProductId);
                    if(tempTrItem.ExistingStock<(tempTrItem.Quantity+model.Quantity))
                        throw new InvalidOperationException("Available quantity exceeded for "+model.Description);

                    tempTrItem.Quantity += model.Quantity;
                }
                else
                {
                    tempTrItem = new TransferItem()
                    {
                        Price = model.Price,
                        ProductId = model.ProductId,
                        Quantity = model.Quantity,
                        Description = model.Description,
                        ExistingStock = model.ExistingStock,
                        Index = model.Index,
                    };
                    Items.Add(tempTrItem);
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// index is a zero-based list position, while the renumbered Index values start at 1. For
        /// example, removing position 0 from three rows leaves Index 1 and 2. An index outside the
        /// list throws.
        /// </summary>
        public void RemoveItem(int index)
        {
            try
            {
                Items.RemoveAt(index);
                int i = 1;
                foreach (var item in Items)
                {
                    item.Index = i;
                    i++;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        
        /// <summary>
        /// Builds one transfer-out Stock record per row, with the whole Quantity as StockOut, no
        /// StockIn and no discount. All records share the given staff, user and date.
        /// </summary>
        public List<Stock> GetStocks(int staffId, string username, DateTime date)
        {
            return Items.Select(x => new Stock()
            {
                StoreId = StoreId,
                Price = x.Price,
                StaffId = staffId,
                EnteredBy = username,
                EnteredOn = date,
                ProductId = x.ProductId,
                StockOut = x.Quantity,
                StockIn = 0,
                TypeId = (int)ValbeVan.Common.Enums.StockTypes.TransferOut,
                PercentDiscount = 0,
            }).ToList();
        }
    }

    public class TransferItem
    {
        public TransferItem()
        {
            
        }
        public int Index { get; set; }
        public int OutletId { get; set; }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public string OutletDescription { get; set; }
        public double ExistingStock { get; set; }
        public double Quantity { get; set; }
        public double DailyRate { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get { return Price * (decimal)Quantity; } }
        /// <summary>
        /// Adds the transferred quantity to ExistingStock, unlike TransferProduct's balances, which
        /// subtract it.
        /// </summary>
        public double FutureStock { get { return ExistingStock + Quantity; } }


        public SimpleTransferItem SimpleTransferItem
        {
            get
            {
                return new SimpleTransferItem()
                {
                    ProductId = ProductId,
                    Description = Description,
                    Quantity = Quantity,
                    Price = Price
                };
            }
        }

        public override string ToString()
        {
            return Description;
        }
    }

    public class TransferProducts
    {
        public int Id { get; set; }
        public TransferProducts(int storeId)
        {
            StoreId = storeId;
            

            items = new List<TransferProduct>();
        }

        private List<TransferProduct> items { get; set; }

        public int StoreId { get; set; }
        public IEnumerable<TransferProduct> Items { get { return items; } }
        public decimal TotalAmount { get { return items.Sum(x => x.TotalAmount); } }

        /// <summary>
        /// A product already present is replaced, not merged. The list is rebuilt without it and
        /// the new model is added at the end, and Index values are not renumbered.
        /// </summary>
        public void AddItem(TransferProduct model)
        {
            try
            {
                if(items.Any(x=>x.ProductId==model.ProductId))
                {
                    // Reassigns the private list, which does not change the contents of a sequence
                    // taken from Items before this call.
                    items = items.Where(x => x.ProductId != model.ProductId).ToList();
                }

                items.Add(model);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public void RemoveItem(int index)
        {
            try
            {
                items.RemoveAt(index);
                int i = 1;
                foreach (var item in items)
                {
                    item.Index = i;
                    i++;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public SimpleTransferProducts SimpleTransferProducts
        {
            get
            {
                return new SimpleTransferProducts()
                {
                    StoreId = StoreId,
                    LayAwayId = LayAwayId,
                    Items = items?.Select(x => x.SimpleTransferProductsItem).ToList() ?? new List<SimpleTransferProductsItem>()
                };
            }
        }

        /// <summary>
        /// Collects every product's outlet rows with a positive quantity and groups them by
        /// OutletId into one Transfer each. Each Transfer takes the outlet description from the
        /// first matching row, and the same TransferItem objects are shared, not copied. The
        /// stockTransfers query is deferred and runs again on each enumeration below.
        /// </summary>
        public List<Transfer> OutletTransfers
        {
            get
            {
                var items = new List<Transfer>();
                try
                {
                    var stockTransfers = this.items.SelectMany(x => x.OutletTransfers).Where(x => x.Quantity > 0);
                    if(stockTransfers.Any())
                    {
                        foreach (var item in stockTransfers.Select(x=>x.OutletId).Distinct())
                        {
                            // Always true for an OutletId taken from stockTransfers itself.
                            if(stockTransfers.Any(x=>x.OutletId==item))
                            {
                                var transfer = new Transfer(this.StoreId, new Outlet { OutletId = item, Description = stockTransfers.First(x => x.OutletId == item).OutletDescription });
                                transfer.Items.AddRange(stockTransfers.Where(x => x.OutletId == item));

                                items.Add(transfer);
                            }
                        }
                    }
                }
                catch 
                {
                }

                return items;
            }
        }

        public int LayAwayId { get; set; }
    }

    public class TransferFactor
    {
        public int StoreId { get; set; }
        /// <summary>
        /// Unlike the other properties, this name starts with a lower-case letter.
        /// </summary>
        public int productId { get; set; }
        public int Factor { get; set; }
    }

    public class TransferProduct
    {
        public TransferProduct()
        {
            OutletTransfers = new List<TransferItem>();
        }
        public int Index { get; set; }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal LastCost { get; set; }
        public decimal CurrentPrice { get; set; }
        public double ExistingStockInStore { get; set; }
        public double ExistingStockInTotal { get; set; }
        public bool AllowFractions { get; set; }
        public string Unit { get; set; }

        public List<TransferItem> OutletTransfers { get; set; }
        public double OutletTransferStocks { get { return OutletTransfers.Sum(x => x.Quantity); } }
        /// <summary>
        /// Stock left in the store once every outlet row is sent. For example, 20 in store with
        /// outlet rows of 5 and 3 leaves 12.
        /// </summary>
        public double FutureBalanceInStore { get { return ExistingStockInStore - OutletTransferStocks; } }
        public double FutureBalanceInTotal { get { return ExistingStockInTotal - OutletTransferStocks; } }
        public decimal TotalAmount { get { return OutletTransfers.Sum(x => x.Amount); } }

        public string DescriptionWithUnit { get { return Description + " " + Unit; } }

        /// <summary>
        /// Each outlet row is reduced to its OutletId, stored as Id, and its Quantity. LastCost
        /// becomes Cost.
        /// </summary>
        public SimpleTransferProductsItem SimpleTransferProductsItem
        {
            get
            {
                return new SimpleTransferProductsItem()
                {
                    ProductId = ProductId,
                    Cost = LastCost,
                    Description = Description,
                    OutletTranferItems = OutletTransfers?.Select(x => new SimpleSupplyTransferItem { Id = x.OutletId, Quantity = x.Quantity }).ToList() ?? new List<SimpleSupplyTransferItem>()
                };
            }
        }
    }

    public class SimpleTransferProducts : ILayawayData
    {
        public SimpleTransferProducts()
        {
            Items = new List<SimpleTransferProductsItem>();
        }
        public int StoreId { get; set; }
        public int LayAwayId { get; set; }

        public List<SimpleTransferProductsItem> Items { get; set; }
    }

    public class SimpleTransferProductsItem
    {
        public SimpleTransferProductsItem()
        {
            OutletTranferItems = new List<SimpleSupplyTransferItem>();
        }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }

        public List<SimpleSupplyTransferItem> OutletTranferItems { get; set; }
    }
}
