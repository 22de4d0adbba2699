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
        Summary,
        Retail = PreSales,
        Sales = Proforma,
        SalesInvoice = Proforma,
        Invoice = PreSales,
        // the invoices Check Sales - Recount counts: the proforma sales ProformaDialog saves
        StockCount = Proforma
    }
}
