using ValbeVan.Entities;

namespace ValbeVan.Repository
{
    public partial class Stocks
    {
        /// <summary>
        /// Extra SQL run in the batch after an invoice is saved. What it held is not in the first
        /// commit; no extra statements are added.
        /// </summary>
        private static string InvoiceSaveScript(InvoiceModel model, bool saved)
        {
            return string.Empty;
        }
    }
}
