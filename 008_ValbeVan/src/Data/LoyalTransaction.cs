using System;

namespace ValbeVan.Data
{
    /// <summary>
    /// Loyalty ledger entry for a customer; Credit adds and Debit deducts.
    /// </summary>
    public sealed class LoyalTransaction
    {
        public int Id { get; set; } // Id (Primary key)
        public int TypeId { get; set; } // TypeId (Primary key)
        public string Type { get; set; } // Type (Primary key) (length: 100)
        public string Ref { get; set; } // Ref (Primary key) (length: 50)
        public int CustomerId { get; set; } // CustomerId (Primary key)
        public string CustomerUId { get; set; } // CustomerUId (length: 36)
        public string Code { get; set; } // Code (Primary key) (length: 20)
        public string FullName { get; set; } // FullName (Primary key) (length: 400)
        public decimal Credit { get; set; } // Credit (Primary key)
        public decimal Debit { get; set; } // Debit (Primary key)
        public string ReceiptNo { get; set; } // ReceiptNo (Primary key) (length: 50)
        public DateTime Date { get; set; } // Date (Primary key)
        public DateTime EnteredOn { get; set; } // EnteredOn (Primary key)
        public string EnteredBy { get; set; } // EnteredBy (Primary key) (length: 50)
        public string Status { get; set; } // Status (Primary key) (length: 50)
        /// <summary>
        /// Null when the entry is not tied to a journal.
        /// </summary>
        public int? JournalId { get; set; } // JournalId (Primary key)
        public string SoldBy { get; set; } // SoldBy (Primary key) (length: 50)
        /// <summary>
        /// Null when no sale is recorded for the entry.
        /// </summary>
        public DateTime? SoldOn { get; set; } // SoldOn (Primary key)
        public string AuthorizedBy { get; set; } // AuthorizedBy (Primary key) (length: 50)
        public string Tags { get; set; } // Tags (length: 200)
    }

}
