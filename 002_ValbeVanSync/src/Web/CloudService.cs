/*
 * Reads an invoice by number and its item rows through raw SQL on the given data context.
 */
namespace ValbeVan.Sync.Web;

using ValbeVan.Common.Abstractions;
using ValbeVan.Data;
using SqlFactory = ValbeVan.Objects.SqlFactory;

public class CloudService
{
    private IDataContext _db;

    public CloudService(IDataContext db)
    {
        _db = db;
    }

    public InvoiceView? GetInvoice(string invoiceNo)
    {
        // Doubles each single quote so the number fits inside the quoted literal; e.g. O'Neil
        // becomes O''Neil.
        var safeInvoiceNo = invoiceNo?.Replace("'", "''");
        return _db.QueryFirstOfDefault<InvoiceView>($"SELECT * FROM vw_Invoices WHERE (InvoiceNo = '{safeInvoiceNo}')");
    }

    public List<InvoiceItemView> GetInvoiceItems(int invoiceId)
    {
        return _db.Query<InvoiceItemView>(SqlFactory.GetInvoiceItems(invoiceId, 0));
    }
}
