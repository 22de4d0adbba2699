/*
 * Invoice header as a mutable view, with amounts with and without deals and tax, picking progress
 * and sync flags. Typed Type and Status properties read and write the stored integer ids, and
 * display strings are derived from the fields.
 */
namespace ValbeVan.Data
{
	using ValbeVan.Common.Enums;
	using System;
	using ValbeVan.Common.Extensions;

	public sealed class InvoiceView
	{
		public int Id { get; set; }
		public string InvoiceNo { get; set; }

		public decimal Amount { get; set; }

		public decimal DealAmount { get; set; }

		public decimal Tax { get; set; }

		public decimal DealTax { get; set; }

		public decimal AmountWithTax { get; set; }

		public decimal DealAmountWithTax { get; set; }

		public int CustomerId { get; set; }

		public string Customer { get; set; }

		public string Transactor { get; set; }

		public string EnteredBy { get; set; }

		public DateTime EnteredOn { get; set; }

		public int TypeId { get; set; }

		public int ProfileId { get; set; }

		public bool Packed { get; set; }

		public int StatusId { get; set; }

		public int ProcessorId { get; set; }

		public string Processor { get; set; }

		public string PickingDetails { get; set; }

		public string CheckerIds { get; set; }

		public string Location { get; set; }

		public int Pages { get; set; }

		public int BatchCount { get; set; }

		public int ItemsCount { get; set; }

		public int PickedItemCount { get; set; }

		public int PrintCount { get; set; }

		public bool IsWholesale { get; set; }

		public bool Synced { get; set; }

		/// <summary>
		/// Trim drops the trailing space when Customer is null or empty, so "INV1 " becomes "INV1".
		/// </summary>
		public string Description
		{
			get { try { return string.Format("{0} {1}", this.InvoiceNo, this.Customer).Trim(); } catch { return string.Empty; } }
		}

		/// <summary>
		/// Casts the stored id with no range check, so an id outside the enum still comes back as
		/// that number.
		/// </summary>
		public InvoiceTypes Type
		{
			get { return (InvoiceTypes)this.TypeId; }
			set { this.TypeId = (int)value; }
		}

		public SalesStatus Status
		{
			get { return (SalesStatus)this.StatusId; }
			set { this.StatusId = (int)value; }
		}

		/// <summary>
		/// Names the status through the GetName extension, reading StatusId directly rather than
		/// through the Status property.
		/// </summary>
		public string StatusDescription
		{
			get { return ((SalesStatus)this.StatusId).GetName(); }
		}

		public string IsPacked { get { return this.Packed ? "Yes" : "No"; } }

		public override string ToString()
		{
			return this.Description;
		}
	}
}
