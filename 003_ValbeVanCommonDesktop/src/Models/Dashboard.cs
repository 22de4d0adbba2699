/*
 * Holds dashboard figures: daily counts, expense and sales series, monthly sales and stock values.
 * The parameterless constructor seeds each list with one default entry and leaves the stock values
 * at zero. The full constructor stores the series as given and scales the stock totals.
 */
using System;
using System.Collections.Generic;

namespace ValbeVan.Common.Desktop.Models
{
    public class Dashboard
    {
        public Dashboard() {
            DailyTransactionCount = new List<TranxCount>()
            {
                new TranxCount(),
            };
            DailyExpenses = new List<SalesTotal>
            {
                new SalesTotal()
            };
            DailySales = new List<SalesTotal>
            {
                new SalesTotal()
            };
            MonthlySales = new List<SalesTotal>
            {
                new SalesTotal()
            };

        }


        public Dashboard(DateTime date, List<TranxCount> dailyTransactionCount,
            List<SalesTotal> dailyExpenses, List<SalesTotal> dailySales,
            List<SalesTotal> monthlySales, StockTotal stockTotal)
        {
            Date = date;
            DailyTransactionCount = dailyTransactionCount;
            DailyExpenses = dailyExpenses;
            DailySales = dailySales;
            MonthlySales = monthlySales;

            // Divides by one million and rounds to two places with the default banker's rounding:
            // 12,345,678 gives 12.35 and 1,005,000 gives 1.00. A null stockTotal throws here.
            CurrentStockValue = Math.Round(stockTotal.Current / 1000000, 2);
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

        /// <summary>
        /// Starts at one million while MinMonthlySales starts at 0; both stay settable after
        /// construction.
        /// </summary>
        public decimal MaxMonthlySales { get; set; } = 1000000;

    }
}
