/*
 * Builds report SQL as text, runs it against the database and returns typed rows for transfer
 * summaries, invoice items, payroll adjustments, item sales per customer and coupon statistics.
 * The transfer summary fills one query template whose column, grouping, ordering, filter and join
 * slots are chosen from the summary key, and it bounds the date range inclusively at both ends.
 * The payroll and customer-sales queries add one day to the end date and compare with "<", so the
 * whole last day is counted. Invoice items and coupon stats take their SQL from SqlFactory and run
 * it through the generic repository, while the others open a connection from Shared.Connection and
 * map rows with Dapper.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using Dapper;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// Groups transfer lines entered between from and to by the chosen key, summing quantity,
        /// gross, discount and net, with each group's first and last entry time as StartDate and
        /// EndDate; an outletId of zero or more limits rows to that destination, and a negative one
        /// keeps every destination.
        /// </summary>
        public static List<OutletTransferSummary> GetTransferSummary(DateTime from, DateTime to, ListItem summaryKey, int outletId)
        {
            using (var dc = Shared.DataContext)
            {
                SaleSummaryKeyType summaryKeyType = (SaleSummaryKeyType)summaryKey.GroupId;
                // The date and outlet filters are formatted in here, leaving five slots for the
                // switch: {0} selected columns, {1} GROUP BY list, {2} ORDER BY column, {3} an
                // extra WHERE condition and {4} joins after the view name; each branch passes all
                // five, because string.Format throws FormatException when a slot has no argument.
                string query =
                "SELECT {0}, SUM(Quantity) AS Quantity, SUM(Gross) AS Gross, " +
                "SUM(Discount) AS Discount, SUM(Net) AS Net, MIN(EnteredOn) AS StartDate, " +
                "MAX(EnteredOn) AS EndDate " +
                "FROM vw_OutletTransferItems {4} " +
                string.Format("WHERE (EnteredOn >= '{0:dd/MMM/yyy HH:mm}') AND (EnteredOn <= '{1:dd/MMM/yyy HH:mm}') ", from, to) +
                (outletId >= 0 ? string.Format("AND (DestinationId = {0})", outletId) : string.Empty) +
                " {3} " +
                "GROUP BY {1} " +
                "ORDER BY {2};";

                switch (summaryKeyType)
                {
                    // Each branch aliases its key columns as Id and Description, the names the
                    // result rows are mapped onto, and repeats the same expressions without
                    // aliases in the GROUP BY slot.
                    case SaleSummaryKeyType.ItemId:
                        switch ((SalesSummaryKeys)summaryKey.Id)
                        {
                            case SalesSummaryKeys.Category:
                                query = string.Format(query, "CategoryId AS Id, Category AS Description", "CategoryId, Category", "Description", "", "");
                                break;
                            case SalesSummaryKeys.Manufacturer:
                                query = string.Format(query, "ManufacturerId AS Id, Manufacturer AS Description", "ManufacturerId, Manufacturer", "Description", "", "");
                                break;
                            case SalesSummaryKeys.ItemName:
                                query = string.Format(query, "ProductId AS Id, Description", "ProductId, Description", "Description", "", "");
                                break;
                            case SalesSummaryKeys.DestinationOutlet:
                                query = string.Format(query, "DestinationId AS Id, DestinationOutlet AS Description", "DestinationId, DestinationOutlet", "Description", "", "");
                                break;
                            case SalesSummaryKeys.TransferTo:
                                query = string.Format(query, "TransactorId AS Id, Transactor AS Description", "TransactorId, Transactor", "Description", "", "");
                                break;
                            case SalesSummaryKeys.ConfirmedBy:
                                query = string.Format(query, "StaffId AS Id, Staff AS Description", "StaffId, Staff", "Description", "", "");
                                break;
                            case SalesSummaryKeys.StockRemain:
                                query = string.Format(query, "StoreId AS Id, Store AS Description", "StoreId, Store", "Description", "", "");
                                break;
                            case SalesSummaryKeys.Date:
                                // Style 120 renders the date as yyyy-mm-dd in ten characters, and
                                // removing the dashes leaves a yyyymmdd integer, so ordering by Id
                                // sorts days in calendar order rather than by their day-name text.
                                query = string.Format(query, "CAST(REPLACE(CONVERT(varchar(10), EnteredOn, 120), '-', '') AS int) AS Id, FORMAT(EnteredOn, 'dddd dd MMMM yyyy') AS Description", "CAST(REPLACE(CONVERT(varchar(10), EnteredOn, 120), '-', '') AS int), FORMAT(EnteredOn, 'dddd dd MMMM yyyy')", "Id", "", "");
                                break;
                            case SalesSummaryKeys.Week:
                                // The week number is zero-padded to two digits before the year is
                                // prefixed, so week 7 becomes "07" and the resulting yyyyww
                                // integer sorts weeks of one year before those of the next.
                                query = string.Format(query, "CAST(CONCAT(DATEPART(YEAR, EnteredOn), RIGHT(CONCAT('0', DATEPART(WEEK, EnteredOn)), 2)) AS int) AS Id, CONCAT('Week ', DATEPART(WEEK, EnteredOn), ' in ', DATEPART(YEAR, EnteredOn)) AS Description", "CAST(CONCAT(DATEPART(year, EnteredOn), RIGHT(CONCAT('0', DATEPART(week, EnteredOn)), 2)) AS int), CONCAT('Week ', DATEPART(WEEK, EnteredOn), ' in ', DATEPART(YEAR, EnteredOn))", "Id", "", "");
                                break;
                            case SalesSummaryKeys.Month:
                                // Cutting style 120 to seven characters keeps only yyyy-mm, giving
                                // a yyyymm integer that orders months chronologically.
                                query = string.Format(query, "CAST(REPLACE(CONVERT(varchar(7), EnteredOn, 120), '-', '') AS int) AS Id, FORMAT(EnteredOn, 'MMMM yyyy') AS Description", "CAST(REPLACE(CONVERT(varchar(7), EnteredOn, 120), '-', '') AS int), FORMAT(EnteredOn, 'MMMM yyyy')", "Id", "", "");
                                break;
                            default:
                                // Any key value not matched above, including a department key,
                                // groups by department.
                                query = string.Format(query, "DepartmentId AS Id, Department AS Description", "DepartmentId, Department", "Description", "", "");
                                break;
                        }
                        break;
                    case SaleSummaryKeyType.TagId:
                        // Tag summaries join each transferred product to its tag items and keep
                        // only items of the tag whose id is summaryKey.Id; the condition starts
                        // with AND because it follows the WHERE clause.
                        query = string.Format(query, "CustomTagItems.Id, CustomTagItems.Description", "CustomTagItems.Id, CustomTagItems.Description", "Description", string.Format(" AND CustomTagItems.TagId = {0} ", summaryKey.Id),
                            " INNER JOIN ProductTags ON vw_OutletTransferItems.ProductId = ProductTags.ProductId INNER JOIN CustomTagItems ON ProductTags.TagItemId = CustomTagItems.Id ");
                        break;
                }

                // ExecuteQuery maps result columns by name onto OutletTransferSummary properties.
                return dc.ExecuteQuery<OutletTransferSummary>(query).ToList();
            }
        }

        /// <summary>
        /// Uses SqlFactory's invoice-item query for the given invoice and store, passing 0 as its
        /// third argument, and runs it through the generic repository.
        /// </summary>
        public static List<InvoiceItemView> GetInvoiceItems(int invoiceId, int currentStoreId)
        {
            var rep = Shared.GetGenericRepository();
            var query = SqlFactory.GetInvoiceItems(invoiceId, currentStoreId, 0);
            return rep.GetList<InvoiceItemView>(query);
        }

        public static List<PayrollAdjustmentView> GetPayrollAdjustments(DateTime from, DateTime to, int staffId)
        {
            // The connection is not opened here; Dapper opens a closed connection for the query
            // and closes it again afterwards.
            var connection = new SqlConnection(Shared.Connection);

            // The format keeps only the date, so from starts at midnight, and the next day's
            // midnight with "<" covers every time on the to day.
            StringBuilder query = new StringBuilder("SELECT * FROM vw_PayrollAdjustments " +
            string.Format("WHERE Date >= '{0:dd/MMM/yyy}' AND Date < '{1:dd/MMM/yyy}' ", from, to.AddDays(1)));

            // A staffId of zero or less returns adjustments for all staff.
            if (staffId > 0)
            {
                query.Append(string.Format("AND StaffId = {0}", staffId));
            }

            var res = connection.Query<PayrollAdjustmentView>(query.ToString());
            return res.ToList();

        }

        /// <summary>
        /// Sums sales per item and customer for item types 0 and 1 over whole days from..to;
        /// AvgPrice is the plain average of line prices, not weighted by quantity.
        /// </summary>
        public static List<ItemSummaryByCustomerItem> GetItemSalesByTransactorSummary(DateTime from, DateTime to)
        {
            SqlConnection connection = new SqlConnection(Shared.Connection);
            string query = string.Format(@"
            SELECT 
	            ItemId, Code, Description, TransactorId, Transactor, SUM(Quantity) AS TotalQuantity, 
	            Unit, AVG(Price) AS AvgPrice, SUM(Gross) AS TotalGross, SUM(Discount) AS TotalDiscount, 
	            SUM(Net) AS TotalNet, SUM(TotalCost) AS TotalCost, SUM(Profit) AS TotalProfit
            FROM vw_Sales
            WHERE ItemTypeId IN (0,1) AND EnteredOn >= '{0:dd/MMM/yyy}' AND EnteredOn < '{1:dd/MMM/yyy}' 
            GROUP BY ItemId, Code, Description, TransactorId, Transactor, Unit
            ORDER BY Description", from, to.AddDays(1));

            return connection.Query<ItemSummaryByCustomerItem>(query).ToList();
        }

        /// <summary>
        /// Coupon statistics come from SqlFactory's script for the date range, run through the
        /// generic repository.
        /// </summary>
        public static List<CouponStats> GetLoyaltyStats(DateTime from, DateTime to)
        {
            var rep = Shared.GetGenericRepository();
            var query = SqlFactory.GetCouponStatsScript(from,to);
            return rep.GetList<CouponStats>(query);
        }
    }
}
