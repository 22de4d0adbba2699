using System.Collections;
using System.Linq;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class StoreDataContextTests
    {
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        [Fact]
        public void Mapping_OfEveryTableAndAssociationIsValid()
        {
            // The attribute mapping is built the way the context builds it; reading each table's
            // associations resolves their keys and throws on a key member that does not exist.
            // Reflection keeps System.Data.Linq out of this project's references.
            var linq = typeof(StoreDataContext).BaseType.Assembly;
            var source = System.Activator.CreateInstance(linq.GetType("System.Data.Linq.Mapping.AttributeMappingSource"));
            var model = source.GetType().GetMethod("GetModel").Invoke(source, new object[] { typeof(StoreDataContext) });
            // A context table whose row type maps no table (RPSummaries: RPSummary is a query
            // result) comes back as null under Mono's model; it has nothing to check.
            var tables = ((IEnumerable)model.GetType().GetMethod("GetTables").Invoke(model, null)).Cast<object>().Where(x => x != null).ToList();

            foreach (var table in tables)
            {
                foreach (var association in (IEnumerable)Get(Get(table, "RowType"), "Associations"))
                {
                    Assert.NotNull(Get(association, "OtherType"));
                    Assert.Equal(((ICollection)Get(association, "ThisKey")).Count, ((ICollection)Get(association, "OtherKey")).Count);
                }
            }

            Assert.True(tables.Count > 300);
        }
    }
}
