/*
 * Lists, saves and deletes pension managers through the shared data context. Each write is
 * submitted at once with SubmitChanges.
 */
using ValbeVan.Entities;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Repository
{
    public partial class Payrolls
    {
        public List<PensionManager> GetPensionManagers()
        {
            return Shared.DataContext.GetTable<PensionManager>().OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// An Id above 0 updates the stored manager; any other Id inserts a new one.
        /// </summary>
        public void Save(PensionManager model)
        {
            var db = Shared.DataContext;
            var table = db.GetTable<PensionManager>();
            if (model.Id > 0)
            {
                // First throws InvalidOperationException when no stored manager has this Id.
                var item = table.First(x => x.Id == model.Id);
                // Only Code, Name and UpdatedBy are copied onto the tracked row.
                item.Code = model.Code;
                item.Name = model.Name;
                item.UpdatedBy = model.UpdatedBy;
            }
            else
            {
                table.InsertOnSubmit(model);
            }
            db.SubmitChanges();
        }

        public void Delete(PensionManager model)
        {
            var db = Shared.DataContext;
            var table = db.GetTable<PensionManager>();
            // The row is found by Id alone; the model's other fields are ignored.
            table.DeleteOnSubmit(table.First(x => x.Id == model.Id));
            db.SubmitChanges();
        }
    }
}
