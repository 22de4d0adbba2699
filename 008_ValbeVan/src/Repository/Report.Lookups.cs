/*
 * Builds the option lists that report filter pickers bind to. Database-backed methods read a table
 * or view through Shared.DataContext, or run SQL through Shared.GetGenericRepository(), and
 * project each row into a ListItem with Id, Description and sometimes GroupId and Key. Fixed lists
 * are written out in code. Most methods sort by Description and then insert a sentinel at index 0
 * with Id -1 that means no filter. The three ledger methods add no sentinel and apply Distinct.
 * The GetCategories overloads chain: the parameterless and department-array versions query
 * entities and hand them to the List<Category> overload, which builds the items.
 */
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        public static List<ListItem> GetAdjustmentTypes()
        {
            // Only Description and Id are projected, so Key is left unset on real rows, while the
            // sentinel below gets an empty Key.
            var item = Shared.DataContext.StockAdjustmentTypes.Select(x => new ListItem { Description = x.Description, Id = x.TypeId }).OrderBy(x => x.Description).ToList();
            // The sentinel is inserted after sorting, so the Id -1 "all" entry stays first
            // whatever its alphabetical position.
            item.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Stock Adjustments" });
            return item;
        }

        public static List<ListItem> GetChequeStatus()
        {
            // The statuses are hard-coded, not read from the database, and nothing sorts them, so
            // they keep this order. Changing an Id changes what a selected entry means to whoever
            // reads it.
            List<ListItem> list = new List<ListItem>();
            list.Add(new ListItem() { Id = -1, Description = "All Cheques" });
            list.Add(new ListItem() { Id = 0, Description = "Pending" });
            list.Add(new ListItem() { Id = 1, Description = "Presented" });
            list.Add(new ListItem() { Id = 2, Description = "Cleared" });
            list.Add(new ListItem() { Id = 3, Description = "Rejected" });
            list.Add(new ListItem() { Id = 4, Description = "Returned" });
            list.Add(new ListItem() { Id = 5, Description = "Replaced" });
            return list;
        }

        public static List<ListItem> GetCategories(string noSelectLabel = "All Categories")
        {
            // An empty array makes the next overload take its unfiltered branch and return every
            // category.
            return GetCategories(new int[] { }, noSelectLabel);
        }

        public static List<ListItem> GetCategories(int[] deptIds, string noSelectLabel = "All Categories")
        {
            // An empty array loads all categories and passes the caller's label through. A null
            // array throws, because LINQ's Any rejects a null source.
            if (!deptIds.Any())
            {
                return GetCategories(Shared.DataContext.Categories.ToList(), noSelectLabel);
            }

            // This keeps only categories whose DepartmentId is in deptIds. For example, {2, 5}
            // keeps categories of departments 2 and 5 only.
            return GetCategories(Shared.DataContext.Categories.Where(x => deptIds.Contains(x.DepartmentId)).ToList(), "All Categories");
        }

        public static List<ListItem> GetCategories(List<Category> categories, string noSelectLabel = "All Categories")
        {
            // The categories are already materialized, so this projection runs in memory and reads
            // each row's Department. Key joins the category and department descriptions, e.g.
            // "Boots Footwear", so a text search can match either. GroupId carries the department
            // id.
            var list = categories.Select(x => new ListItem { Id = x.CategoryId, Description = x.Description, GroupId = x.DepartmentId, Key = $"{x.Description} {x.Department.Description}" }).OrderBy(x => x.Description).ToList();
            list.Insert(0, new ListItem { Id = -1, Key = "", Description = noSelectLabel });
            return list;
        }

        public static List<ListItem> GetCategories(int departmentId)
        {
            // A negative id, such as the -1 sentinel from a department picker, skips filtering.
            if (departmentId >= 0)
            {
                var item = Shared.DataContext.Categories.Where(x => x.DepartmentId == departmentId).Select(x => new ListItem { Description = x.Description, Id = x.CategoryId, GroupId = x.DepartmentId }).OrderBy(x => x.Description).ToList();
                item.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Categories" });
                return item;
            }

            // GetCategories() still loads and sorts every category, and Take(1) then keeps only
            // the sentinel at index 0. A departmentId of -1 therefore yields a single "All
            // Categories" entry.
            return GetCategories().Take(1).ToList();
        }

        public static List<ListItem> GetManufacturers(string noSelectLabel = "All Manufacturers")
        {
            // Key repeats the manufacturer name, so the name serves both for display and for
            // search.
            var items = Shared.DataContext.Manufacturers.Select(x => new ListItem { Id = x.ManufacturerId, Description = x.Name, Key = x.Name }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = "", Description = noSelectLabel });
            return items;
        }

        public static List<ListItem> GetLocations()
        {
            // A null LocationGroupId becomes 0, so GroupId 0 stands for a location with no group.
            var items = Shared.DataContext.Locations.Select(x => new ListItem { Description = x.Description, Id = x.LocationId, GroupId = x.LocationGroupId ?? 0 }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Locations" });
            return items;
        }

        public static List<ListItem> GetGenders()
        {
            var items = Shared.DataContext.Genders.Select(x => new ListItem { Description = x.Description, Id = x.GenderId }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Genders" });
            return items;
        }

        public static List<ListItem> GetMaritals()
        {
            var items = Shared.DataContext.Maritals.Select(x => new ListItem { Description = x.Description, Id = x.MaritalId }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Marital Status" });
            return items;
        }

        public static List<ListItem> GetBloodGroups()
        {
            var items = Shared.DataContext.BloodGroups.Select(x => new ListItem { Description = x.Description, Id = x.BloodGroupId }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Blood Groups" });
            return items;
        }

        public static List<ListItem> GetGenotypes()
        {
            var items = Shared.DataContext.Genotypes.Select(x => new ListItem { Description = x.Description, Id = x.GenotypeId }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Genotypes" });
            return items;
        }

        public static List<ListItem> GetConsultationTypes()
        {
            List<ListItem> items = new List<ListItem>();
            items.Add(new ListItem { Description = "All Consultations Types", Id = -1 });
            items.Add(new ListItem { Description = "General", Id = 0 });
            items.Add(new ListItem { Description = "Medical Check", Id = 1 });
            items.Add(new ListItem { Description = "Antenatal", Id = 2 });
            items.Add(new ListItem { Description = "Baby Vaccination", Id = 3 });
            return items;
        }

        public static List<ListItem> GetAppointmentStatus()
        {
            List<ListItem> items = new List<ListItem>();
            items.Add(new ListItem { Description = "All Consultation Status", Id = -1, Key = string.Empty });
            items.Add(new ListItem { Description = "Open", Id = 0, Key = string.Empty });
            items.Add(new ListItem { Description = "Closed", Id = 1, Key = string.Empty });
            return items;
        }

        public static List<ListItem> GetBankAccounts()
        {
            // Only accounts whose TypeId equals the Bank enum value are listed. Key holds the
            // nominal id as text, e.g. NominalId 42 gives Key "42".
            var items = Shared.DataContext.Accounts.Where(x => x.TypeId == (int)ValbeVan.Common.Enums.AccountType.Bank).Select(x => new ListItem { Description = x.Description, Id = x.AccountId, Key = x.NominalId.ToString() }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Bank Accounts" });
            return items;
        }

        public static List<ListItem> GetCustomers()
        {
            // The columns are aliased to the ListItem property names Description and Key so the
            // repository can map rows by name. Key is bracketed because KEY is a reserved word in
            // T-SQL. Sorting happens in SQL, so inserting the sentinel afterwards keeps it first.
            var items = Shared.GetGenericRepository().GetList<ListItem>("SELECT Id, FullName AS Description, Tags AS [Key] FROM vw_Customers ORDER BY FullName");
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Customers" });
            return items;
        }

        public static List<ListItem> GetGuests()
        {
            // ORDER BY refers to the Description alias from the select list, which orders by
            // FullName just as GetCustomers does.
            var items = Shared.GetGenericRepository().GetList<ListItem>("SELECT Id, FullName AS Description, Tags AS [Key] FROM vw_Guests ORDER BY Description");
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Guests" });
            return items;
        }

        public static List<ListItem> GetRooms()
        {
            // Key repeats Description, so searching by key matches the room name.
            var items = Shared.DataContext.Rooms.Select(x => new ListItem { Description = x.Description, Id = x.Id, Key = x.Description }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Rooms" });
            return items;
        }

        public static IEnumerable GetReservationTypes()
        {
            // Although the declared return type is the non-generic IEnumerable, the object is a
            // List<ListItem>. Callers see only IEnumerable unless they cast.
            List<ListItem> items = new List<ListItem>();
            items.Add(new ListItem { Description = "All Types", Id = -1, Key = string.Empty });
            items.Add(new ListItem { Description = "Booking", Id = 0, Key = string.Empty });
            items.Add(new ListItem { Description = "Reservation", Id = 1, Key = string.Empty });
            return items;
        }

        public static IEnumerable GetRoomTypes()
        {
            // This is built the same way as GetRooms but exposed as IEnumerable. The sentinel is
            // inserted after sorting.
            var items = Shared.DataContext.RoomTypes.Select(x => new ListItem { Description = x.Description, Id = x.Id, Key = x.Description }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Room Types" });
            return items;
        }

        public static IEnumerable GetReservationStatus()
        {
            // The status codes run 0 to 3 after the -1 sentinel, and nothing sorts them, so they
            // keep this order.
            List<ListItem> items = new List<ListItem>();
            items.Add(new ListItem { Description = "All Status", Id = -1, Key = string.Empty });
            items.Add(new ListItem { Description = "Pending", Id = 0, Key = string.Empty });
            items.Add(new ListItem { Description = "Checked In", Id = 1, Key = string.Empty });
            items.Add(new ListItem { Description = "Checked Out", Id = 2, Key = string.Empty });
            items.Add(new ListItem { Description = "Cancelled", Id = 3, Key = string.Empty });
            return items;
        }

        public static List<ListItem> GetNominalLedgers(string description = "All Ledgers")
        {
            // There is no OrderBy here, so rows keep whatever order the view returns. Key carries
            // the ledger's TypeId as text.
            var items = Shared.DataContext.NominalLedgerViews.Select(x => new ListItem { Description = x.Description, Id = x.Id, Key = x.TypeId.ToString() }).ToList();
            // The sentinel label comes from the caller, so the same list can read "All Ledgers" or
            // a custom prompt.
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = description });
            return items;
        }

        public static List<ListItem> GetTransactorsForLedger()
        {
            // Distinct runs before sorting. No sentinel is added, so every entry is a real
            // transactor and a picker bound to it has no "all" option.
            return Shared.DataContext.TransactorViews.Select(x => new ListItem { Description = x.FullName, Id = x.TransactorId, Key = x.Tags }).Distinct().OrderBy(x => x.Description).ToList();
        }

        public static List<ListItem> GetCashAccountsForLedger()
        {
            // Both Key and Description hold the account description, and Distinct is applied
            // before sorting. There is no sentinel entry.
            return Shared.DataContext.AccountBalances.Select(x => new ListItem { Description = x.Description, Id = x.AccountId, Key = x.Description }).Distinct().OrderBy(x => x.Description).ToList();
        }

        public static List<ListItem> GetAccountsForLedger()
        {
            // Key joins the account, nominal ledger and account head descriptions, e.g. "Petty
            // Cash Cash Assets", so a search can match any of the three levels.
            return Shared.DataContext.Accounts.Select(x => new ListItem { Description = x.Description, Id = x.AccountId, Key = $"{x.Description} {x.NominalLedger.Description} {x.NominalLedger.AccountHead.Description}" }).Distinct().OrderBy(x => x.Description).ToList();
        }

        public static List<ListItem> GetAssetCategories(string description = "All Categories")
        {
            // The list is not sorted, so categories keep the order the query returns. The sentinel
            // is still placed first.
            var items = Shared.DataContext.AssetCategories.Select(x => new ListItem { Description = x.Description, Id = x.Id }).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = description });
            return items;
        }

        public static List<ListItem> GetAssetTypes(string description = "All Assets Types")
        {
            // Only the sentinel's label varies. Ids 0 and 1 are fixed, and no Key is set on any
            // entry.
            return new ListItem[] {
                new ListItem { Id = -1, Description = description },
                new ListItem { Id = 0, Description = "Depreciating Asset" },
                new ListItem { Id = 1, Description = "Appreciating Asset" }
            }.ToList();
        }

        public static List<ListItem> GetAssetStatus(string description = "All Assets Status")
        {
            // Ids 0 to 6 are fixed in this order after the -1 sentinel. The description text is
            // shown as written, including its lower-case entry.
            return new ListItem[] {
                new ListItem { Id = -1, Description = description },
                new ListItem { Id = 0, Description = "Available" },
                new ListItem { Id = 1, Description = "Repairs" },
                new ListItem { Id = 2, Description = "Damaged" },
                new ListItem { Id = 3, Description = "Lost" },
                new ListItem { Id = 4, Description = "Stolen" },
                new ListItem { Id = 5, Description = "transferred" },
                new ListItem { Id = 6, Description = "Sold" }
            }.ToList();
        }

        public static List<ListItem> GetProducts()
        {
            // Products come from a SQL script supplied by SqlFactory and are materialized as
            // ProductView rows, so the projection and sort below run in memory.
            var products = Shared.GetGenericRepository().GetList<ProductView>(SqlFactory.GetProductsScript());

            // GroupId carries ManufacturerId, which mirrors how the category lists carry
            // DepartmentId. Key carries the product's Tags for searching.
            var list = products.Select(x => new ListItem
            {
                Description = x.Description,
                Id = x.ProductId,
                GroupId = x.ManufacturerId,
                Key = x.Tags
            }).OrderBy(x => x.Description).ToList();

            list.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Products" });
            return list;
        }

        public static List<ListItem> GetSuppliers(string noSelectLabel = "All Suppliers")
        {
            // Suppliers are read from a view. FullName becomes the description and Tags the search
            // key.
            var items = Shared.DataContext.SupplierViews.Select(x => new ListItem { Description = x.FullName, Id = x.SupplierId, Key = x.Tags }).OrderBy(x => x.Description).ToList();

            // The caller can replace the sentinel label, e.g. with a "Select Supplier" prompt,
            // while keeping Id -1.
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = noSelectLabel });
            return items;
        }

        public static List<ListItem> GetCouponStatus()
        {
            // Three fixed entries: -1 for all coupons, then 0 for pending and 1 for redeemed.
            return new ListItem[] {
                new ListItem { Description = "All Coupons", Id = -1, Key = string.Empty },
                new ListItem { Description = "Pending Coupons", Id = 0, Key = string.Empty },
                new ListItem { Description = "Redeemed Coupons", Id = 1, Key = string.Empty }
            }.ToList();
        }

        public static List<ListItem> GetQualifications()
        {
            // Sorted by Description before the sentinel is inserted, as in the other lookup
            // tables.
            var items = Shared.DataContext.Qualifications.Select(x => new ListItem { Description = x.Description, Id = x.QualificationId }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Qualifications" });
            return items;
        }

        public static List<ListItem> GetDesignations()
        {
            // Built the same way as GetQualifications, with a sentinel labelled for designations.
            var items = Shared.DataContext.Designations.Select(x => new ListItem { Description = x.Description, Id = x.DesignationId }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem { Id = -1, Key = string.Empty, Description = "All Designations" });
            return items;
        }
    }
}
