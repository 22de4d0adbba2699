/*
 * An immutable price for one room type, set once through the constructor.
 */
namespace ValbeVan.Entities
{
    public class RoomPricingModel
    {
        public RoomPricingModel(int roomTypeId, decimal price)
        {
            RoomTypeId = roomTypeId;
            Price = price;
        }

        public int RoomTypeId { get; }
        public decimal Price { get; }

    }
}
