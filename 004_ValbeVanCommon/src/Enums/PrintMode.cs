namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Output target for a report; Print is zero and so the default.
    /// </summary>
    public enum PrintMode
    {
        Print,
        ExportToPDF,
        ExportToWord,
        ExportToExcel,
        ExportToPNG,
        ExportToJPG
    }
}
