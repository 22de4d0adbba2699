/*
 * Two file-backed stores, one for a SimpleTransfer and one for a SimpleTransferProducts, each
 * created with a path, a file name and a new FileProvider; GetDefault in each returns a new empty
 * instance of its type.
 */
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Common.Desktop.Storage;

namespace ValbeVan.Entities
{
    public class TransferCart : PersistFile<SimpleTransfer>
    {
        public TransferCart(string path, string filename) : base(path, filename, new FileProvider())
        {
        }

        public override SimpleTransfer GetDefault()
        {
            return new SimpleTransfer();
        }
    }

    public class TransferProductsCart : PersistFile<SimpleTransferProducts>
    {
        public TransferProductsCart(string path, string filename) : base(path, filename, new FileProvider())
        {
        }

        public override SimpleTransferProducts GetDefault()
        {
            return new SimpleTransferProducts();
        }
    }
}
