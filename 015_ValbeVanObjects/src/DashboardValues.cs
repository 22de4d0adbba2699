/*
 * Data shapes for a dashboard: counts and money totals keyed by an Id, a stock summary, and a
 * Dashboard that gathers them for one date. SalesTotal keeps a nullable amount and reads null as
 * zero. The full Dashboard constructor stores the stock values in millions, rounded to two
 * decimals. The empty constructor fills each list with a single blank entry, so those lists start
 * with one item rather than none.
 */
using System;
using System.Collections.Generic;

namespace ValbeVan.Objects
{
    public class TranxCount
    {
        public string Id { get; set; }

        public int Value { get; set; }
    }

    public class SalesTotal
    {
        public int IndexNo { get; set; }

        public string Id { get; set; }

        public decimal? NValue { get; set; }

        public decimal Value
        {
            // A null amount reads as 0, so a total with no underlying value still adds up.
            get { return NValue.GetValueOrDefault(); }
            set { NValue = value; }
        }
    }

    public class StockTotal
    {
        public int Count { get; set; }

        public decimal Projected { get; set; }

        public decimal Current { get; set; }

        public decimal EstimatedProfit
        {
            // For example, Projected 1500 and Current 1200 give 300.
            get { return Projected - Current; }
        }
    }

    public class Dashboard
    {
        /// <summary>
        /// Defaults to one million; MinMonthlySales defaults to zero.
        /// </summary>
        public decimal MaxMonthlySales { get; set; } = 1000000;

        public Dashboard()
        {
            DailyTransactionCount = new List<TranxCount> { new TranxCount() };
            DailyExpenses = new List<SalesTotal> { new SalesTotal() };
            DailySales = new List<SalesTotal> { new SalesTotal() };
            MonthlySales = new List<SalesTotal> { new SalesTotal() };
        }

        public Dashboard(DateTime date, List<TranxCount> dailyTransactionCount, List<SalesTotal> dailyExpenses, List<SalesTotal> dailySales, List<SalesTotal> monthlySales, StockTotal stockTotal)
        {
            Date = date;
            DailyTransactionCount = dailyTransactionCount;
            DailyExpenses = dailyExpenses;
            DailySales = dailySales;
            MonthlySales = monthlySales;
            // stockTotal must not be null. The value is scaled to millions and rounded with
            // Math.Round's default to-even rule, so 12,345,678 becomes 12.35.
            CurrentStockValue = Math.Round(stockTotal.Current / 1000000 ,2);
            ProjectedStockValue = Math.Round(stockTotal.Projected / 1000000, 2);
        }

        public DateTime Date { get; private set; }

        public List<TranxCount> DailyTransactionCount { get; private set; }

        public List<SalesTotal> DailyExpenses { get; private set; }

        

        public List<SalesTotal> DailySales { get; private set; }

        public List<SalesTotal> MonthlySales { get; private set; }

        public decimal CurrentStockValue { get; private set; }

        public decimal ProjectedStockValue { get; private set; }

        public decimal MinMonthlySales { get; set; }
    }
}
