/*
 * Entity class for the local database's Accounts set, keyed by AccountId through the Key
 * attribute, with Ledgers as its collection of related Ledger rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ValbeVan.Sync.Data.Local.Entities
{
    public class Account
    {
        [Key]
        public int AccountId { get; set; }

        public string Description { get; set; }

        public int NominalId { get; set; }

        public string UniversalId { get; set; }

        public int TypeId { get; set; }

        public List<Ledger> Ledgers { get; set; }
    }
}
