/*
 * Summarises pricing across all active products from a single query over vw_Products, reading
 * their current state; the date only goes to the base constructor.
 */
using Clear.Common;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common;

namespace ValbeVan.Common.AIModels.Data
{
    public class ProductPricingSummaryData : AbstractBusinessInsightData<ProductPricingSummaryData>
    {
        public ProductPricingSummaryData(DateTime date) : base(date) { }

        public static ProductPricingSummaryData Create(DateTime date)
        {
            return new ProductPricingSummaryData(date);
        }

        public Summary Data { get; set; }

        /// <summary>
        /// A product counts as below recommended price when its Margin is less than its Markup.
        /// Zero and negative profit are counted separately. Both averages are cast to money, which
        /// keeps four decimal places.
        /// </summary>
        public override async Task<ProductPricingSummaryData> LoadFromDb(IDataContext db)
        {
            var sql = @"
            SELECT
                ProductsBelowRecommendedPriceCount = SUM(CASE WHEN (Margin < Markup) THEN 1 ELSE 0 END),
                ProductsWithZeroProfitCount = SUM(CASE WHEN Profit = 0 THEN 1 ELSE 0 END),
                ProductsWithNegativeProfitCount = SUM(CASE WHEN Profit < 0 THEN 1 ELSE 0 END),
                ExpectedAverageProfitMargin = CAST(AVG(Markup) AS money),
                ActualAverageProfitMargin = CAST(AVG(Margin) AS money)
            FROM vw_Products
            WHERE Active = 1;
            ";

            this.Data = await db.QueryFirstOfDefaultAsync<Summary>(sql);
            return this;
        }

        public sealed class Summary
        {
            public int ProductsBelowRecommendedPriceCount { get; set; }
            public int ProductsWithZeroProfitCount { get; set; }
            public int ProductsWithNegativeProfitCount { get; set; }
            /// <summary>
            /// The average Markup over active products, set against the actual average Margin
            /// below.
            /// </summary>
            public decimal ExpectedAverageProfitMargin { get; set; }
            public decimal ActualAverageProfitMargin { get; set; }
        }
    }
}
