namespace ValbeVan.Common.AIModels.Data
{
    using ValbeVan.Common.Abstractions;
    using ValbeVan.Common.Enums;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Ledger totals for each account over StartDate..EndDate, with one breakdown entry per journal
    /// type.
    /// </summary>
    public class AccountSummaryData : AbstractBusinessInsightDataWhithDate<AccountSummaryData>
    {
        /// <summary>
        /// Initializes a new instance of AccountSummaryData
        /// </summary>
        public AccountSummaryData(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null)
        : base(startDate, endDate, currentDate)
        {
        }

        /// <summary>
        /// Factory method to create a new AccountSummaryData instance.
        /// </summary>
        public static AccountSummaryData Create(
        DateTime startDate, DateTime? endDate = null)
        => new(startDate, endDate, endDate);

        /// <summary>
        /// Replaces Data on this instance and returns the same instance so the call can be chained
        /// after Create.
        /// </summary>
        public override async Task<AccountSummaryData> LoadFromDb(IDataContext db)
        {
            // @EndDate is EndDate plus one day and is used with "<", so the whole end day is
            // included. For example, 1 Mar to 31 Mar selects Date >= 1 Mar and Date < 1 Apr.
            // Balances are credit minus debit, so a positive value means a credit balance. The
            // opening balance sums every ledger row before @StartDate. An account with no rows
            // inside the range returns nothing, even if it has an opening balance. The query
            // returns one row per account and journal type, and that row's ClosingBalance adds
            // only that type's movement to the opening balance.
            var sql = FormattableString.Invariant($@"
            DECLARE @StartDate DATETIME = '{this.StartDate:dd-MMM-yyy}';   -- report start date
            DECLARE @EndDate   DATETIME = '{this.EndDate.AddDays(1):dd-MMM-yyy}';  -- exclusive upper bound

            ;WITH LedgerBase AS
            (
                SELECT
                    AccountId,
                    Account AS Description,
                    NominalId,
                    Nominal,
                    AccountHeadId,
                    AccountHead,
                    TypeId,
                    Type,
                    Date,
                    ISNULL(Credit, 0) AS Credit,
                    ISNULL(Debit, 0) AS Debit
                FROM vw_Ledgers 
                WHERE Date >= @StartDate AND Date < @EndDate
            )
            , Opening AS
            (
                SELECT
                    AccountId,
                    SUM(ISNULL(Credit, 0) - ISNULL(Debit, 0)) AS OpeningBalance
                FROM vw_Ledgers
                WHERE Date < @StartDate
                GROUP BY AccountId
            )
            , Daily AS
            (
                SELECT
                    AccountId,
                    TypeId,
                    SUM(Credit) AS TotalCredit,
                    SUM(Debit)  AS TotalDebit
                FROM LedgerBase
                GROUP BY AccountId, TypeId
            )
            SELECT
                lb.AccountId,
                MAX(lb.Description)   AS Description,
                MAX(lb.NominalId)     AS NominalId,
                MAX(lb.Nominal)       AS Nominal,
                MAX(lb.AccountHeadId) AS AccountHeadId,
                MAX(lb.AccountHead)   AS AccountHead,
                lb.TypeId,
                MAX(lb.Type)          AS TransactionType,

                ISNULL(o.OpeningBalance, 0) AS OpeningBalance,
                ISNULL(d.TotalCredit, 0)    AS TotalCredit,
                ISNULL(d.TotalDebit, 0)     AS TotalDebit,

                CAST(ISNULL(o.OpeningBalance, 0) 
                    + (ISNULL(d.TotalCredit, 0) - ISNULL(d.TotalDebit, 0)) AS money) AS ClosingBalance,

                MIN(Date) AS ItemStartDate,
                MAX(Date) AS ItemEndDate
            FROM LedgerBase lb
            LEFT JOIN Opening o ON lb.AccountId = o.AccountId
            INNER JOIN Daily d   ON lb.AccountId = d.AccountId AND lb.TypeId = d.TypeId
            GROUP BY lb.AccountId, lb.TypeId, o.OpeningBalance, d.TotalCredit, d.TotalDebit
            ORDER BY lb.AccountId;
            ");

            // Each row returned is one (AccountId, TypeId) pair.
            var list = await db.QueryAsync<TransactionTypeItem>(sql);
            // Distinct keeps the order in which ids first appear, so Data follows the query's
            // ORDER BY AccountId.
            var ids = list.Select(x => x.AccountId).Distinct().ToList();
            // Every id comes from list, so each group has at least one row and Item.Create does
            // not return null here.
            this.Data = ids.Select(id => Item.Create(
                            list.Where(x => x.AccountId == id)
                                )).ToList();
            return this;
        }

        public List<Item> Data { get; set; }

        public class Item
        {
            /// <summary>
            /// Unique identifier for the account
            /// </summary>
            public int AccountId { get; set; }

            /// <summary>
            /// Description of the account
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Unique identifier for the nominal
            /// </summary>
            public int NominalId { get; set; }
            /// <summary>
            /// Name of the nominal
            /// </summary>
            public string Nominal { get; set; }

            /// <summary>
            /// Unique identifier for the account head
            /// </summary>
            public int AccountHeadId { get; set; }
            /// <summary>
            /// Name of the account head
            /// </summary>
            public string AccountHead { get; set; }

            /// <summary>
            /// The balance at the start of the period (before any transactions)
            /// </summary>
            public decimal OpeningBalance { get; set; }

            /// <summary>
            /// Total credit transactions for the period
            /// </summary>
            public decimal TotalCredit { get; set; }

            /// <summary>
            /// Total debit transactions for the period
            /// </summary>
            public decimal TotalDebit { get; set; }

            /// <summary>
            /// The balance at the end of the period (final balance)
            /// </summary>
            public decimal ClosingBalance { get; set; }

            /// <summary>
            /// Start Date of the transactions
            /// </summary>
            public DateTime ItemStartDate { get; set; }

            /// <summary>
            /// End Date of the transactions
            /// </summary>
            public DateTime ItemEndDate { get; set; }

            /// <summary>
            /// This is a fixed default and is not filled by the query.
            /// </summary>
            public string Currency { get; set; } = "NGN";

            /// <summary>
            /// Net movement for the period (credit - debit)
            /// </summary>
            public decimal NetMovement => this.TotalCredit - this.TotalDebit;

            /// <summary>
            /// Absolute balance value regardless of type (Active/Liability)
            /// </summary>
            public decimal AbsoluteBalance => Math.Abs(ClosingBalance);

            /// <summary>
            /// Account balance type (Debit/Credit)
            /// </summary>
            public string BalanceType => this.ClosingBalance >= 0 ? "Credit" : "Debit";

            /// <summary>
            /// Activity level - total transaction volume
            /// </summary>
            public decimal ActivityLevel => this.TotalCredit + this.TotalDebit;

            /// <summary>
            /// Credit ratio as percentage of total activity
            /// </summary>
            public decimal CreditRatio => this.ActivityLevel > 0 ? (this.TotalCredit / this.ActivityLevel) * 100 : 0;

            /// <summary>
            /// Debit ratio as percentage of total activity
            /// </summary>
            public decimal DebitRatio => this.ActivityLevel > 0 ? (this.TotalDebit / this.ActivityLevel) * 100 : 0;

            /// <summary>
            /// Indicates if there was significant activity in this period
            /// </summary>
            public bool HasSignificantActivity => this.ActivityLevel > 1000;

            /// <summary>
            /// Indicates if the net movement is neutral (close to zero)
            /// </summary>
            public bool IsBalanced => Math.Abs(this.NetMovement) < 0.01m;

            /// <summary>
            /// One entry per journal type found for the account, holding that type's own credit and
            /// debit.
            /// </summary>
            public List<SummaryItem> Items { get; set; }

            /// <summary>
            /// Factory method to create a new Item instance with calculated data
            /// </summary>
            public static Item Create(
                IEnumerable<TransactionTypeItem> accountItems)
            {
                // An empty or null group gives null instead of an Item with zero totals.
                if (accountItems == null || !accountItems.Any())
                    return null;

                // Header fields, OpeningBalance and the item dates are copied from the first row
                // only. Credit and debit totals are summed across all rows, and ClosingBalance adds
                // their difference to OpeningBalance.
                var first = accountItems.First();

                return new Item
                {
                    AccountId = first.AccountId,
                    Description = first.Description,
                    NominalId = first.NominalId,
                    Nominal = first.Nominal,
                    AccountHeadId = first.AccountHeadId,
                    AccountHead = first.AccountHead,
                    OpeningBalance = first.OpeningBalance,
                    TotalCredit = accountItems.Sum(x => x.TotalCredit),
                    TotalDebit = accountItems.Sum(x => x.TotalDebit),
                    ClosingBalance = first.OpeningBalance
                        + accountItems.Sum(x => x.TotalCredit) - accountItems.Sum(x => x.TotalDebit),
                    ItemStartDate = first.ItemStartDate,
                    ItemEndDate = first.ItemEndDate,
                    Items = [.. accountItems.Select(x => SummaryItem.Create(
                        x.TypeId, 
                        x.TransactionType, 
                        x.TotalCredit,
                        x.TotalDebit
                        ))]
                };
            }
        }

        /// <summary>
        /// This adds the per-type columns so a query row can map directly onto it. Item.Create
        /// folds several of these into one Item.
        /// </summary>
        public class TransactionTypeItem : Item
        {
            public JournalTypes TypeId { get; set; }
            public string TransactionType { get; set; }
        }

        /// <summary>
        /// A credit and debit pair for a single journal type within an account.
        /// </summary>
        public class SummaryItem
        {
            public JournalTypes Id { get; set; }
            public string Description { get; set; }
            public decimal Credit { get; set; }
            public decimal Debit { get; set; }

            public static SummaryItem Create(
                JournalTypes id,
                string description,
                decimal credit,
                decimal debit)
            {
                return new()
                {
                    Id = id,
                    Description = description,
                    Credit = credit,
                    Debit = debit
                };
            }
        }
    }
}
