/*
 * Packages six risk data sets (expiry, stock age, stock adjustments, product pricing, suspicious
 * transactions and pricing manipulation) with the index, date, currency, title and summary that
 * the base insight keeps. The constructor or Create stores them in read-only properties.
 * GenerateInputPrompt then builds one anonymous object with a section for each area, each holding
 * a fixed Description string and selected figures, and passes it to the base Serialize method.
 * List entries are cut down to a few fields each. All six objects, and the Data members it reads,
 * must be non-null when the prompt is generated, or member access throws NullReferenceException.
 */
namespace ValbeVan.Common.AIModels.Insights
{
    using ValbeVan.Common.AIModels.Data;
    using System;
    using System.Linq;

    /// <summary>
    /// Represents a Risk insight with all required data for analysis and generation.
    /// </summary>
    public class RiskInsight
    : AbstractBusinessInsight
    {
        /// <summary>
        /// Passes index, date, currency, title and summary to the base constructor and stores the
        /// six data objects as given. Nothing is checked or loaded here, so any loading of those
        /// objects has to finish before GenerateInputPrompt runs.
        /// </summary>
        public RiskInsight(
        int index,
        DateTime date,
        char currency,
        ExpiryInformationData expiry,
        StockAgeSummaryData stockAge,
        StockAdjustmentsSummaryData stockAdjustments,
        ProductPricingSummaryData productPricing,
        SuspiciousTransactionsSummaryData suspiciousTransactions,
        PricingManipulationSummaryData pricingManipulation,
        string title = "Risk Insight",
        string summary = "Analysis of business risks including expiry, stock age, adjustments, pricing, and suspicious transactions")
        : base(index, date, currency, title, summary)
        {
            // The prompt reads four counts and values through Expiry.Data, so a null Data only
            // fails at prompt time, not here.
            this.Expiry = expiry;
            // Unlike the other sections, the prompt reads AverageStockAge, MaxStockAge and
            // OldestStocks directly from this object rather than through a Data member. Each entry
            // keeps only its description, supply date, quantity left and that quantity's value.
            this.StockAge = stockAge;
            // The prompt uses six in/out/total counts and values from Data, plus the
            // MostExpensiveAdjustmentIns and MostExpensiveAdjustmentOuts lists. Each of those
            // lists is reduced to description, value and staff.
            this.StockAdjustments = stockAdjustments;
            // Only five Data figures go into the prompt: three product counts and the expected and
            // actual average profit margins.
            this.ProductPricing = productPricing;
            // The prompt includes the flagged count and each pair's receipt number, amount, staff,
            // date and entry time for both the base and the suspect transaction.
            this.SuspiciousTransactions = suspiciousTransactions;
            // Only ProductsWithMultipleDailyChanges is sent to the prompt, as a bare number. The
            // SuspiciousPriceChanges list and the other counts are not included.
            this.PricingManipulation = pricingManipulation;
        }

        /// <summary>
        /// Factory method to create a new RiskInsight instance.
        /// </summary>
        public static RiskInsight Create(
        int index,
        DateTime date,
        char currency,
        ExpiryInformationData expiry,
        StockAgeSummaryData stockAge,
        StockAdjustmentsSummaryData stockAdjustments,
        ProductPricingSummaryData productPricing,
        SuspiciousTransactionsSummaryData suspiciousTransactions,
        PricingManipulationSummaryData pricingManipulation)
        {
            // Always uses the constructor's default title and summary, so callers that need other
            // text must call the constructor directly. Arguments are forwarded in the
            // constructor's order.
            return new RiskInsight(index, date, currency, expiry, stockAge, stockAdjustments, productPricing, suspiciousTransactions, pricingManipulation);
        }

        /// <summary>
        /// Expiry information analysis data
        /// </summary>
        public ExpiryInformationData Expiry { get; }
        /// <summary>
        /// Stock age analysis data
        /// </summary>
        public StockAgeSummaryData StockAge { get; }
        /// <summary>
        /// Stock adjustments analysis data
        /// </summary>
        public StockAdjustmentsSummaryData StockAdjustments { get; }
        /// <summary>
        /// Product pricing analysis data
        /// </summary>
        public ProductPricingSummaryData ProductPricing { get; }
        /// <summary>
        /// Suspicious transactions analysis data
        /// </summary>
        public SuspiciousTransactionsSummaryData SuspiciousTransactions { get; }

        /// <summary>
        /// Pricing manipulation analysis data
        /// </summary>
        public PricingManipulationSummaryData PricingManipulation { get; }

        /// <summary>
        /// Generates the input prompt for AI analysis based on Risk data.
        /// </summary>
        public override string GenerateInputPrompt()
        => this.Serialize(new
        {
            Expiry = new
            {
                Description = "Summary of expiry information showing the number of products that are expired or about to expire",
                ExpiringItemsCount = this.Expiry.Data.ExpiringItemsCount,
                ExpiredItemsCount = this.Expiry.Data.ExpiredItemsCount,
                ExpiringItemsValue = this.Expiry.Data.ExpiringItemsValue,
                ExpiredItemsValue = this.Expiry.Data.ExpiredItemsValue
            },
            StockAge = new
            {
                Description = "Summary of age of stocks showing the number of products that are old and may be at risk of obsolescence",
                AverageStockAge = this.StockAge.AverageStockAge,
                MaxStockAge = this.StockAge.MaxStockAge,
                OldestStockAges = this.StockAge.OldestStocks.Select(x => new
                {
                    x.Description,
                    x.SupplyDate,
                    x.QuantityLeft,
                    x.QuantityLeftValue
                })
            },
            StockAdjustment = new
            {
                Description = "Summary of stock adjustments showing the number of stock adjustments that have been made and the value of those adjustments",
                TotalAdjustmentCount = this.StockAdjustments.Data.TotalAdjustmentCount,
                TotalAdjustmentValue = this.StockAdjustments.Data.TotalAdjustmentValue,
                InAdjustmentCount = this.StockAdjustments.Data.InAdjustmentCount,
                InAdjustmentValue = this.StockAdjustments.Data.InAdjustmentValue,
                OutAdjustmentCount = this.StockAdjustments.Data.OutAdjustmentCount,
                OutAdjustmentValue = this.StockAdjustments.Data.OutAdjustmentValue,
                MostExpensiveStockInAdjustmentValues = this.StockAdjustments.MostExpensiveAdjustmentIns.Select(x => new
                {
                    x.Description,
                    x.Value,
                    x.Staff
                }),
                MostExpensiveStockOutAdjustmentValues = this.StockAdjustments.MostExpensiveAdjustmentOuts.Select(x => new
                {
                    x.Description,
                    x.Value,
                    x.Staff
                })
            },
            ProductPricing = new
            {
                Description = "Summary of product pricing showing the number of products that are priced above the recommended retail price and the potential profitability risk associated with those products",
                ProductsBelowRecommendedPriceCount = this.ProductPricing.Data.ProductsBelowRecommendedPriceCount,
                ProductsWithZeroProfitCount = this.ProductPricing.Data.ProductsWithZeroProfitCount,
                ProductsWithNegativeProfitCount = this.ProductPricing.Data.ProductsWithNegativeProfitCount,
                ExpectedAverageProfitMargin = this.ProductPricing.Data.ExpectedAverageProfitMargin,
                ActualAverageProfitMargin = this.ProductPricing.Data.ActualAverageProfitMargin
            },
            SuspiciousTransactions = new
            {
                Description = "Summary of suspicious transactions showing the number of transactions that are flagged as suspicious and the potential risk associated with those transactions",
                SuspiciousTransactionCount = this.SuspiciousTransactions.SuspiciousTransactionCount,
                SuspiciousTransactions = this.SuspiciousTransactions.SuspiciousTransactions.Select(x => new
                {
                            x.BaseReceiptNo,
                            x.BaseAmount,
                            x.BaseStaff,
                            x.BaseDate,
                            x.BaseEnteredOn,
                            x.SuspectReceiptNo,
                            x.SuspectAmount,
                            x.SuspectStaff,
                            x.SuspectDate,
                            x.SuspectEnteredOn
                        })
            },
            PricingManipulation = this.PricingManipulation.ProductsWithMultipleDailyChanges
        });
    }
}
