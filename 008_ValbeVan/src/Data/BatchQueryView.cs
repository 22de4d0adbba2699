/*
 * Read-only row for one queued sync item: the stored query, its outlet, the target object and
 * function, and retry state. Three computed properties turn that state into flags and display
 * text.
 */
namespace ValbeVan.Data
{
    using System;
    using ValbeVan.Common.Enums;
    public sealed class BatchQueryView
    {
        public int Id { get; set; }
        public string Query { get; set; }
        public DateTime Date { get; set; }
        public int OutletId { get; set; }
        public string Outlet { get; set; }
        public int? OutletActive { get; set; }
        public SyncObject Type { get; set; }
        public int ObjectId { get; set; }
        public SyncFunctions Function { get; set; }
        public string Ref { get; set; }
        public SyncPayloadType PayloadType { get; set; }
        public SyncTarget Target { get; set; }
        public int RetryCount { get; set; }
        public string LastError { get; set; }
        /// <summary>
        /// An item counts as attempted once RetryCount is above zero, so at 0 this reports false.
        /// </summary>
        public bool Attempted { get { return RetryCount > 0; } }
        public bool HasError { get { return !string.IsNullOrEmpty(LastError); } }
        /// <summary>
        /// Trims long errors for display. A 250-character LastError becomes its first 100
        /// characters plus "..." (103 in all), 100 or fewer characters pass through unchanged, and
        /// null or empty gives an empty string.
        /// </summary>
        public string LastErrorShort
        {
            get
            {
                if (string.IsNullOrEmpty(LastError))
                {
                    return string.Empty;
                }
                else
                {
                    return LastError.Length > 100 ? LastError.Substring(0, 100) + "..." : LastError;
                }
            }
        }
    }
}
