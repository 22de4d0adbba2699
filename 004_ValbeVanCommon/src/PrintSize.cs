/*
 * Print sizes: None 0, then Receipt, A4 and PDF 1 to 3.
 */
namespace ValbeVan.Common
{
    public enum PrintSize
    {
        None = 0,
        Receipt = 1,
        A4 = 2,
        PDF = 3
    }
}
