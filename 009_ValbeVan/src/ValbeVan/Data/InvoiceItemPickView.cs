/*
 * Plain data holders for invoice item picking. InvoiceItemPickView carries an item's quantities
 * and stock for both the pick and its invoice, plus store, staff and date details.
 * InvoicePickerModel pairs a staff member with a quantity.
 */
namespace ValbeVan.Data
{
	using System;

	public sealed class InvoiceItemPickView
	{
		public int Id { get; set; }
		
		public int ItemId { get; set; }
		
		public int SalesItemId { get; set; }
		public string SalesItemUId { get; set; }
		public string Description { get; set; }
		
		public int SalesItemTypeId { get; set; }
		public string SalesItemType { get; set; }
		
		public decimal Quantity { get; set; }
		public decimal Stock { get; set; }
		
		public int InvoiceId { get; set; }
		public string InvoiceNo { get; set; }
		public decimal InvoiceQuantity { get; set; }
		public decimal InvoiceStock { get; set; }
		
		public int StatusId { get; set; }
		public int StoreId { get; set; }
		public string Store { get; set; }
		public int StaffId { get; set; }
		public string StaffUId { get; set; }
		public string Staff { get; set; }
		public System.DateTime Date { get; set; }
		
		public string Tags { get; set; }
	}

	/// <summary>
	/// Only settable properties, with no checks. Quantity is decimal, so fractional amounts can be
	/// held.
	/// </summary>
	public sealed class InvoicePickerModel
	{
		public int StaffId { get; set; }
		public string Staff { get; set; }
		public decimal Quantity { get; set; }
	}
}
