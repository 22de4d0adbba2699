/*
 * Maps dbo.LayAways, a labelled amount held for a profile and a staff member, with its cart stored
 * as JSON text. Source exposes SourceId as the LayawaySource enum, and GetItems reads the cart
 * back.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LayAways")]
    public class LayAway
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int LayAwayId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string JsonData { get; set; }

        [Column]
        public string Label { get; set; }

        [Column]
        public int ProfileId { get; set; }

        /// <summary>
        /// Casts both ways with no range check, so an unknown SourceId still reads back as an enum
        /// value.
        /// </summary>
        public global::ValbeVan.Common.Enums.LayawaySource Source { get => (global::ValbeVan.Common.Enums.LayawaySource)SourceId; set => SourceId = (int)value; }

        [Column]
        public int SourceId { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public string Tag { get; set; }

        /// <summary>
        /// Reads the "Items" array of the JSON object into cart items. Null or empty JsonData, or a
        /// missing Items key, gives an empty list. Text that is not a JSON object makes
        /// JObject.Parse throw.
        /// </summary>
        public List<SimpleCartItem> GetItems() => string.IsNullOrEmpty(JsonData)
            ? new List<SimpleCartItem>()
            : JObject.Parse(JsonData)["Items"]?.ToObject<List<SimpleCartItem>>() ?? new List<SimpleCartItem>();
    }
}
