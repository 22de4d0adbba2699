/*
 * Output target for a print job: Print 0, the five exports 1 to 5 and Image 6; every later name is
 * an alias of one of these.
 */
namespace ValbeVan.Common.Enums
{
    public enum PrintMode
    {
        Print,
        ExportToPDF,
        ExportToWord,
        ExportToExcel,
        ExportToPNG,
        ExportToJPG,
        Image,
        Pdf = ExportToPDF,
        ToPDF = ExportToPDF,
        /// <summary>
        /// PrintPreview, Preview and ShowDialog all equal ExportToPDF (1), so code that receives
        /// them cannot tell them apart from a PDF export.
        /// </summary>
        PrintPreview = ExportToPDF,
        Preview = ExportToPDF,
        ShowDialog = ExportToPDF,
        Excel = ExportToExcel,
        Export = ExportToExcel,
        Xcel = ExportToExcel,
        XToExcel = ExportToExcel,
        ToExcel = ExportToExcel,
        PRINT_FOR_FILL = ExportToExcel,
        PrintExcel = ExportToExcel,
        Word = ExportToWord,
        PrintWord = ExportToWord,
        Png = ExportToPNG,
        PNG = ExportToPNG,
        /// <summary>
        /// Png, PNG and png differ only in case; case-sensitive Enum.Parse matches each exactly,
        /// and all three give 4.
        /// </summary>
        png = ExportToPNG,
        PrintImagePNG = ExportToPNG,
        Jpg = ExportToJPG,
        JPG = ExportToJPG,
        PrintImageJPEG = ExportToJPG,
        Printer = Print,
        Direct = Print,
        Normal = Print,
        SilentPrint = Print,
        Execute = Print,
        Auto = Print,
        AUTO = Print,
        Movements = Print,
        Tabular = Print
    }
}
