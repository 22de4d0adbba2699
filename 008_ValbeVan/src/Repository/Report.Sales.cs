using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// activeOnly lists the staff GetActiveStaffs lists; otherwise every staff.
        /// </summary>
        public static List<ListItem> GetStaffs(bool activeOnly)
        {
            return activeOnly ? GetActiveStaffs() : GetStaffs();
        }

        /// <summary>
        /// Sales lines of vw_Sales, filtered like GetIncentiveItems: a negative id turns its
        /// filter off; typeId is the SalesReportItemType (ItemType), transactorsOnly keeps the
        /// sales made to a transactor.
        /// </summary>
        public static List<Sale> GetAllSales(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int staffId, int transactorId,
            int pointOfSaleId, int storeId, SalesTranx tranxType, int typeId, bool transactorsOnly)
        {
            var sql = new StringBuilder(SqlFactory.GetUpdateStockCostScript() + "\nSELECT * FROM vw_Sales WHERE (EnteredOn BETWEEN {0} AND {1}) ");
            // The filters pick product ids: a service line's ItemId is a service id, so only product lines (ItemTypeId 0) match them.
            sql.Append(GetSalesFilterListQuery(filterMode, filterIds, "CASE ItemTypeId WHEN 0 THEN ItemId END"));
            sql.Append(GetSalesTranxFilter(tranxType));
            if (staffId >= 0) sql.Append("AND StaffId = {2} ");
            if (transactorId >= 0) sql.Append("AND TransactorId = {3} ");
            if (pointOfSaleId >= 0) sql.Append("AND PointOfSaleId = {4} ");
            if (storeId >= 0) sql.Append("AND StoreId = {5} ");
            if (typeId >= 0) sql.Append("AND ItemType = {6} ");
            if (transactorsOnly) sql.Append("AND TransactorId > 0 ");
            sql.Append("ORDER BY EnteredOn");
            return Shared.DataContext.ExecuteQuery<Sale>(sql.ToString(), from, to, staffId, transactorId, pointOfSaleId, storeId, typeId).ToList();
        }

        /// <summary>
        /// Wholesale lines of vw_Wholesales, filtered as GetAllSales.
        /// </summary>
        public static List<Wholesale> GetWholesales(DateTime from, DateTime to, SalesFilterList by, List<int> items, int staffId, int transactorId,
            int posId, int storeId, SalesTranx salesTranx)
        {
            var sql = new StringBuilder("SELECT * FROM vw_Wholesales WHERE (EnteredOn BETWEEN {0} AND {1}) ");
            sql.Append(GetSalesFilterListQuery(by, items, "ItemId"));
            sql.Append(GetSalesTranxFilter(salesTranx));
            if (staffId >= 0) sql.Append("AND StaffId = {2} ");
            if (transactorId >= 0) sql.Append("AND TransactorId = {3} ");
            if (posId >= 0) sql.Append("AND PointOfSaleId = {4} ");
            if (storeId >= 0) sql.Append("AND StoreId = {5} ");
            sql.Append("ORDER BY EnteredOn");
            return Shared.DataContext.ExecuteQuery<Wholesale>(sql.ToString(), from, to, staffId, transactorId, posId, storeId).ToList();
        }

        /// <summary>
        /// Supplied product lines of vw_ProductSupplies; a negative id turns its filter off.
        /// </summary>
        public static List<ProductSupply> GetSuppliedProducts(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int staffId, int transactorId, int storeId)
        {
            var sql = new StringBuilder("SELECT * FROM vw_ProductSupplies WHERE (EnteredOn BETWEEN {0} AND {1}) ");
            sql.Append(GetSalesFilterListQuery(filterMode, filterIds, "ProductId"));
            if (staffId >= 0) sql.Append("AND StaffId = {2} ");
            if (transactorId >= 0) sql.Append("AND TransactorId = {3} ");
            if (storeId >= 0) sql.Append("AND StoreId = {4} ");
            sql.Append("ORDER BY EnteredOn");
            return Shared.DataContext.ExecuteQuery<ProductSupply>(sql.ToString(), from, to, staffId, transactorId, storeId).ToList();
        }

        /// <summary>
        /// Supply invoices of vw_Supplies; the product filter keeps the invoices holding a product
        /// of the list (vw_ProductSupplies by ReceiptNo).
        /// </summary>
        public static List<SupplyView> GetSupplies(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int staffId, int transactorId, int storeId)
        {
            var sql = new StringBuilder("SELECT * FROM vw_Supplies WHERE (EnteredOn BETWEEN {0} AND {1}) ");
            var products = GetSalesFilterListQuery(filterMode, filterIds, "ProductId");
            if (!string.IsNullOrEmpty(products))
                sql.Append("AND ReceiptNo IN (SELECT ReceiptNo FROM vw_ProductSupplies WHERE ProductId > 0 " + products + ") ");
            if (staffId >= 0) sql.Append("AND StaffId = {2} ");
            if (transactorId >= 0) sql.Append("AND TransactorId = {3} ");
            if (storeId >= 0) sql.Append("AND StoreId = {4} ");
            sql.Append("ORDER BY EnteredOn");
            return Shared.DataContext.ExecuteQuery<SupplyView>(sql.ToString(), from, to, staffId, transactorId, storeId).ToList();
        }

        /// <summary>
        /// Incentives, one row each from their lines (vw_IncentiveItems, Value the sum of the
        /// lines), that hold lines matching the filters of GetIncentiveItems.
        /// </summary>
        public static List<IncentiveView> GetIncentives(DateTime from, DateTime to, SalesFilterList filterMode, List<int> filterIds, int staffId, int transactorId, int storeId, int typeId)
        {
            var sql = new StringBuilder("SELECT IncentiveId AS Id, MAX(No) AS No, MAX(EnteredBy) AS EnteredBy, MAX(EnteredOn) AS EnteredOn, MAX(Remarks) AS Remarks, " +
                "MAX(Staff) AS Staff, MAX(Store) AS Store, MAX(Transactor) AS Transactor, SUM(Value) AS Value FROM vw_IncentiveItems " +
                "WHERE IncentiveId IN (SELECT IncentiveId FROM vw_IncentiveItems WHERE (EnteredOn BETWEEN {0} AND {1}) ");
            sql.Append(GetSalesFilterListQuery(filterMode, filterIds, "ItemId"));
            if (staffId >= 0) sql.Append("AND StaffId = {2} ");
            if (transactorId >= 0) sql.Append("AND TransactorId = {3} ");
            if (storeId >= 0) sql.Append("AND StoreId = {4} ");
            if (typeId >= 0) sql.Append("AND StocksTypeId = {5} ");
            sql.Append(") GROUP BY IncentiveId ORDER BY MAX(EnteredOn)");
            return Shared.DataContext.ExecuteQuery<IncentiveView>(sql.ToString(), from, to, staffId, transactorId, storeId, typeId).ToList();
        }

        /// <summary>
        /// Refund requests of vw_Refunds; username is who entered them (empty for all), the mode (an
        /// amount-mode index: 1 less, 2 equal, 3 greater) compares Net with amount, hasCash keeps those paid in cash.
        /// </summary>
        public static List<RefundView> GetRefunds(DateTime from, DateTime to, string username, int statusId, StockReportModes mode, decimal amount, bool hasCash)
        {
            var sql = new StringBuilder("SELECT * FROM vw_Refunds WHERE (EnteredOn BETWEEN {0} AND {1}) ");
            if (!string.IsNullOrEmpty(username)) sql.Append("AND EnteredBy = {2} ");
            if (statusId >= 0) sql.Append("AND StatusId = {3} ");
            switch (mode)
            {
                case StockReportModes.TotalLessThan: sql.Append("AND Net < {4} "); break;
                case StockReportModes.TotalEqualTo: sql.Append("AND Net = {4} "); break;
                case StockReportModes.TotalGreaterThan: sql.Append("AND Net > {4} "); break;
            }
            if (hasCash) sql.Append("AND CashPaid > 0 ");
            sql.Append("ORDER BY EnteredOn");
            return Shared.DataContext.ExecuteQuery<RefundView>(sql.ToString(), from, to.Date.AddDays(1).AddSeconds(-1), username ?? string.Empty, statusId, amount).ToList();
        }

        /// <summary>
        /// Presale transactions of vw_PresaleTransactions; a negative staff id lists all staff.
        /// </summary>
        public static List<PresaleTransaction> GetPresaleTransactions(DateTime from, DateTime to, int staffId)
        {
            var sql = "SELECT * FROM vw_PresaleTransactions WHERE (EnteredOn BETWEEN {0} AND {1}) " + (staffId >= 0 ? "AND StaffId = {2} " : "") + "ORDER BY EnteredOn";
            return Shared.DataContext.ExecuteQuery<PresaleTransaction>(sql, from, to.Date.AddDays(1).AddSeconds(-1), staffId).ToList();
        }
    }
}
