/*
 * Turns a journal into waybill data through an implicit conversion, so a Journal can be passed
 * wherever a WaybillModel is expected; it copies the delivery and receipt details, the
 * transactor's name, and one item per stock entry.
 */
namespace ValbeVan.Entities
{
    using System.Collections.Generic;
    using System.Linq;

    public sealed class WaybillModel
    {
        public string CustomerName { get; set; }
        public string DeliveryAddress { get; set; }
        public string ReceiptNo { get; set; }
        public string Remarks { get; set; }
        public List<WaybillItemModel> Items { get; set; }

        /// <summary>
        /// Reads Transactor, Stocks and each stock's Product without null checks, so a null in any
        /// of them throws; each item takes its Id from StockId and its Code and Unit from the
        /// product.
        /// </summary>
        public static implicit operator WaybillModel(Journal journal)
        {
            return new WaybillModel
            {
                DeliveryAddress = journal.DeliveryAddress,
                ReceiptNo = journal.ReceiptNo,
                CustomerName = journal.Transactor.FullName,
                Remarks = journal.Remarks,
                Items = journal.Stocks.Select(x => new WaybillItemModel
                {
                    IsWholeSale = x.IsWholeSale,
                    Code = x.Product.Code,
                    Description = x.Description,
                    Price = x.Price,
                    Gross = x.Gross,
                    Net = x.Net,
                    Id = x.StockId,
                    Quantity = x.Quantity,
                    Unit = x.Product.Unit,
                    EnteredBy = x.EnteredBy,
                    EnteredOn = x.EnteredOn
                }).ToList()
            };
        }
    }
}
