/*
 * Printer name with a default page width of 8 and 1 copy.
 */
namespace ValbeVan.Objects
{
    public class PrintSettings
    {
        public string Name { get; set; }

        public short PageWidth { get; set; } = 8;

        public short Copies { get; set; } = 1;
    }
}
