using ValbeVan.Entities;

namespace ValbeVan.Repository
{
    public partial class Stocks
    {
        /// <summary>
        /// Run in the batch after a saved invoice: numbers its product lines into batches of 20
        /// (the pages Save counts), as the web store does for the invoices it brings in.
        /// </summary>
        private static string InvoiceSaveScript(InvoiceModel model, bool saved)
        {
            return saved ? "\n" + ValbeVan.Objects.SqlFactory.GetBatchInvoiceItemsScript(model.Id, 20) : string.Empty;
        }
    }
}
