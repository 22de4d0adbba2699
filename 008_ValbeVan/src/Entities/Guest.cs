/*
 * Maps dbo.Guests, the identity details of a guest: ID type and number, issue and expiry dates,
 * nationality, gender and licence plate. Its primary key Id is the related customer's CustomerId,
 * so each customer has at most one guest row, and the Customer setter keeps that one-to-one link
 * from both sides. IdType is a typed view over the stored IdTypeId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Guests")]
    public class Guest
    {
        /// <summary>
        /// Set by the Customer setter from Customer.CustomerId; the association joins on this key,
        /// not on the CustomerId column below.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column(IsDbGenerated = true)]
        public int CustomerId { get; set; }

        [Column]
        public DateTime? ExpiryDate { get; set; }

        // The name of its customer's transactor (the same id).
        public string FullName => Customer?.FullName;

        [Column]
        public int GenderId { get; set; }

        [Column]
        public string IdFileName { get; set; }

        [Column]
        public string IdNo { get; set; }

        /// <summary>
        /// The cast has no range check; only IdTypeId is stored.
        /// </summary>
        public global::ValbeVan.Common.Enums.IdType IdType { get => (global::ValbeVan.Common.Enums.IdType)IdTypeId; set => IdTypeId = (int)value; }

        [Column]
        public int IdTypeId { get; set; }

        [Column]
        public DateTime? IssueDate { get; set; }

        [Column]
        public string LicencePlate { get; set; }

        [Column]
        public string Nationality { get; set; }

        [Column(IsDbGenerated = true)]
        public int TransactorId { get; set; }

        private EntityRef<Customer> _Customer;
        [Association(Storage = "_Customer", ThisKey = "Id", OtherKey = "CustomerId", IsForeignKey = true)]
        public Customer Customer
        {
            get => _Customer.Entity;
            set
            {
                var previous = _Customer.Entity;
                if (previous == value && _Customer.HasLoadedOrAssignedValue) return;
                _Customer.Entity = null;
                // Clears the old customer's Guest so that customer no longer points at this row.
                if (previous != null) previous.Guest = null;
                _Customer.Entity = value;
                if (value != null) value.Guest = this;
                // Mirrors the customer's key, or 0 when detached; e.g. assigning customer 42 makes
                // Id 42.
                Id = value?.CustomerId ?? default(int);
            }
        }
    }
}
