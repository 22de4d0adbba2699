/*
 * Two mutable views of an invoice line, InvoiceItemUnit and InvoiceItemView, each holding stored
 * columns plus read-only properties computed from them. Both build a wholesale description and
 * fall back from the deal or bulk price to Price when the override is not positive. Both also
 * derive count states from the nullable Counted. InvoiceItemView adds picking and location fields,
 * a box label, and an Update method that records a count and a box together.
 */
namespace ValbeVan.Data
{
	using ValbeVan.Common.Enums;
	using System;
	
	public sealed class InvoiceItemUnit
	{
		public int Id { get; set; }
		public string SalesItemType { get; set; }
		public SalesItemType SalesItemTypeId { get; set; }
		public int InvoiceId { get; set; }
		public string InvoiceNo { get; set; }
		public int CustomerId { get; set; }
		public string Customer { get; set; }
		public string Transactor { get; set; }
		public int StatusId { get; set; }
		public string ProductDescription { get; set; }
		public string WholesaleDescription { get; set; }
		public int SalesItemId { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public int WholesaleId { get; set; }
		public decimal RetailCost { get; set; }
		public decimal RetailPrice { get; set; }
		public int WSThreshold { get; set; }
		public int PriceId { get; set; }
		public string PackDescription { get; set; }
		public string UnitDescription { get; set; }
		public int Threshold { get; set; }
		public decimal Quantity { get; set; }
		public decimal UnitStock { get; set; }
		public decimal PackQuantity { get; set; }
		public decimal UnitQuantity { get; set; }

		/// <summary>
		/// Whole quantities show without decimals and others with two, using the current culture: 5
		/// gives "5", 2.5 gives "2.50", and 1234 gives "1,234" under an English culture.
		/// </summary>
		public string QuantityString
		{
			get { return Quantity % 1 == 0 ? Quantity.ToString("N0") : Quantity.ToString("N2"); }
		}

		/// <summary>
		/// For a wholesale line the result is "{product} WS {wholesale}", such as "Rice WS Bale".
		/// Otherwise ProductDescription is returned as is, which may be null.
		/// </summary>
		public string ItemDescription
		{
			get
			{
				try
				{
					if (this.IsWholesale)
						return string.Format("{0} WS {1}", this.ProductDescription, this.WholesaleDescription);

					return this.ProductDescription;
				}
				catch (Exception)
				{
				}

				return string.Empty;
			}
		}

		public string Stock { get; set; }
		public decimal Price { get; set; }
		public decimal DealPrice { get; set; }
		public decimal Amount { get; set; }
		public decimal DealAmount { get; set; }
		public decimal TotalTax { get; set; }
		public decimal TotalDealTax { get; set; }
		public decimal? Counted { get; set; }
		public string Unit { get; set; }
		public decimal Markup { get; set; }
		public int ProfileId { get; set; }
		public int PrintCount { get; set; }
		public string EnteredBy { get; set; }
		public DateTime EnteredOn { get; set; }
		public bool IsWholesale { get; set; }
		public int BoxId { get; set; }
		public int BatchNo { get; set; }
		public int? ShopLocationId { get; set; }
		public string ShopLocation { get; set; }
		public int? WarehouseLocationId { get; set; }
		public string WarehouseLocation { get; set; }
		
		/// <summary>
		/// Shows "-" until a count is recorded, so an uncounted line differs from one counted as
		/// zero.
		/// </summary>
		public string CountedString
		{
			get 
			{
				return this.Counted.HasValue ? this.Counted.ToString() : "-";
			}
		}

		/// <summary>
		/// A DealPrice of zero or below means no deal, so Price is used.
		/// </summary>
		public decimal FinalPrice
		{
			get
			{
				if (this.DealPrice > 0)
					return this.DealPrice;

				return this.Price;
			}
		}

		/// <summary>
		/// Backing field for BulkPrice. Its default of zero makes the getter fall back to Price
		/// until a positive value is set.
		/// </summary>
		private decimal bulkPrice;
		public decimal BulkPrice
		{
			get
			{
				if (this.bulkPrice > 0)
					return this.bulkPrice;

				return this.Price;
			}
			set
			{
				this.bulkPrice = value;
			}
		}

		/// <summary>
		/// Quantity times Threshold; for example, a quantity of 4 and a threshold of 3 gives 12.
		/// </summary>
		public decimal StockValue { get { return this.Quantity * this.Threshold; } }

		/// <summary>
		/// Uses BulkPrice, so with no bulk price set, a quantity of 3 at a Price of 10 gives 30.
		/// </summary>
		public decimal BulkAmount { get { return this.Quantity * this.BulkPrice; } }

		/// <summary>
		/// Comparisons with a null Counted are false, so an uncounted line is neither checked nor
		/// complete. IsComplete needs the count to equal Quantity exactly.
		/// </summary>
		public bool IsChecked { get { return Counted > 0; } }
		public bool IsComplete { get { return Counted == Quantity; } }
		public bool IsCounted { get { return Counted.HasValue; } }
		
		/// <summary>
		/// Returns Description rather than ItemDescription, so any string conversion of the object
		/// omits the wholesale part.
		/// </summary>
		public override string ToString()
		{
			return this.Description;
		}
	}

