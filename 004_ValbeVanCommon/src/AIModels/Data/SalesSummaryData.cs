/*
 * Loads per-department sales totals for a date range from the sales view into Data. A caller
 * builds an instance with Create or the constructor, then awaits LoadFromDb, which fills Data and
 * returns the same object so the call can be chained.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Common.AIModels.Data
{
    public class SalesSummaryData : AbstractBusinessInsightDataWhithDate<SalesSummaryData>
    {
        public SalesSummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null) : base(startDate, endDate, currentDate){}

        /// <summary>
        /// Passes endDate to the base constructor both as the end date and as the current date.
        /// </summary>
        public static SalesSummaryData Create(DateTime startDate, DateTime? endDate = null)
        {
            return new SalesSummaryData(startDate, endDate, endDate);
        }

        public SalesSummaryKeys Key { get; set; }
        public List<Item> Data { get; set; }

        public override async Task<SalesSummaryData> LoadFromDb(IDataContext db)
        {
            // Rows are grouped by department, so each Item holds one department's summed quantity
            // and money columns. The row filter on EnteredOn comes from GetDateClause.
            string sql = $@"
            SELECT
                DepartmentId, Department, SUM(Quantity) AS Quantity, 
                SUM(Gross) AS Gross, SUM(Discount) AS Discount, SUM(Net) AS Net, 
                SUM(TotalCost) AS TotalCost, SUM(Profit) AS Profit, MIN(EnteredOn) AS StartDate,
                MAX(EnteredOn) AS EndDate, MIN(ItemTypeId) AS ItemTypeId
            FROM dbo.vw_Sales
            WHERE {GetDateClause("EnteredOn", this.StartDate, this.EndDate)}
            GROUP BY DepartmentId, Department
            ";

            this.Data = await db.QueryAsync<Item>(sql);

            return this;
        }

        /// <summary>
        /// Holds one department's totals. StartDate and EndDate are the earliest and latest
        /// EnteredOn among that department's rows, not the bounds that were requested.
        /// </summary>
        public class Item
        {
            public int Id { get; set; }
            public string Department { get; set; }
            public int Quantity { get; set; }
            public decimal Gross { get; set; }
            public decimal Discount { get; set; }
            public decimal Net { get; set; }
            public decimal TotalCost { get; set; }
            public decimal Profit { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }

            /// <summary>
            /// Filled from MIN(ItemTypeId), so a department whose rows have mixed item types
            /// reports the lowest id.
            /// </summary>
            public SalesReportItemType ItemTypeId { get; set; }
        }
    }
}
