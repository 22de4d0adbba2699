namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// None is zero, so an unset size reads as None.
    /// </summary>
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
        Roll80,
        Thermal,
        SmallReceipt,
        Desktop48,
        A5,
        A5_Small,
        Small,
        NoPrint,
        SaveAsPDF,
        POS,
        A5Size,
        ReceiptSize,
        Standard,
        RECEIPT80,
        Sixty,
        ThreeInch,
        A4Size,
        A4SizeExport,
        HalfPage,
        EightySeries,
        Portrait,
        Auto,
        Cashier
    }
}
