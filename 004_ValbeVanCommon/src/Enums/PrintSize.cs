/*
 * Paper or output size choices, None 0 through Cashier 17, followed by aliases of those values.
 */
namespace ValbeVan.Common.Enums
{
    public enum PrintSize
    {
        None,
        Receipt,
        A4,
        PDF,
        Excel,
        System,
        Legal,
        Medium,
        Continous,
        Desktop48,
        A5,
        A5_Small,
        Small,
        Standard,
        HalfPage,
        Portrait,
        Auto,
        Cashier,
        /// <summary>
        /// Nine names from ReceiptSize to SmallReceipt all equal Receipt (1).
        /// </summary>
        ReceiptSize = Receipt,
        Roll80 = Receipt,
        RECEIPT80 = Receipt,
        Sixty = Receipt,
        ThreeInch = Receipt,
        EightySeries = Receipt,
        Thermal = Receipt,
        POS = Receipt,
        SmallReceipt = Receipt,
        A4Size = A4,
        A5Size = A5,
        NoPrint = None,
        /// <summary>
        /// SaveAsPDF and A4SizeExport equal PDF (3), not A4 (2).
        /// </summary>
        SaveAsPDF = PDF,
        A4SizeExport = PDF
    }
}
