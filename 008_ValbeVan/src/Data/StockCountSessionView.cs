using System;

using ValbeVan.Enums;
namespace ValbeVan.Data
{
    /// <summary>
    /// Stock count session at a store, optionally limited to one location and a selection of
    /// products.
    /// </summary>
    public sealed class StockCountSessionView
    {
        public int Id { get; set; } // Id (Primary key)
        public int StoreId { get; set; } // StoreId (Primary key)
        public string Store { get; set; } // Store (Primary key) (length: 50)
        public string Description { get; set; } // Description (Primary key)
        public DateTime StartDate { get; set; } // StartDate (Primary key)
        public bool Completed { get; set; } // Completed (Primary key)
        /// <summary>
        /// Null when the count is not tied to a location.
        /// </summary>
        public int? LocationId { get; set; } // LocationnId (Primary key)
        public string Location { get; set; } // Location (Primary key) (length: 50)
        public StockCountSelectionModes.SelectionMode SelectionMode { get; set; }
        public string Selections { get; set; }
        /// <summary>
        /// Null until the session is given an end date.
        /// </summary>
        public DateTime? EndDate { get; set; } // EndDate (Primary key)
        public string Tags { get; set; } // Tags (length: 200)

        public override string ToString()
        {
            // "yyy" formats the year with at least three digits, so 2024 still shows in full.
            return string.Format("{0} on {1:dddd dd MMM yyy}", Description, StartDate);
        }
    }
}
