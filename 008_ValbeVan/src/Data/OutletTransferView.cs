/*
 * Header-level row for an outlet transfer. It pairs each side's outlet with its franchise,
 * customer and active flags, plus the amount, status, optional journal link and receipt details.
 */
namespace ValbeVan.Data
{
    using System;
    using ValbeVan.Common.Enums;
    using ValbeVan.Common.Extensions;
    public sealed class OutletTransferView
    {
        public int TransferId { get; set; }
        public string UniversalId { get; set; }
        public string TransferNo { get; set; }
        public int OriginatingId { get; set; }
        public string OriginatingOutlet { get; set; }
        public bool OriginatingIsFranchise { get; set; }
        public string OriginatingCustomerId { get; set; }
        public bool OriginatingOutletActive { get; set; }
        public int DestinationId { get; set; }
        public string DestinationOutlet { get; set; }
        public bool DestinationIsFranchise { get; set; }
        public string DestinationCustomerId { get; set; }
        public bool DestinationOutletActive { get; set; }
        public decimal Amount { get; set; }
        public int StatusId { get; set; }
        /// <summary>
        /// Computed on every read by casting StatusId to TransferStatus and taking its GetName
        /// text, so it has no setter and follows StatusId.
        /// </summary>
        public string Status { get { return ((TransferStatus)StatusId).GetName(); } }
        public int? JournalId { get; set; }
        public string Username { get; set; }
        public DateTime Date { get; set; }
        public string ReceivedBy { get; set; }
        public DateTime? ReceivedOn { get; set; }
    }
}
