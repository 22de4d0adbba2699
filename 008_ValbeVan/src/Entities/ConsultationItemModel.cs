/*
 * Holds one billable consultation item, built from either a pending consultation item view or a
 * recorded sale; the source decides whether it shows as settled.
 */
namespace ValbeVan.Entities
{
   public class ConsultationItemModel
    {
        public ConsultationItemModel()
        {

        }

        /// <summary>
        /// Items from the view start unsettled, shown as "--".
        /// </summary>
        public ConsultationItemModel(ConsultationItemView item)
        {
            Id = item.Id;
            ItemId = item.ItemId;
            TypeId = item.TypeId;
            Description = item.Description;
            Quantity = item.Quantity;
            Price = item.Price;
            Status = "--";
            IsSettled = false;
        }

        /// <summary>
        /// Items taken from a sale are marked settled.
        /// </summary>
        public ConsultationItemModel(Sale item)
        {
            Id = item.Id;
            ItemId = item.ItemId;
            TypeId = item.TypeId;
            Description = item.Description;
            Quantity = item.Quantity;
            Price = item.Price;
            Status = "Settled";
            IsSettled = true;
        }

        public int Id { get; set; }
        public int ItemId { get; set; }
        public int TypeId { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Neither constructor sets Gross or IsSelected, so they stay 0 and false until assigned.
        /// </summary>
        public decimal Gross { get; set; }
        public string Status { get; set; }
        public bool IsSettled { get; set; }
        public bool IsSelected { get; set; }
    }
}