	/// <summary>
	/// Invoice line used for picking and checking, with the same price and count rules as
	/// InvoiceItemUnit plus picking, tax and location fields. Here Threshold is decimal, and BoxId
	/// and BatchNo are nullable.
	/// </summary>
	public sealed class InvoiceItemView
	{
		public int Id { get; set; }
		public int InvoiceId { get; set; }
		public string InvoiceNo { get; set; }
		public int CustomerId { get; set; }
		public string Customer { get; set; }
		public string Transactor { get; set; }
		public int StatusId { get; set; }
		public decimal Quantity { get; set; }
		public int SalesItemId { get; set; }
		public string SalesItemUId { get; set; }
		public SalesItemType SalesItemTypeId { get; set; }
		public string SalesItemType { get; set; }
		public string ProductDescription { get; set; }
		public string WholesaleDescription { get; set; }
		public string ItemDescription
		{
			get
			{
				try
				{
					if (this.IsWholesale)
						return string.Format("{0} WS {1}", this.ProductDescription, this.WholesaleDescription);

					return this.ProductDescription;
				}
				catch (Exception)
				{
				}

				return string.Empty;
			}
		}
		public int WholeSaleId { get; set; }
		public decimal RetailCost { get; set; }
		public decimal RetailPrice { get; set; }
		public decimal Threshold { get; set; }
		public decimal Stock { get; set; }
		public bool AllowFractions { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public decimal Price { get; set; }
		public decimal DealPrice { get; set; }
		public decimal Amount { get; set; }
		public decimal DealAmount { get; set; }
		public string Unit { get; set; }
		public decimal TotalTax { get; set; }
		public decimal TotalDealTax { get; set; }
		public decimal? Counted { get; set; }
		public string CountedString
		{
			get 
			{
				return this.Counted.HasValue ? this.Counted.ToString() : "-";
			}
		}
		public decimal FinalPrice
		{
			get
			{
				if (this.DealPrice > 0)
					return this.DealPrice;

				return this.Price;
			}
		}

		private decimal bulkPrice;
		public decimal BulkPrice
		{
			get
			{
				if (this.bulkPrice > 0)
					return this.bulkPrice;

				return this.Price;
			}
			set
			{
				this.bulkPrice = value;
			}
		}

		public decimal BulkAmount { get { return this.Quantity * this.BulkPrice; } }

		public int CounterId { get; set; }
		public decimal Picked { get; set; }
		public decimal PickedStock { get; set; }
		public bool PickComplete { get; set; }
		public decimal Markup { get; set; }
		public string EnteredBy { get; set; }
		public DateTime EnteredOn { get; set; }
		public int ProfileId { get; set; }
		public int PrintCount { get; set; }
		public bool IsChecked { get { return Counted > 0; } }
		public bool IsComplete { get { return Counted == Quantity; } }
		public bool IsCounted { get { return Counted.HasValue; } }
		public bool IsWholesale { get; set; }
		public bool Taxable { get; set; }

		public int? BoxId { get; set; }
		public int? BatchNo { get; set; }
		public int? ShopLocationId { get; set; }
		public string ShopLocation { get; set; }
		public int? WarehouseLocationId { get; set; }
		public string WarehouseLocation { get; set; }
		public int? CurrentLocationId { get; set; }
		public string CurrentLocation { get; set; }

		/// <summary>
		/// A BoxId of 7 gives "Box 7"; without a box the label is "--".
		/// </summary>
		public string Box
		{
			get { return this.BoxId.HasValue ? string.Format("Box {0}", this.BoxId) : "--"; }
		}

		/// <summary>
		/// Sets the count and the box together. Passing null for boxId clears any box the line had.
		/// </summary>
		public void Update(decimal count, int? boxId)
		{
			this.Counted = count;
			this.BoxId = boxId;
		}
	}
}
