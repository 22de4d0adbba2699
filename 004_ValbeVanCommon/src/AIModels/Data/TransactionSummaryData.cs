/*
 * Builds a grouped summary of transactions in a date window from one aggregate SQL query. Key
 * selects the grouping columns through GetKeys, while StartDate, EndDate and GetDateClause come
 * from the base class and supply the WHERE filter. LoadFromDb stores the rows in Data and returns
 * the same instance. Each Item derives totals, averages and percentages from its summed columns
 * whenever they are read.
 */
using Newtonsoft.Json;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Database;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValbeVan.Common.AIModels.Data
{
    public class TransactionSummaryData : AbstractBusinessInsightDataWhithDate<TransactionSummaryData>
    {
        public TransactionSummaryData(TransactionSummaryKeys key, DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null) : base(startDate, endDate, currentDate)
        {
            this.Key = key;
        }

        /// <summary>
        /// Passes endDate as currentDate as well, so both are null when endDate is omitted.
        /// </summary>
        public static TransactionSummaryData Create(TransactionSummaryKeys key, DateTime startDate, DateTime? endDate = null)
        {
            return new TransactionSummaryData(key, startDate, endDate, endDate);
        }

        public TransactionSummaryKeys Key { get; set; }

        /// <summary>
        /// Null until LoadFromDb runs; each later call replaces it with the new rows.
        /// </summary>
        public List<Item> Data { get; set; }
        
        /// <summary>
        /// Selects the key columns as Id and Description, a row count, sums of Amount, Cash and
        /// each payment column, and the first and last EnteredOn. It groups by the same key
        /// columns, so each Id and Description pair yields one row.
        /// </summary>
        public override async Task<TransactionSummaryData> LoadFromDb(IDataContext db)
        {
            var keys = GetKeys(Key);
            string sqlScript = $@"
            SELECT  
                {keys.SelectClause},
                COUNT(1) AS TotalCount,
                SUM(Amount) AS TotalAmount, 
                SUM(Cash) AS TotalCash, 
                SUM(CashPayment) AS CashPayment, 
                SUM(ChequePayment) AS ChequePayment, 
                SUM(CardPayment) AS CardPayment, 
                SUM(CreditPayment) AS CreditPayment, 
                SUM(BankPayment) AS BankPayment, 
                SUM(WebPayment) AS WebPayment, 
                MIN(EnteredOn) AS StartDate, 
                MAX(EnteredOn) AS EndDate 
            FROM RPTTransactions 
            WHERE {GetDateClause("EnteredOn", StartDate, EndDate)}
            GROUP BY {keys.GroupByClause};
            ";

            var result = await db.QueryAsync<Item>(sqlScript);

            Data = result;

            // Returns this so the load can follow Create in one expression.
            return this;
        }

        /// <summary>
        /// Any Key other than Outlet, Transactor or Staff falls to the type columns.
        /// </summary>
        private static GetKeysResult GetKeys(TransactionSummaryKeys key)
        {
            switch (key)
            {
                case TransactionSummaryKeys.Outlet:
                    return new GetKeysResult
                    {
                        SelectClause = "PointOfSaleId AS Id, PointOfSale AS Description",
                        GroupByClause = "PointOfSaleId, PointOfSale"
                    };
                case TransactionSummaryKeys.Transactor:
                    return new GetKeysResult
                    {
                        SelectClause = "TransactorId AS Id, Transactor AS Description",
                        GroupByClause = "TransactorId, Transactor"
                    };
                case TransactionSummaryKeys.Staff:
                    return new GetKeysResult
                    {
                        SelectClause = "StaffId AS Id, Staff AS Description",
                        GroupByClause = "StaffId, Staff"
                    };
                default:
                    return new GetKeysResult
                    {
                        SelectClause = "TypeId AS Id, Type AS Description",
                        GroupByClause = "TypeId, Type"
                    };
            }
        }


        /// <summary>
        /// StartDate and EndDate here are the first and last EnteredOn within the group, not the
        /// requested window.
        /// </summary>
        public class Item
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

            //Computed
            public decimal TotalCashAmount => CashPayment;
            /// <summary>
            /// Digital payments sum card, bank and web; non-cash payments add cheque and credit to
            /// those and leave out cash.
            /// </summary>
            public decimal TotalDigitalPayments => CardPayment + BankPayment + WebPayment;
            public decimal TotalNonCashPayments => ChequePayment + CardPayment + CreditPayment + BankPayment + WebPayment;
            /// <summary>
            /// A zero count gives 0; a TotalAmount of 1500 over 3 rows gives 500.
            /// </summary>
            public decimal AverageTransactionValue => TotalCount > 0 ? TotalAmount / TotalCount : 0;
            /// <summary>
            /// Percentages give 0 unless TotalAmount is positive, and the cash figure is
            /// CashPayment, not TotalCash: 300 of 1200 gives 25.
            /// </summary>
            public decimal CashPercentage => TotalAmount > 0 ? (TotalCashAmount / TotalAmount) * 100 : 0;
            public decimal DigitalPaymentPercentage => TotalAmount > 0 ? (TotalDigitalPayments / TotalAmount) * 100 : 0;
            public decimal NonCashPercentage => TotalAmount > 0 ? (TotalNonCashPayments / TotalAmount) * 100 : 0;
            public decimal AverageTicket => TotalAmount / TotalCount;
        }
    }
}
