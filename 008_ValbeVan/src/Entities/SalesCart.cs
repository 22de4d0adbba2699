/*
 * Four file-backed stores for a SimpleCart, one per cart kind: sales, presales, wholesales and
 * proforma. Each is created with a path, a file name and a new FileProvider, and each GetDefault
 * returns a new empty SimpleCart. Separate classes let each kind be stored under its own type
 * while sharing one cart shape.
 */
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Common.Desktop.Storage;

namespace ValbeVan.Entities
{
    public class SalesCart : PersistFile<SimpleCart>
    {
        public SalesCart(string path, string filename) : base(path, filename, new FileProvider())
        {

        }
        public override SimpleCart GetDefault()
        {
            return new SimpleCart();
        }
    }

    public class PresalesCart : PersistFile<SimpleCart>
    {
        public PresalesCart(string path, string filename) : base(path, filename, new FileProvider())
        {

        }
        public override SimpleCart GetDefault()
        {
            return new SimpleCart();
        }
    }

    public class WholesalesCart : PersistFile<SimpleCart>
    {
        public WholesalesCart(string path, string filename) : base(path, filename, new FileProvider())
        {

        }
        public override SimpleCart GetDefault()
        {
            return new SimpleCart();
        }
    }
    public class ProformaCart : PersistFile<SimpleCart>
    {
        public ProformaCart(string path, string filename) : base(path, filename, new FileProvider())
        {

        }
        public override SimpleCart GetDefault()
        {
            return new SimpleCart();
        }
    }
}
