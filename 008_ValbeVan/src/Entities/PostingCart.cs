/*
 * Two file-backed stores for a SimpleSupply, each created with a path, a file name and a new
 * FileProvider; GetDefault in both returns a new empty SimpleSupply, and the two classes keep the
 * posting store and the error store as separate types.
 */
using ValbeVan.Desktop.Common;
using ValbeVan.Data;
using ValbeVan.Common.Desktop.Storage;

namespace ValbeVan.Entities
{
    public class PostingCart : PersistFile<SimpleSupply>
    {
        public PostingCart(string path, string filename) : base(path, filename, new FileProvider())
        {
        }

        public override SimpleSupply GetDefault()
        {
            return new SimpleSupply();
        }
    }

    public class PostingErrorCart : PersistFile<SimpleSupply>
    {
        public PostingErrorCart(string path, string filename) : base(path, filename, new FileProvider())
        {
        }

        public override SimpleSupply GetDefault()
        {
            return new SimpleSupply();
        }
    }
}
