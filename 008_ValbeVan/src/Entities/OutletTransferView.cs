/*
 * Maps rows of the vw_OutletTransfers view. Each row is one transfer with its status text, and for
 * both outlets the name, franchise flag, customer id and active flag. It also carries the amount,
 * journal id and receipt details. No key is declared, so the rows are read only.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_OutletTransfers")]
    public class OutletTransferView
    {
        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int DestinationId { get; set; }

        [Column]
        public string DestinationOutlet { get; set; }

        [Column]
        public int OriginatingId { get; set; }

        [Column]
        public string OriginatingOutlet { get; set; }

        [Column]
        public string Status { get; set; }

        [Column]
        public int StatusId { get; set; }

        [Column]
        public int TransferId { get; set; }

        [Column]
        public string TransferNo { get; set; }

        [Column]
        public string Username { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public bool OriginatingIsFranchise { get; set; }

        [Column]
        public string OriginatingCustomerId { get; set; }

        [Column]
        public bool OriginatingOutletActive { get; set; }

        [Column]
        public bool DestinationIsFranchise { get; set; }

        [Column]
        public string DestinationCustomerId { get; set; }

        [Column]
        public bool DestinationOutletActive { get; set; }

        /// <summary>
        /// Read straight from the view. Unlike OutletTransfer.Total, it loads no item or stock
        /// rows.
        /// </summary>
        [Column]
        public decimal Amount { get; set; }

        /// <summary>
        /// Nullable here, although OutletTransfer.JournalId is a plain int, so callers must check
        /// HasValue before using it.
        /// </summary>
        [Column]
        public int? JournalId { get; set; }

        [Column]
        public string ReceivedBy { get; set; }

        /// <summary>
        /// Null until the view supplies a receipt date.
        /// </summary>
        [Column]
        public DateTime? ReceivedOn { get; set; }
    }
}
