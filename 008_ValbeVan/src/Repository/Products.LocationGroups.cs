/*
 * Lists location groups, either all of them or those of one store, ordered by Description. It
 * saves and deletes groups through the shared data context, submitting each change at once, and
 * deletes a stock adjustment type after moving its adjustments to another type.
 */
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

        /// <summary>
        /// An Id above 0 updates the stored group; any other Id inserts a new one.
        /// </summary>
        public void Save(LocationGroup model)
        {
            var db = Shared.DataContext;
            var table = db.GetTable<LocationGroup>();
            if (model.Id > 0)
            {
                // First throws InvalidOperationException when the Id is not stored; only
                // Description and StoreId are copied.
                var item = table.First(x => x.Id == model.Id);
                item.Description = model.Description;
                item.StoreId = model.StoreId;
            }
            else
            {
                table.InsertOnSubmit(model);
            }
            db.SubmitChanges();
        }

        public void Delete(LocationGroup model)
        {
            var db = Shared.DataContext;
            var table = db.GetTable<LocationGroup>();
            // The row is looked up by Id, so a model with only its Id set is enough.
            table.DeleteOnSubmit(table.First(x => x.Id == model.Id));
            db.SubmitChanges();
        }

        /// <summary>
        /// Moves the adjustments of the type to destTypeId, then deletes the type.
        /// </summary>
        public void DeleteAndMerge(StockAdjustmentType model, int destTypeId)
        {
            // ExecuteCommand sends {0} and {1} as parameters. The UPDATE runs before the DELETE so
            // that no adjustment still refers to the removed type. For example, TypeId 5 with
            // destTypeId 2 moves every type-5 adjustment to type 2 and then deletes type 5.
            Shared.DataContext.ExecuteCommand(
                "UPDATE StockAdjustments SET TypeId = {1} WHERE TypeId = {0};\nDELETE FROM StockAdjustmentTypes WHERE TypeId = {0};",
                model.TypeId, destTypeId);
        }
    }
}
