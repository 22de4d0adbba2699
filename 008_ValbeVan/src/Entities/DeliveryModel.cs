/*
 * Contact details for a delivery: recipient name, address, email and phone.
 */
namespace ValbeVan.Entities
{
    public class DeliveryModel
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
