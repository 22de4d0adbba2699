/*
 * Turns a stock reward exchanged with a customer or supplier into stock movement records. The
 * IncentiveModel constructor fixes the direction, reward kind and remarks, and the caller fills
 * Items with IncentiveModelItem lines. GetStocks then passes those shared settings and one date to
 * each line's ToStock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{

    public class IncentiveModel
    {
        public IncentiveModel(IncentiveType type, bool sendMode, ListItem transactor, int storeId, User user)
        {
            Type = type;
            SendMode = sendMode;
            // StockType is derived once from type and sendMode, and all three are get-only, so
            // they cannot disagree later.
            StockType = GetStockType(type, sendMode);
            StoreId = storeId;
            TransactorId = transactor.Id;
            User = user;

            Remarks = "Stock reward " + (sendMode ? "sent to" : "received from") + " " + transactor.Description;
            Items = new List<IncentiveModelItem>();
        }
        public bool SendMode { get; }
        public IncentiveType Type { get; }
        public StockTypes StockType { get; }
        public int StoreId { get; set; }
        public int TransactorId { get; }
        public string Remarks { get; }
        public User User { get; }
        public List<IncentiveModelItem> Items { get; set; }

        private static StockTypes GetStockType(IncentiveType type, bool sendMode)
        {
            // Only IncentiveType.Regular maps to the customer reward types; every other
            // IncentiveType value takes the supplier branch.
            if (type == IncentiveType.Regular)
            {
                return sendMode ? StockTypes.CustomerRewardSend : StockTypes.CustomerRewardReceived;
            }
            else
            {
                return sendMode ? StockTypes.SupplierRewardSend : StockTypes.SupplierRewardReceived;
            }
        }
        public List<Stock> GetStocks(DateTime date)
        {
            // Every Stock from one call carries the same date, and an empty Items list yields an
            // empty list.
            return Items.Select(x => x.ToStock(SendMode, StoreId, StockType, User, date)).ToList();
        }
    }

    public class IncentiveModelItem
    {
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal ProductCost { get; set; }
        public double Quantity { get; set; }
        public DateTime? ExpiryDate { get; set; }

        public Stock ToStock(bool sendMode, int storeId, StockTypes stockType, User user, DateTime date)
        {
            // The whole quantity goes to one side: sending 5 gives StockOut 5 and StockIn 0, and
            // receiving gives the reverse. PercentDiscount is 100 on every reward line.
            var stock = new Stock
            {
                StoreId = storeId,
                Price = ProductCost,
                StaffId = user.UserId,
                EnteredBy = user.Username,
                EnteredOn = date,
                ProductId = ProductId,
                StockOut = sendMode ? Quantity : 0,
                StockIn = sendMode ? 0 : Quantity,
                TypeId = (int)stockType,
                PercentDiscount = 100
            };
            // An expiry date is recorded only for received stock, and only when one was given.
            if (!sendMode)
            {
                if(ExpiryDate.HasValue)
                    stock.ExpiryDate = new ExpiryDate { Date = ExpiryDate.Value };
            }
            return stock;
        }
    }
}
