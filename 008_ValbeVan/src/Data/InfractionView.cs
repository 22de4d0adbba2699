/*
 * A flat row describing a staff infraction and who entered, reviewed and resolved it. Status and
 * Type are not stored separately. They cast to and from the StatusId and TypeId integers, so an id
 * with no matching enum member still round-trips as a number.
 */
using System;

namespace ValbeVan.Data
{
    public class InfractionView
    {
        public int Id { get; set; }

        public DateTime Date { get; set; }

        public string Description { get; set; }

        public DateTime EnteredOn { get; set; }

        public bool Notified { get; set; }

        public string Remarks { get; set; }

        public int? ResolveId { get; set; }

        public string ResolvedBy { get; set; }

        public DateTime? ResolvedOn { get; set; }

        public string ReviewedBy { get; set; }

        public int? ReviewedId { get; set; }

        public DateTime? ReviewedOn { get; set; }

        public string Staff { get; set; }

        public int StaffId { get; set; }

        public string StaffUId { get; set; }

        /// <summary>
        /// Setting Status writes StatusId. Reading casts whatever int StatusId holds, so StatusId 2
        /// reads as the member whose value is 2.
        /// </summary>
        public global::ValbeVan.Common.Enums.InfractionStatus Status { get => (global::ValbeVan.Common.Enums.InfractionStatus)StatusId; set => StatusId = (int)value; }

        public int StatusId { get; set; }

        public string Tags { get; set; }

        public global::ValbeVan.Common.Enums.InfractionType Type { get => (global::ValbeVan.Common.Enums.InfractionType)TypeId; set => TypeId = (int)value; }

        public int TypeId { get; set; }

        public string UniversalId { get; set; }

        public int UserId { get; set; }

        public string UserUId { get; set; }

        public int Value { get; set; }

        public string User { get; set; }

        public string Outlet { get; set; }
    }
}
