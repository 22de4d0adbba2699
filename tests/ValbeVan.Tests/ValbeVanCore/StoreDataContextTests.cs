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

        [Fact]
        public void Mapping_ChildAddedToParentSet_TakesParentAndItsKey()
        {
            // LINQ to SQL gives a new child its parent's key only through the child's IsForeignKey
            // reference; a child added to the parent's EntitySet gets that reference only from the
            // set's attach handler. Each set's child must refer back, and is checked on new instances.
            var linq = typeof(StoreDataContext).BaseType.Assembly;
            var source = System.Activator.CreateInstance(linq.GetType("System.Data.Linq.Mapping.AttributeMappingSource"));
            var model = source.GetType().GetMethod("GetModel").Invoke(source, new object[] { typeof(StoreDataContext) });
            var tables = ((IEnumerable)model.GetType().GetMethod("GetTables").Invoke(model, null)).Cast<object>().Where(x => x != null).ToList();
            string Keys(object association, string side) => string.Join(",", ((IEnumerable)Get(association, side)).Cast<object>().Select(x => Get(x, "Name")));
            var failures = new System.Collections.Generic.List<string>();
            // Sets the code only reads: no saver adds a child through them, so their child needs no reference back.
            var readOnly = new[] { "Consultation.HealthRecords", "Customer.Coupons", "MealView.Logs", "PayrollAdjustment.WageAdjustments", "PayrollExemption.WageExemptions", "Staff.DriveJobs" };

            foreach (var table in tables)
            {
                foreach (var set in ((IEnumerable)Get(Get(table, "RowType"), "Associations")).Cast<object>().Where(x => (bool)Get(x, "IsMany")))
                {
                    var parentType = (System.Type)Get(Get(Get(set, "ThisMember"), "DeclaringType"), "Type");
                    var backs = ((IEnumerable)Get(Get(set, "OtherType"), "Associations")).Cast<object>()
                        .Where(x => (bool)Get(x, "IsForeignKey") && ((System.Type)Get(Get(x, "OtherType"), "Type")).IsAssignableFrom(parentType)
                            && Keys(x, "ThisKey") == Keys(set, "OtherKey") && Keys(x, "OtherKey") == Keys(set, "ThisKey")).ToList();
                    var name = parentType.Name + "." + Get(Get(set, "ThisMember"), "Name");
                    if (backs.Count == 0 && !readOnly.Contains(name)) failures.Add(name);
                    if (backs.Count == 0 || ((ICollection)Get(set, "ThisKey")).Count != 1) continue;

                    var parent = System.Activator.CreateInstance(parentType);
                    var key = parentType.GetProperty(Keys(set, "ThisKey"));
                    if (key.PropertyType != typeof(int)) continue;
                    key.SetValue(parent, 7);
                    var child = System.Activator.CreateInstance((System.Type)Get(Get(set, "OtherType"), "Type"));
                    var children = Get(parent, (string)Get(Get(set, "ThisMember"), "Name"));
                    children.GetType().GetMethod("Add").Invoke(children, new[] { child });

                    if (!backs.Any(x => Get(child, (string)Get(Get(x, "ThisMember"), "Name")) == parent && System.Convert.ToInt32(Get(child, Keys(x, "ThisKey"))) == 7))
                        failures.Add(name);
                }
            }

            Assert.True(failures.Count == 0, "A child added to the set does not take the parent and its key: " + string.Join(", ", failures));
        }

        [Fact]
        public void Mapping_ExemptionWagesTransferOutletAndTagItems_AreKeyedOnTheColumnsTheirWritersSet()
        {
            // LINQ to SQL loads and counts an association through its keys: each must be the column the writer sets.
            var model = new System.Data.Linq.Mapping.AttributeMappingSource().GetModel(typeof(StoreDataContext));
            System.Data.Linq.Mapping.MetaAssociation Association(System.Type type, string member) =>
                model.GetMetaType(type).Associations.Single(x => x.ThisMember.Name == member);

            // An exempted overtime links its wage item to the exemption as Save(Payroll) writes WageExemptions.
            var day = new System.DateTime(2024, 3, 15);
            var exemption = new PayrollExemption { Id = 7, TypeId = (int)ValbeVan.Common.Enums.PayrollExemptionTypes.Overtime, Date = day };
            var item = new ValbeVan.Repository.Payrolls().GetOvertimeWage(10, new System.Collections.Generic.List<PayrollExemption> { exemption }, day, day, "admin", day, "Overtime");
            Assert.Equal(7, Association(typeof(PayrollExemption), "WageExemptions").OtherKey.Single().MemberAccessor.GetBoxedValue(item.WageExemption));

            // Stocks.GenerateTransfer sends a transfer to its outlet through DestinationId; the transfer screens name it as Outlet.
            var transfer = new OutletTransfer { DestinationId = 7 };
            Assert.Equal(7, Association(typeof(OutletTransfer), "Outlet").ThisKey.Single().MemberAccessor.GetBoxedValue(transfer));

            // CustomTagsDialog, the cloud download and the data migration store an item's tag in TagId, and the
            // views and reports join on it: the tag's set reads its items by it, and an item added to it takes it.
            var tag = new CustomTag { Id = 7 };
            var tagItem = new CustomTagItem();
            tag.CustomTagItems.Add(tagItem);
            Assert.Equal(7, tagItem.TagId);
            Assert.Equal("TagId", Association(typeof(CustomTag), "CustomTagItems").OtherKey.Single().MappedName);
        }
    }
}
