using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// An extra WHERE condition on column (a product id) for the chosen filter; empty when no
        /// ids are given.
        /// </summary>
        public static string GetSalesFilterListQuery(SalesFilterList filterMode, List<int> filterIds, string column)
        {
            if (filterIds == null || filterIds.Count == 0)
                return string.Empty;

            var ids = string.Join(",", filterIds);
            switch (filterMode)
            {
                case SalesFilterList.Category:
                    return $" AND ({column} IN (SELECT ProductId FROM Products WHERE CategoryId IN ({ids}))) ";
                case SalesFilterList.Department:
                    return $" AND ({column} IN (SELECT ProductId FROM Products WHERE CategoryId IN (SELECT CategoryId FROM Categories WHERE DepartmentId IN ({ids})))) ";
                case SalesFilterList.Manufacturer:
                    return $" AND ({column} IN (SELECT ProductId FROM Products WHERE ManufacturerId IN ({ids}))) ";
                case SalesFilterList.Store:
                case SalesFilterList.Outlets:
                    return $" AND (StoreId IN ({ids})) ";
                case SalesFilterList.Transactor:
                    return $" AND (TransactorId IN ({ids})) ";
                default:
                    return $" AND ({column} IN ({ids})) ";
            }
        }

        /// <summary>
        /// Sets the closing date that the closing-stock views value the stock at; the date goes in
        /// as the query's first parameter ({0}).
        /// </summary>
        public static string GetUpdateClosingCostSql(DateTime date)
        {
            return "EXEC dbo.UpdateClosingDate {0};";
        }

        /// <summary>
        /// The rows of the Streaks table decide which sales and products these reports show while
        /// the streak is on. How they were chosen is not in the first commit, and it is not
        /// written here: the streak reports stop with this exception.
        /// </summary>
        private static void UpdateStreak(StoreDataContext db, DateTime from, DateTime to, int streak)
        {
            throw new NotSupportedException("Streak reports are not available.");
        }

        private static void UpdateStreak(StoreDataContext db, int streak)
        {
            throw new NotSupportedException("Streak reports are not available.");
        }
    }
}
