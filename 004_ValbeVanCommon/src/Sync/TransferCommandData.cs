/*
 * Describes a stock transfer between outlets for sync: a header with source and destination
 * outlets, source store, sender, transfer number and date, plus its product items. Static Create
 * factories build each object from flat arguments, wrapping id and name pairs into
 * TransferCommandOutletData or CommandNamedEntity.
 */
using System;
using System.Collections.Generic;

namespace ValbeVan.Common.Sync
{
    public sealed class TransferCommandData : CommandData<TransferCommandData>
    {
        public string Id { get; set; }
        public TransferCommandOutletData FromOutlet { get; set; }
        public TransferCommandOutletData ToOutlet { get; set; }
        public TransferCommandOutletData FromStore { get; set; }
        public string SentBy { get; set; }
        public string TransferNo { get; set; }
        /// <summary>
        /// Starts as an empty list so a default-constructed instance has non-null Items; Create
        /// replaces it with the caller's list reference, which may be null.
        /// </summary>
        public List<TransferCommandItem> Items { get; set; } = new List<TransferCommandItem>();
        public DateTime Date { get; set; }

        public static TransferCommandData Create(string id, string transferNo,
            int fromOutletId, string fromOutletName, int toOutletId, string toOutletName,
            int fromStoreId, string fromStoreName, string sentBy, DateTime date, List<TransferCommandItem> items)
        {
            // FromStore reuses the outlet shape, so the store's int id and name are held as
            // TransferCommandOutletData.
            return new TransferCommandData
            {
                Id = id,
                FromOutlet = TransferCommandOutletData.Create(fromOutletId, fromOutletName),
                ToOutlet = TransferCommandOutletData.Create(toOutletId, toOutletName),
                FromStore = TransferCommandOutletData.Create(fromStoreId, fromStoreName),
                SentBy = sentBy,
                TransferNo = transferNo,
                Date = date,
                Items = items
            };
        }
    }

    public sealed class TransferCommandItem
    {
        public string ProductId { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// Staff pairs a string id with a name, unlike outlets whose ids are ints; EnteredBy is a
        /// separate free string.
        /// </summary>
        public CommandNamedEntity Staff { get; set; }
        public string EnteredBy { get; set; }

        public static TransferCommandItem Create(string productId, string description,
            decimal quantity, decimal price, DateTime? expiryDate,
            string staffId, string staffName, string enteredBy)
        {
            // Create always builds a new Staff entity, so Staff is never null here even when
            // staffId and staffName are null.
            return new TransferCommandItem
            {
                ProductId = productId,
                Description = description,
                Quantity = quantity,
                Price = price,
                ExpiryDate = expiryDate,
                Staff = CommandNamedEntity.Create(staffId, staffName),
                EnteredBy = enteredBy
            };
        }
    }

    public sealed class TransferCommandOutletData
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public static TransferCommandOutletData Create(int id, string name)
        {
            return new TransferCommandOutletData { Id = id, Name = name };
        }
    }

    public sealed class CommandNamedEntity
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public static CommandNamedEntity Create(string id, string name)
        {
            return new CommandNamedEntity { Id = id, Name = name };
        }
    }
}
