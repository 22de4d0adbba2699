/*
 * Holds the per-outlet summary figures that make up an AI insights report: transactions by type
 * and by staff, department sales, refunds, accounts, stock activity and levels, expiry, stock age,
 * adjustments, pricing, loyalty and suspicious activity. Most classes are plain property bags.
 * Their ratios are computed on read from the stored totals, and each division is guarded so that a
 * zero denominator yields 0. AIInsightsData.Create gathers one object per section, builds the
 * stock age section from the raw oldest-stock list, and then scores the whole report once through
 * CalculateHealthScore. GetTopInsights later reads the same sections to produce short text lines
 * in a fixed priority order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.AIModels;

// Transaction Summary Model
public class TransactionSummaryInsight
{
    public string Id { get; set; }
    public JournalTypes TransactionType { get; set; }
    public string Description { get; set; }
    public int TotalCount { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal TotalCash { get; set; }
    public decimal CashPayment { get; set; }
    public decimal ChequePayment { get; set; }
    public decimal CardPayment { get; set; }
    public decimal CreditPayment { get; set; }
    public decimal BankPayment { get; set; }
    public decimal WebPayment { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    // Calculated Properties
    public decimal TotalCashAmount => CashPayment;
    /// <summary>
    /// Digital counts card, bank and web only. Cheque and credit are left out here but are included
    /// in TotalNonCashPayments below.
    /// </summary>
    public decimal TotalDigitalPayments => CardPayment + BankPayment + WebPayment;
    public decimal TotalNonCashPayments => ChequePayment + CardPayment + CreditPayment + BankPayment + WebPayment;
    /// <summary>
    /// A TotalCount of zero or less yields 0 instead of dividing. For example, TotalAmount 900 over
    /// TotalCount 12 gives 75.
    /// </summary>
    public decimal AverageTransactionValue => TotalCount > 0 ? TotalAmount / TotalCount : 0;
    /// <summary>
    /// Each percentage divides by TotalAmount rather than by the sum of the payment fields, so they
    /// add to 100 only when those fields sum to TotalAmount. Example: TotalAmount 2000 with
    /// CashPayment 500 and card 300, bank 200 and web 100 gives CashPercentage 25 and
    /// DigitalPaymentPercentage 30.
    /// </summary>
    public decimal CashPercentage => TotalAmount > 0
        ? (TotalCashAmount / TotalAmount) * 100 : 0;
    public decimal DigitalPaymentPercentage => TotalAmount > 0
        ? (TotalDigitalPayments / TotalAmount) * 100 : 0;
    public decimal NonCashPercentage => TotalAmount > 0
        ? (TotalNonCashPayments / TotalAmount) * 100 : 0;
    /// <summary>
    /// Computed exactly as AverageTransactionValue is, so the two always return equal values.
    /// </summary>
    public decimal AverageTicket => TotalCount > 0 ? TotalAmount / TotalCount : 0;
}

// Sales Summary Model
public class SalesSummaryInsight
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
    public SalesReportItemType ItemTypeId { get; set; }
}

// Refund Summary Model
public class RefundSummaryInsight
{
    /// <summary>
    /// RefundRate compares completed value with total value and returns 0 unless both are positive.
    /// For example, 150 completed out of 1000 total gives 15. This is the rate that the health
    /// score and the top insights read.
    /// </summary>
    public int TotalRefundCount { get; set; }
    public decimal TotalRefundValue { get; set; }
    public int ApprovedRefundCount { get; set; }
    public decimal ApprovedRefundValue { get; set; }
    public int CompletedRefundCount { get; set; }
    public decimal CompletedRefundValue { get; set; }
    public int PendingRefundCount { get; set; }
    public decimal PendingRefundValue { get; set; }
    public int RejectedRefundCount { get; set; }
    public decimal RejectedRefundValue { get; set; }
    public int SuspectedRefundCount { get; set; }
    public decimal SuspectedRefundValue { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    // Calculated Properties
    public decimal RefundRate => TotalRefundValue > 0 && CompletedRefundValue > 0
        ? (CompletedRefundValue / TotalRefundValue) * 100 : 0;

    /// <summary>
    /// The int count is cast to decimal before dividing so that integer division does not truncate
    /// the ratio: 3 approved out of 8 refunds gives 37.5 rather than 0.
    /// </summary>
    public decimal ApprovalRate => TotalRefundCount > 0
        ? (decimal)ApprovedRefundCount / TotalRefundCount * 100 : 0;

    public decimal RejectionRate => TotalRefundCount > 0
        ? (decimal)RejectedRefundCount / TotalRefundCount * 100 : 0;

    /// <summary>
    /// Measured against approved refunds rather than all refunds, so it shows how many approvals
    /// went on to completion. No approvals yields 0.
    /// </summary>
    public decimal CompletionRate => ApprovedRefundCount > 0
        ? (decimal)CompletedRefundCount / ApprovedRefundCount * 100 : 0;
}

// Account Summary Model
public class AccountSummaryInsight
{
    public int AccountId { get; set; }
    public string Description { get; set; }
    public int NominalId { get; set; }
    public string Nominal { get; set; }
    public int AccountHeadId { get; set; }
    public string AccountHead { get; set; }
    public decimal OpeningBalance { get; set; }
    public decimal TotalCredit { get; set; }
    public decimal TotalDebit { get; set; }
    public decimal ClosingBalance { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Set by default unless a caller overrides it; no calculation in this class reads it.
    /// </summary>
    public string Currency { get; set; } = "NGN"; // Default currency

    // Calculated Properties
    public decimal NetMovement => TotalCredit - TotalDebit;
    /// <summary>
    /// NetMovement is credits minus debits, so 300 credit and 700 debit give -400. AbsoluteBalance
    /// only drops the sign of the closing balance.
    /// </summary>
    public decimal AbsoluteBalance => Math.Abs(ClosingBalance);
    /// <summary>
    /// Zero counts as Credit, because only a negative closing balance becomes Debit.
    /// </summary>
    public string BalanceType => ClosingBalance >= 0 ? "Credit" : "Debit";

    // Financial Health Indicators
    public decimal ActivityLevel => TotalCredit + TotalDebit;
    /// <summary>
    /// Both ratios share ActivityLevel as their denominator, so whenever there is activity they sum
    /// to 100: 300 credit and 700 debit give 30 and 70.
    /// </summary>
    public decimal CreditRatio => ActivityLevel > 0 ? (TotalCredit / ActivityLevel) * 100 : 0;
    public decimal DebitRatio => ActivityLevel > 0 ? (TotalDebit / ActivityLevel) * 100 : 0;

    // Business Intelligence Flags
    public bool HasSignificantActivity => ActivityLevel > 1000m;
    /// <summary>
    /// HasSignificantActivity needs credits plus debits above 1000. IsBalanced checks the net
    /// movement in the period, not the closing balance, and treats anything under 0.01 either way
    /// as zero.
    /// </summary>
    public bool IsBalanced => Math.Abs(NetMovement) < 0.01m;
}

/// <summary>
/// Carries the stock movement totals for one stock type. Balance and TurnoverRate are stored as
/// supplied and are not derived here from the in and out totals.
/// </summary>
public class StockActivitySummaryInsight
{
    public StockTypes Type { get; set; }
    public string Description { get; set; }
    public int Count { get; set; }
    public decimal TotalStockIn { get; set; }
    public decimal TotalStockInValue { get; set; }
    public decimal TotalStockOut { get; set; }
    public decimal TotalStockOutValue { get; set; }
    public decimal Balance { get; set; }
    public decimal BalanceValue { get; set; }
    public decimal TurnoverRate { get; set; }
    public int ProductCount { get; set; }
}

public class StockSummaryInsight
{
    public int ProductCount { get; set; }
    public int ProductWithStocksCount { get; set; }
    public decimal ProductWithStocksValue { get; set; }
    public int OutOfStockItemsCount { get; set; }
    public decimal OutOfStockItemsValue { get; set; }
    public int NegativeStockItemsCount { get; set; }
    public decimal NegativeStockItemsValue { get; set; }
    public int BelowReorderLevelCount { get; set; }
    public decimal BelowReorderLevelValue { get; set; }
    public decimal EstimatedLostSales { get; set; }
    public int TotalCount { get; set; }
    public decimal TotalValue { get; set; }
    public decimal TotalProjectValue { get; set; }
    public decimal TotalEstimatedProfit { get; set; }
}

public class ExpiryInformationInsight
{
    public int ExpiringItemsCount { get; set; }
    public int ExpiredItemsCount { get; set; }
    public decimal ExpiringItemsValue { get; set; }
    public decimal ExpiredItemsValue { get; set; }
    /// <summary>
    /// Stays at 90 days unless the figures are built with a different window.
    /// </summary>
    public int ExpiryThresholdDays { get; set; } = 90;
}

public class StockAgeSummaryInsight
{
    public int AverageStockAge { get; set; }
    public int MaxStockAge { get; set; }
    public List<StockAgeItemInsight> OldestStocks { get; set; }

    /// <summary>
    /// Takes both summary ages from the first item of the list, so the result depends on which row
    /// comes first. A null or empty list gives 0 for both, and OldestStocks keeps whatever was
    /// passed, including null.
    /// </summary>
    public static StockAgeSummaryInsight Create(List<StockAgeItemInsight> oldestStocks)
    {
        return new()
        {
            AverageStockAge = oldestStocks?.FirstOrDefault()?.AverageStockAge ?? 0,
            MaxStockAge = oldestStocks?.FirstOrDefault()?.MaxStockAge ?? 0,
            OldestStocks = oldestStocks
        };
    }
}

public class StockAgeItemInsight
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public string ProductUId { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public decimal CostPrice { get; set; }
    public decimal SellingPrice { get; set; }
    public decimal QuantityLeft { get; set; }
    /// <summary>
    /// Valued at cost price, not selling price: 12 units at a cost of 250 give 3000.
    /// </summary>
    public decimal QuantityLeftValue => QuantityLeft * CostPrice;
    public DateTime SupplyDate { get; set; }
    public DateTime CurrentDate { get; set; }
    public int Days { get; set; }
    public int AverageStockAge { get; set; }
    public int MaxStockAge { get; set; }
}

public class StockAdjustmentsSummaryInsight
{
    public int TotalAdjustmentCount { get; set; }
    public int InAdjustmentCount { get; set; }
    public int OutAdjustmentCount { get; set; }
    public decimal TotalAdjustmentValue { get; set; }
    public decimal InAdjustmentValue { get; set; }
    public decimal OutAdjustmentValue { get; set; }
    /// <summary>
    /// Both lists start empty, so readers can enumerate them without a null check unless a caller
    /// assigns null.
    /// </summary>
    public List<ExpensiveAdjustmentItem> MostExpensiveAdjustmentIns { get; set; } = [];
    public List<ExpensiveAdjustmentItem> MostExpensiveAdjustmentOuts { get; set; } = [];
}

public class ExpensiveAdjustmentItem
{
    public string ProductId { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public int StockTypeId { get; set; }
    public string StockType { get; set; }
    public decimal Value { get; set; }
    public string Reason { get; set; }
    public DateTime Date { get; set; }
    public string Staff { get; set; }
}

public class ProductPricingSummaryInsight
{
    public int ProductsBelowRecommendedPriceCount { get; set; }
    public int ProductsWithZeroProfitCount { get; set; }
    public int ProductsWithNegativeProfitCount { get; set; }
    public decimal ExpectedAverageProfitMargin { get; set; }
    public decimal ActualAverageProfitMargin { get; set; }
}

public class LoyaltySummaryInsight
{
    public int ActiveLoyaltyMembersCount { get; set; }
    public int NewMembersCount { get; set; }
    public int CouponIssuedCount { get; set; }
    public decimal CouponIssuedTotalValue { get; set; }
    public decimal CouponIssuedAverageValue { get; set; }
    public int CouponRedeemedCount { get; set; }
    public decimal CouponRedeemedTotalValue { get; set; }
    public decimal CouponRedeemedAverageValue { get; set; }
    public int SalesTransactionCount { get; set; }
    public decimal SalesTransactionTotalAmount { get; set; }
    public int UnregisteredCustomerSalesTransactionCount { get; set; }
    public decimal UnregisteredCustomerSalesTransactionTotalAmount { get; set; }
    public DateTime ReportDate { get; set; }
    /// <summary>
    /// Divides in double and converts the result to decimal. For example, 15 unregistered out of 60
    /// sales gives 25, and no sales gives 0.
    /// </summary>
    public decimal PercentageOfSalesToUnregisteredCustomers =>
       (decimal)(SalesTransactionCount > 0 ? (double)UnregisteredCustomerSalesTransactionCount /
            SalesTransactionCount * 100 : 0);
}

public class SuspiciousTransactionsSummaryInsight
{
    public int NonSequentialTransactionCount { get; set; }
    public int FlaggedTransactionsCount { get; set; }
    public int SelfApprovedRefundCount { get; set; }
    public decimal TotalSuspiciousAmount { get; set; }
}

public class PricingManipulationSummaryInsight
{
    public int ProductsWithTemporaryPriceChanges { get; set; }
    public int ProductsWithMultipleDailyChanges { get; set; }
    public decimal AveragePriceChangeFrequency { get; set; }
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<PriceManipulationItem> SuspiciousPriceChanges { get; set; } = [];
}

public class PriceManipulationItem
{
    public string ProductName { get; set; }
    public decimal OldPrice { get; set; }
    public decimal NewPrice { get; set; }
    public DateTime ChangeDate { get; set; }
    public string ChangedBy { get; set; }
    public string ChangeReason { get; set; }
    public decimal PriceChangePercentage { get; set; }
}

public class AIInsightsData
{
    /// <summary>
    /// Defaults to the local time at construction; Create overwrites it with the date passed in.
    /// </summary>
    public DateTime Date { get; set; } = DateTime.Now;

    public int OutletId { get; set; }
    public string OutletName { get; set; }
    public string BusinessId { get; set; }
    public string BusinessName { get; set; }

    /// <summary>
    /// Every section defaults to a non-null empty object, but Create replaces each one with its
    /// argument exactly as given.
    /// </summary>
    public List<TransactionSummaryInsight> TransactionSummariesByType { get; set; } = [];
    public List<TransactionSummaryInsight> TransactionSummariesByStaff { get; set; } = [];
    public List<SalesSummaryInsight> SalesSummaryByDepartment { get; set; } = [];
    public RefundSummaryInsight RefundSummary { get; set; } = new();
    public List<AccountSummaryInsight> AccountSummaries { get; set; } = [];
    public List<StockActivitySummaryInsight> StockActivitySummaries { get; set; } = [];
    public StockSummaryInsight StockSummary { get; set; } = new();
    public ExpiryInformationInsight ExpirySummary { get; set; } = new();
    public StockAgeSummaryInsight StockAgeSummary { get; set; } = new();
    public StockAdjustmentsSummaryInsight StockAdjustmentsSummary { get; set; } = new();
    public ProductPricingSummaryInsight ProductPricingSummary { get; set; } = new();
    public LoyaltySummaryInsight LoyaltySummary { get; set; } = new();
    public SuspiciousTransactionsSummaryInsight SuspiciousTransactionsSummary { get; set; } = new();
    public PricingManipulationSummaryInsight PricingManipulationSummary { get; set; } = new();

    // Aggregated business insights
    public decimal TotalBusinessValue =>
        TransactionSummariesByType.Sum(t => t.TotalAmount);
    /// <summary>
    /// These totals are recomputed on every read and are summed from the by-type list only; the
    /// by-staff list does not contribute.
    /// </summary>
    public int TotalTransactionCount =>
        TransactionSummariesByType.Sum(t => t.TotalCount);
    public decimal TotalInventoryValue =>
        StockActivitySummaries.Sum(s => s.BalanceValue);
    /// <summary>
    /// Stored rather than computed on read. Only Create sets it, so changing sections afterwards
    /// leaves the old score until it is set again.
    /// </summary>
    public decimal OverallHealthScore { get; set; }

    /// <summary>
    /// Starts from 100 and subtracts four capped penalties, then writes the result to
    /// OverallHealthScore and returns it. Each check reads through a null-conditional, and
    /// comparing a null result with a number is false, so a missing section costs nothing. The caps
    /// total 70, so the score stays between 30 and 100. Example: 3 expired items cost 6, 4
    /// out-of-stock items cost 6, 6 flagged transactions cost 30 capped at 25, and a 14 percent
    /// refund rate costs 8, leaving 55.
    /// </summary>
    private decimal CalculateHealthScore()
    {
        decimal score = 100;

        // Deduct points for various issues
        if (ExpirySummary?.ExpiredItemsCount > 0)
            score -= Math.Min(20, ExpirySummary.ExpiredItemsCount * 2);

        if (StockSummary?.OutOfStockItemsCount > 0)
            score -= Math.Min(15, StockSummary.OutOfStockItemsCount * 1.5m);

        if (SuspiciousTransactionsSummary?.FlaggedTransactionsCount > 0)
            score -= Math.Min(25, SuspiciousTransactionsSummary.FlaggedTransactionsCount * 5);

        // Only the part of RefundRate above 10 is penalised, at two points per percentage point:
        // 13 percent costs 6, and 15 percent or more reaches the cap of 10.
        if (RefundSummary?.RefundRate > 10)
            score -= Math.Min(10, (RefundSummary.RefundRate - 10) * 2);

        OverallHealthScore = Math.Max(0, score);
        return OverallHealthScore;
    }

    /// <summary>
    /// Adds one line for each condition that holds, in the fixed order shown, then keeps the first
    /// count of them, so the later checks drop out first when many apply. A count of zero or less
    /// returns an empty list.
    /// </summary>
    public List<string> GetTopInsights(int count = 5)
    {
        var insights = new List<string>();

        // Add top insights
        if (TotalTransactionCount > 0)
            insights.Add($"Processed {TotalTransactionCount:N0} transactions worth {TotalBusinessValue:C}");

        if (ExpirySummary.ExpiredItemsCount > 0)
            insights.Add($"{ExpirySummary.ExpiredItemsCount} products have expired - Review inventory management");

        if (StockSummary.OutOfStockItemsCount > 0)
            insights.Add($"{StockSummary.OutOfStockItemsCount} products are out of stock - Reorder immediately");

        if (SuspiciousTransactionsSummary.FlaggedTransactionsCount > 0)
            insights.Add($"{SuspiciousTransactionsSummary.FlaggedTransactionsCount} suspicious transactions detected - Review security");

        if (StockAdjustmentsSummary.TotalAdjustmentCount > 0)
            insights.Add($"{StockAdjustmentsSummary.TotalAdjustmentCount} stock adjustments made - Monitor for accuracy");

        // Uses a 5 percent threshold, lower than the 10 percent at which the health score starts
        // deducting. A rate between the two is reported without lowering the score.
        if (RefundSummary.RefundRate > 5)
            insights.Add($"Refund rate is {RefundSummary.RefundRate:F1}% - Consider quality improvements");

        return [.. insights.Take(count)];
    }

    /// <summary>
    /// Builds the whole report in one call. Every argument is assigned directly except
    /// oldestStocks, which is turned into a StockAgeSummaryInsight. The health score is computed
    /// last because it reads the expiry, stock, suspicious-transaction and refund sections assigned
    /// just before.
    /// </summary>
    public static AIInsightsData Create(DateTime date, int outletId, string outletName, string businessId, string businessName, List<TransactionSummaryInsight> transactionSummariesByType, List<TransactionSummaryInsight> transactionSummariesByStaff, List<SalesSummaryInsight> salesSummary, RefundSummaryInsight refundSummary, List<AccountSummaryInsight> accountSummaries, List<StockActivitySummaryInsight> stockActivitySummary, StockSummaryInsight stockSummary, ExpiryInformationInsight expiryInformation, List<StockAgeItemInsight> oldestStocks, StockAdjustmentsSummaryInsight stockAdjustmentsSummary, ProductPricingSummaryInsight pricingProfitabilityAlerts, LoyaltySummaryInsight loyaltySummary, SuspiciousTransactionsSummaryInsight suspiciousTransactionsSummary, PricingManipulationSummaryInsight pricingManipulationSummary)
    {
        var instance = new AIInsightsData
        {
            Date = date,
            OutletId = outletId,
            OutletName = outletName,
            BusinessId = businessId,
            BusinessName = businessName,
            TransactionSummariesByType = transactionSummariesByType,
            TransactionSummariesByStaff = transactionSummariesByStaff,
            SalesSummaryByDepartment = salesSummary,
            RefundSummary = refundSummary,
            AccountSummaries = accountSummaries,
            StockActivitySummaries = stockActivitySummary,
            StockSummary = stockSummary,
            ExpirySummary = expiryInformation,
            StockAgeSummary = StockAgeSummaryInsight.Create(oldestStocks),
            StockAdjustmentsSummary = stockAdjustmentsSummary,
            ProductPricingSummary = pricingProfitabilityAlerts,
            LoyaltySummary = loyaltySummary,
            SuspiciousTransactionsSummary = suspiciousTransactionsSummary,
            PricingManipulationSummary = pricingManipulationSummary
        };

        // CalculateHealthScore already stores the score, so assigning its return value again
        // leaves the same number.
        instance.OverallHealthScore = instance.CalculateHealthScore();
        return instance;
    }
}
