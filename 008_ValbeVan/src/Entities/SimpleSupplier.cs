/*
 * Minimal supplier entry with id, name and search tags; ToString returns Name for display.
 */
namespace ValbeVan.Entities
{
    public class SimpleSupplier
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Tags { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
