/*
 * Pairs one supplier, reduced to an id-and-name list item, with the room-type prices set for it;
 * Prices starts empty and is filled by the caller.
 */
using System.Collections.Generic;

namespace ValbeVan.Entities
{
    public class AgentPricingModel
    {
        public AgentPricingModel(SupplierView supplier)
        {
            Agent = new ListItem { Id = supplier.SupplierId, Description = supplier.FullName };
            Prices = new List<RoomPricingModel>();
        }
        public ListItem Agent { get; }
        public List<RoomPricingModel> Prices { get; set; }
    }
}
