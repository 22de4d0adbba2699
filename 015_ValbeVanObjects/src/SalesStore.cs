/*
 * Store identifier and name, settable directly or through the two-argument constructor.
 */
namespace ValbeVan.Objects
{
    public class SalesStore
    {
        public SalesStore()
        {
            
        }

        public SalesStore(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; set; }

        public string Name { get; set; }
    }
}
