/*
 * Maps dbo.Movements, a numbered transfer of stock lines from one store to another, with its
 * status, download flag and receipt details. Setting FromStore or ToStore copies that store's key
 * into FromStoreId or ToStoreId. The constructor wires MovementItems so each added item points
 * back at this movement. ToGeneralPendingTransfer turns a movement into the general
 * pending-transfer shape, reading each item's stock and product through the loaded associations.
 */
using System;
using System.Linq;
using ValbeVan.Common.Enums;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Movements")]
    public class Movement
    {
        [Column]
        public bool Downloaded { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        /// <summary>
        /// Two Store references use the same table, each keyed by its own id column; a null store
        /// sets that id to 0.
        /// </summary>
        private EntityRef<Store> _FromStore;
        [Association(Storage = "_FromStore", ThisKey = "FromStoreId", OtherKey = "StoreId", IsForeignKey = true)]
        public Store FromStore { get => _FromStore.Entity; set { _FromStore.Entity = value; FromStoreId = value?.StoreId ?? default(int); } }

        [Column]
        public int FromStoreId { get; set; }

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int MoveId { get; set; }

        [Column]
        public string MovementNo { get; set; }

        [Column]
        public string ReceivedBy { get; set; }

        [Column]
        public DateTime? ReceivedOn { get; set; }

        [Column]
        public int StatusId { get; set; }

        private EntityRef<Store> _ToStore;
        [Association(Storage = "_ToStore", ThisKey = "ToStoreId", OtherKey = "StoreId", IsForeignKey = true)]
        public Store ToStore { get => _ToStore.Entity; set { _ToStore.Entity = value; ToStoreId = value?.StoreId ?? default(int); } }

        [Column]
        public int ToStoreId { get; set; }

        public Movement()
        {
            // The add action sets each item's Movement to this movement, and the remove action
            // clears it.
            _MovementItems = new EntitySet<MovementItem>(x => x.Movement = this, x => x.Movement = null);
        }

        private EntitySet<MovementItem> _MovementItems;
        [Association(Storage = "_MovementItems", ThisKey = "MoveId", OtherKey = "MovementId")]
        public EntitySet<MovementItem> MovementItems { get => _MovementItems; set => _MovementItems.Assign(value); }

        /// <summary>
        /// Every item gets the same CanReceive, which is true only while StatusId equals
        /// MovementStatus.Pending. Each item needs its Stock and that stock's Product, or the
        /// projection throws. A missing FromStore leaves Source null and makes MovementNo "M1" read
        /// "M1 from ".
        /// </summary>
        public GeneralPendingTransfer ToGeneralPendingTransfer() => new GeneralPendingTransfer
        {
            Id = MoveId,
            No = MovementNo,
            Source = FromStore?.Name,
            Type = TransferType.Physical,
            StoreId = ToStoreId,
            Description = string.Format("{0} from {1}", MovementNo, FromStore?.Name),
            // A pending movement holds its stock-out lines; ReceiveProducts takes each StockOut in.
            Items = MovementItems.Select(x => new PendingTransferItem { ProductId = x.Stock.ProductId, Product = x.Stock.Product.Description,
                Price = x.Stock.Price, Quantity = x.Stock.StockOut, CanReceive = StatusId == (int)MovementStatus.Pending }).ToList()
        };
    }
}
