namespace ValbeVan.Common.AIModels.Data
{
    using ValbeVan.Common.Abstractions;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Base for insight data sets that fill themselves from the database through LoadFromDb.
    /// </summary>
    public abstract class AbstractBusinessInsightData<T>
    : IBusinessInsightData<T>
    {
        /// <summary>
        /// Loads business insight data from the database.
        /// </summary>
        public abstract Task<T> LoadFromDb(IDataContext db);

        /// <summary>
        /// Constructor for the AbstractBusinessInsightData class.
        /// </summary>
        /// <param name="date">The date associated with the insight data</param>
        protected AbstractBusinessInsightData(DateTime date)
        {
            // For date-range subclasses, this holds the start date.
            this.Date = date;
        }

        /// <summary>
        /// The date associated with the insight data
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Builds an inclusive start and exclusive next-day end filter. For example, a 5 Mar start
        /// with no end date gives col &gt;= '05-Mar…' AND col &lt; '06-Mar…', which covers exactly
        /// one day.
        /// </summary>
        protected static string GetDateClause(string dateColumnName, DateTime startDate, DateTime? endDate = null)
        => FormattableString.Invariant($"{dateColumnName} >= '{startDate:dd-MMM-yyy}' AND {dateColumnName} < '{(endDate ?? startDate).AddDays(1):dd-MMM-yyy}'");
    }

    /// <summary>
    /// When endDate is omitted, EndDate equals StartDate and the range is a single day.
    /// </summary>
    public abstract class AbstractBusinessInsightDataWhithDate<T>(DateTime startDate, DateTime? endDate = null, DateTime? currentDate = null)
    : AbstractBusinessInsightData<T>(startDate)
    {
        /// <summary>
        /// Represents the start date of various business insight data.
        /// </summary>
        public DateTime StartDate { get; set; } = startDate;
        /// <summary>
        /// Represents the end date of various business insight data.
        /// </summary>
        public DateTime EndDate { get; set; } = endDate ?? startDate;
    }
}
