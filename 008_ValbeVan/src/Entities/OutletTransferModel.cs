/*
 * Groups the data carried between layers for outlet transfers, prepaid expenses, monthly sales
 * tax, assets, payroll payments, stock summaries and room-type prices. Only the transfer model has
 * behaviour: its constructor rejects items that belong to another transfer, and ToJson turns the
 * transfer into a PendingTransfer and passes it to Shared.ObjectToString. The other types are
 * plain property holders.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class OutletTransferViewModel
    {
        /// <summary>
        /// Every item's TransferId must equal the transfer's. For example, if 2 of 5 items carry
        /// another id, the message reports "(2)" and the transfer number. An empty list passes the
        /// check, and a null list throws before any property is set.
        /// </summary>
        public OutletTransferViewModel(OutletTransferView transfer, List<OutletTransferItemView> items)
        {
            if (!items.TrueForAll(x => x.TransferId == transfer.TransferId))
                throw new Exception($"There are a few items ({items.Count(x => x.TransferId != transfer.TransferId)}) " +
                    $"in the list that do not belong to the transfer: {transfer.TransferNo}");
            Transfer = transfer;
            // ToList stores a copy, so later changes to the caller's list do not reach Items.
            Items = items.ToList();
        }
        public OutletTransferView Transfer { get; }
        public List<OutletTransferItemView> Items { get; }
        /// <summary>
        /// The outlet argument becomes Source. Each item keeps its order and maps Description to
        /// Product, with Price and Quantity copied as they are.
        /// </summary>
        public string ToJson(string outlet)
        {
            return Shared.ObjectToString(new PendingTransfer()
            {
                No = Transfer.TransferNo,
                Source = outlet,
                Items = Items.Select(x => new PendingTransferItem
                {
                    Product = x.Description,
                    Price = x.Price,
                    Quantity = x.Quantity
                }).ToList()
            });
        }
    }
    public class PrepaidExpenseModel
    {
        public int ItemId { get; set; }
        public int SupplierId { get; set; }
        public string Remarks { get; set; }
        public int AssetAccountId { get; set; }
        public int ExpenseAccountId { get; set; }
        public PaymentMode PaymentMode { get; set; }
        public DateTime Date { get; set; }
        public DateTime StartDate { get; set; }
        public Period Period { get; set; }
        public decimal Cost { get; set; }
        public int Quantity { get; set; }
        public Payment Payment { get; set; }
        public decimal AmountPaid { get; set; }

    }
    public class MonthlySalesTaxModel
    {
        public MonthlySalesTaxModel(List<MonthlySalesTax> salesTaxes, bool isPaid)
        {
            // The list reference is stored as given, unlike the copy taken in
            // OutletTransferViewModel.
            Items = salesTaxes;
            IsPaid = isPaid;
        }

        public List<MonthlySalesTax> Items { get; }
        public bool IsPaid { get; }
    }

    public class AssetModel
    {
        public string Description { get; set; }
        public int SupplierId { get; set; }
        public string Remarks { get; set; }
        public string TagNo { get; set; }
        public int CategoryId { get; set; }
        public DateTime PurchaseDate { get; set; }
        public DateTime StartDate { get; set; }
        public decimal CurrentValue { get; set; }
        public Period UsefulLife { get; set; }
        public decimal ScrapValue { get; set; }
        public decimal AmountPaid { get; set; }
        public int AssetAccountId { get; set; }
        public int DepreciationAccountId { get; set; }
        public PaymentMode PaymentMode { get; set; }
        public bool Existing { get; set; }
        public Payment Payment { get; set; }
        public DateTime PaymentDate { get; set; }
    }

    public sealed class PayrollPaymentModel
    {
        public PayrollPaymentModel()
        {
            // Items starts empty rather than null, but the public setter can still replace it with
            // null.
            Items = new List<PayrollPaymentItemModel>();
        }
        public int Id { get; set; }
        public int ExpenseAccountId { get; set; }
        public DateTime PaymentDate { get; set; }
        public List<PayrollPaymentItemModel> Items { get; set; }
    }
    public sealed class PayrollPaymentItemModel
    {
        public int PayrollBankId { get; set; }
        public int CashAccountId { get; set; }
    }
    public sealed class StockSummaryModel
    {
        public StockSummaryModel()
        {
            // Only Items is created here, so StockTypes stays null until a caller assigns it.
            Items = new List<InventorySummary>();
        }
        public List<StockType> StockTypes { get; set; }
        public List<InventorySummary> Items { get; set; }
    }
    public sealed class RoomTypePriceModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int ProfileId { get; set; }
        public int RoomTypeId { get; set; }
        public decimal Price { get; set; }
    }
}
