/*
 * Maps dbo.PendingOutletTransfers and turns a row into a GeneralPendingTransfer of Logical type.
 */
using System;
using ValbeVan.Common.Enums;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PendingOutletTransfers")]
    public class PendingOutletTransfer
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Ref { get; set; }

        [Column]
        public string Script { get; set; }

        /// <summary>
        /// Ref is copied into No, Source and Description alike, and Script is not carried across,
        /// so two rows with the same Ref convert to transfers that differ only in Id.
        /// </summary>
        public GeneralPendingTransfer ToGeneralPendingTransfer() => new GeneralPendingTransfer
        {
            Id = Id,
            No = Ref,
            Source = Ref,
            Type = TransferType.Logical,
            Description = Ref
        };
    }
}
