using ValbeVan.Entities;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Repository
{
    public partial class Products
    {
        public List<LocationGroup> GetLocationGroups()
        {
            return Shared.DataContext.GetTable<LocationGroup>().OrderBy(x => x.Description).ToList();
        }

        public List<LocationGroup> GetLocationGroups(int storeId)
        {
            return Shared.DataContext.GetTable<LocationGroup>().Where(x => x.StoreId == storeId).OrderBy(x => x.Description).ToList();
        }
    }
}
