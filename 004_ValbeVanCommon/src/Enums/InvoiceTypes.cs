namespace ValbeVan.Common.Enums
{
    public enum InvoiceTypes
    {
        /// <summary>
        /// All sits at -1 so that Proforma keeps 0.
        /// </summary>
        All = -1,
        Proforma,
        PreSales,
        StockCount,
        Summary,
        Retail = PreSales,
        Sales = Proforma,
        SalesInvoice = Proforma,
        Invoice = PreSales
    }
}
