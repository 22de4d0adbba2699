/*
 * Builds the customer prompt by copying the loyalty summary's coupon counts, totals and averages,
 * and its sales transaction figures, into one object with fixed key names, then passes it to the
 * base Serialize. Nothing is calculated here: the averages arrive ready-made from the summary.
 */
namespace ValbeVan.Common.AIModels.Insights
{
    using System;
    using ValbeVan.Common.AIModels.Data;


    public class CustomerInsight : AbstractBusinessInsight
    {
        /// <summary>
        /// The title and summary defaults are forwarded to the base constructor with index, date
        /// and currency, and Create relies on those defaults.
        /// </summary>
        public CustomerInsight(
            int index,
            DateTime date, 
            char currency,
            LoyaltySummaryData customerData,
            string title = "Customer Insight", 
            string summary = "Analysis of customer loyalty, coupons, and sales patterns") : base(index, date, currency, title, summary)
        {
            CustomerData = customerData;
        }

        public static CustomerInsight Create(
            int index, 
            DateTime date, 
            char currency,
            LoyaltySummaryData customerData)
        {
            return new CustomerInsight(index, date, currency, customerData);
        }

        public LoyaltySummaryData CustomerData { get; }

        public override string GenerateInputPrompt()
        {
            // Sales with a coupon are taken from SalesTransactionCount and its total amount, and
            // sales without one from the unregistered-customer figures. Every field reads
            // CustomerData.Data, so a null summary or Data throws here.
            var loyaltyData = new
            {
                summary = $"Summary of customer loyalty showing the number of loyal customers and the potential risk associated with those customers",
                coupons_issued = CustomerData.Data.CouponIssuedCount,
                coupons_issued_value = CustomerData.Data.CouponIssuedTotalValue,
                coupons_issued_average = CustomerData.Data.CouponIssuedAverageValue,
                coupons_redeemed = CustomerData.Data.CouponRedeemedCount,
                coupons_redeemed_value = CustomerData.Data.CouponRedeemedTotalValue,
                coupons_redeemed_average = CustomerData.Data.CouponRedeemedAverageValue,
                sales_coupon = CustomerData.Data.SalesTransactionCount,
                sales_coupon_value = CustomerData.Data.SalesTransactionTotalAmount,
                sales_no_coupon = CustomerData.Data.UnregisteredCustomerSalesTransactionCount,
                sales_no_coupon_value = CustomerData.Data.UnregisteredCustomerSalesTransactionTotalAmount
            };
            return Serialize(loyaltyData);
        }
    }
}
