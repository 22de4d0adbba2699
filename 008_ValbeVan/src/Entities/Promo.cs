/*
 * Maps one promotion row of dbo.Promos through LINQ to SQL. The row holds its discount settings
 * and comma-separated lists of product and gift ids. The *IdSql properties turn those lists into
 * quoted SQL literal lists. CreateBuyGetFreePromo builds an active buy-get-free promotion, and
 * Update copies an edited promotion's columns onto this tracked one.
 */
using System;
using ValbeVan.Common.Enums;
using System.Linq;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Promos")]
    public class Promo
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public bool Active { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.DiscountMode DiscountMode { get; set; }

        [Column]
        public decimal MinPrice { get; set; }

        [Column]
        public string ModeId { get; set; }

        [Column]
        public decimal PointValue { get; set; }

        /// <summary>
        /// Splits RestGiftIds on commas and drops empty pieces, then doubles each single quote and
        /// wraps each piece in single quotes. For example, "a,b'c,,d" gives "'a','b''c','d'", and
        /// null or "" gives "".
        /// </summary>
        public string RestGiftIdSql => string.Join(",", (RestGiftIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => "'" + x.Replace("'", "''") + "'"));

        [Column]
        public string RestGiftIds { get; set; }

        [Column]
        public decimal RestThreshold { get; set; }

        public string SelectGiftIdSql => string.Join(",", (SelectGiftIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => "'" + x.Replace("'", "''") + "'"));

        [Column]
        public string SelectGiftIds { get; set; }

        /// <summary>
        /// Works as RestGiftIdSql does, on SelectIds. Its output comes from the same comma-joined
        /// list that CreateBuyGetFreePromo writes.
        /// </summary>
        public string SelectIdSql => string.Join(",", (SelectIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => "'" + x.Replace("'", "''") + "'"));

        [Column]
        public string SelectIds { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.ProductSelectMode SelectMode { get; set; }

        [Column]
        public decimal Threshold { get; set; }

        /// <summary>
        /// Not a column: it reads and writes TypeId through a cast, so only TypeId is stored, and a
        /// TypeId with no matching PromoType still casts.
        /// </summary>
        public global::ValbeVan.Common.Enums.PromoType Type { get => (global::ValbeVan.Common.Enums.PromoType)TypeId; set => TypeId = (int)value; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string Validity { get; set; }

        /// <summary>
        /// The quantity goes into Threshold and the keys are joined with commas, so ["A","B"]
        /// becomes SelectIds "A,B" and SelectIdSql "'A','B'". The promotion starts active, and
        /// every other field keeps its default.
        /// </summary>
        public static Promo CreateBuyGetFreePromo(string description, ProductSelectMode mode, int quantity, List<string> keys) => new Promo
        {
            Description = description,
            Type = PromoType.BuyGetFree,
            SelectMode = mode,
            Threshold = quantity,
            SelectIds = string.Join(",", keys),
            Active = true
        };

        /// <summary>
        /// Discount is an amount per unit; this gives it as a percentage of amount, at most 100.
        /// </summary>
        public decimal GetPercentageDiscount(decimal amount, double quantity) =>
            amount <= 0 ? 0 : Math.Min(100m, Discount * (decimal)quantity / amount * 100);

        /// <summary>
        /// Copies every column except Id, so the target keeps its own identity and LINQ to SQL sees
        /// the copied values as changes to its own row.
        /// </summary>
        public void Update(Promo promo)
        {
            Active = promo.Active;
            Description = promo.Description;
            Discount = promo.Discount;
            DiscountMode = promo.DiscountMode;
            MinPrice = promo.MinPrice;
            ModeId = promo.ModeId;
            PointValue = promo.PointValue;
            RestGiftIds = promo.RestGiftIds;
            RestThreshold = promo.RestThreshold;
            SelectGiftIds = promo.SelectGiftIds;
            SelectIds = promo.SelectIds;
            SelectMode = promo.SelectMode;
            Threshold = promo.Threshold;
            // Type has no column of its own and follows from this copy.
            TypeId = promo.TypeId;
            Validity = promo.Validity;
        }
    }
}
