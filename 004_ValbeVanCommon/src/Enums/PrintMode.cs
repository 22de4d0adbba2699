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
        ExportToJPG,
        Pdf,
        Excel,
        Export,
        Xcel,
        PrintPreview,
        Tabular,
        XToExcel,
        Printer,
        Direct,
        Normal,
        Movements,
        Execute,
        ToPDF,
        ToExcel,
        PRINT_FOR_FILL,
        Auto,
        SilentPrint,
        AUTO,
        png,
        PrintWord,
        PrintExcel,
        PrintImagePNG,
        PrintImageJPEG,
        Word,
        Png,
        Jpg,
        PNG,
        JPG,
        ShowDialog,
        Preview,
        Image
    }
}
