/*
 * Print or export targets: Print 0, the exports implicitly 1 through 5.
 */
namespace ValbeVan.Common
{
    public enum PrintMode
    {
        Print = 0,
        ExportToPDF = 1,
        ExportToWord,
        ExportToExcel,
        ExportToPNG,
        ExportToJPG
    }
}
