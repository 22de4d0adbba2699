/*
 * Reads, saves and deletes stores through the shared data context and records save and delete
 * operations with Shared.SyncGenerator. Save rejects a name another store already uses and either
 * updates the existing row or inserts the model. Delete refuses a store still referenced by stock,
 * journal services or locations, while DeleteAndMerge moves those references to another store
 * before removing it. Save and Delete each create and dispose their own data context.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Repository
{
    public class Stores
    {
        public List<Store> GetStores()
        {
            return Shared.DataContext.Stores.ToList();
        }

        public void Save(ValbeVan.Entities.Store model, bool update)
        {
            using (var dc = Shared.DataContext)
            {
                SyncFunctions syncFunction = SyncFunctions.Save;

                // The name check skips the row with the model's own StoreId, so re-saving a store
                // under its unchanged name passes.
                if (dc.Stores.Where(x => x.Name == model.Name && x.StoreId != model.StoreId).Count() > 0)
                    throw new InvalidOperationException("store name already exists");

                // The update path copies only the editable fields onto the tracked entity; when
                // update is false, or the id is not positive and matches no row, the model itself
                // is inserted.
                if (update == true && (model.StoreId > 0 || dc.Stores.Any(x => x.StoreId == model.StoreId)))
                {
                    syncFunction = SyncFunctions.Update;
                    var entity = dc.Stores.First(x => x.StoreId == model.StoreId);
                    entity.Name = model.Name;
                    entity.AllowSales = model.AllowSales;
                    entity.IsControlled = model.IsControlled;
                    entity.Active = model.Active;
                    entity.UpdatedBy = model.UpdatedBy;
                    entity.UpdatedOn = model.UpdatedOn;

                }
                else
                {
                    dc.Stores.InsertOnSubmit(model);
                }
                // Changes are submitted before SetUniversalIds and before the row is read back, so
                // the sync record is built from the stored row rather than from the passed model.
                dc.SubmitChanges();

                dc.SetUniversalIds();
                Shared.SyncGenerator.Generate(dc.Stores.First(x => x.StoreId == model.StoreId), syncFunction);
            }
        }

        public void Delete(Store model)
        {
            using (var dc = Shared.DataContext)
            {

                // Any stock, journal service or location row pointing at the store blocks
                // deletion.
                if (dc.Stocks.Where(x => x.StoreId == model.StoreId).Count() > 0 ||
                    dc.JournalServices.Where(x => x.StoreId == model.StoreId).Count() > 0 ||
                    dc.Locations.Where(x => x.StoreId == model.StoreId).Count() > 0)
                    throw new Exception("the select store is already in use");

                // The row is removed with a direct SQL command rather than through entity
                // tracking, so no SubmitChanges is needed.
                dc.ExecuteCommand($"DELETE FROM Stores WHERE StoreId = {model.StoreId}");
            }

            // The delete sync record is generated after the context is disposed, from the model
            // passed in.
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        public void DeleteAndMerge(Entities.Store model, int destId)
        {
            // References in stocks, journal services, combo sales, store products and count
            // sessions are moved to destId first; then the store's locations, their product links
            // and any remaining store products are deleted before the store itself.
            Shared.DataContext.ExecuteCommand($@" declare @deleteid int = {model.StoreId};
            declare @keepid int = {destId};

            UPDATE Stocks SET StoreId = @keepid WHERE StoreId = @deleteid;
            UPDATE JournalServices SET StoreId = @keepid WHERE StoreId = @deleteid;
            UPDATE ComboSales SET StoreId = @keepid WHERE StoreId = @deleteid;
            UPDATE StoreProducts SET StoreId = @keepid WHERE StoreId = @deleteid;
            UPDATE StockCountSessions SET StoreId = @keepid WHERE StoreId = @deleteid;

            DELETE FROM ProductLocations WHERE LocationId IN (SELECT LocationId FROM Locations WHERE StoreId = @deleteid);
            DELETE FROM Locations WHERE StoreId = @deleteid;
            DELETE FROM StoreProducts WHERE StoreId = @deleteid;
            DELETE FROM Stores WHERE StoreId = @deleteid;");
        }

        public Store GetStore(int id)
        {
            // First throws InvalidOperationException when no store has the given id.
            return Shared.DataContext.Stores.First(x => x.StoreId == id);
        }
    }
}
