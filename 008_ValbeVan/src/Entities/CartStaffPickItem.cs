/*
 * Records how many units of one item a staff member picked. It is keyed the same way as
 * CartItem.Key so the two can be matched.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Entities
{
    public sealed class CartStaffPickItem
    {
        public CartStaffPickItem(int staffId, int itemId, CartItemType itemType, int? wholeSaleId, int totalPicked)
        {
            StaffId = staffId;
            ItemId = itemId;
            ItemType = itemType;
            // A null or non-positive wholeSaleId fails this comparison, so loose picks always
            // count as 1 and only pack picks keep totalPicked.
            TotalPicked = wholeSaleId > 0 ? totalPicked : 1;
            WholeSaleId = wholeSaleId.GetValueOrDefault();
        }
        public int StaffId { get; }
        public int ItemId { get; }
        public CartItemType ItemType { get; }
        public int WholeSaleId { get; }
        public int TotalPicked { get; }

        public string Key => $"{(int)ItemType}-{ItemId}-{WholeSaleId}";//key = Type-ProductId-WholeSaleId
    }
}
