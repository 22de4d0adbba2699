/*
 * Builds the option lists that report screens offer as filters and grouping choices. Each list is
 * a List of ListItem whose Id is the value the caller passes back. Fixed lists pair enum values
 * with text labels. The other lists are read through Shared.DataContext, Stocks or Products and
 * sorted by Description. Most lists open with a sentinel item of Id -1 that stands for "all" or
 * "any", so callers must treat -1 as no restriction rather than as a real key. Every call builds
 * and returns a new list, and the database-backed lists reflect the data at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Permit;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using System.Data;
using ValbeVan.Common.Extensions;

namespace ValbeVan.Repository
{
    public static partial class Report
    {
        /// <summary>
        /// Builds the grouping choices for transfer reports. The fixed keys come first, then any
        /// custom tags defined for products. Fixed keys carry GroupId -1, and each tag carries its
        /// tag type as GroupId. Callers can use GroupId to tell a fixed key from a tag, because Id
        /// alone mixes SalesSummaryKeys values with CustomTag ids.
        /// </summary>
        public static List<ListItem> GetTransferSummaryKeys()
        {
          //  Summary keys
            List<ListItem> keys = new List<ListItem>() {
                new ListItem(){Id = (int)SalesSummaryKeys.Department, GroupId = -1, Description = "Summarize by Departments" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Category, GroupId = -1, Description = "Summarize by Categories" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Manufacturer, GroupId = -1, Description = "Summarize by Manufacturers" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Product, GroupId = -1, Description = "Summarize by Products" },
                //for  stock transfer only
                new ListItem(){ Id = (int)SalesSummaryKeys.Store, GroupId = -1, Description = "Summarize by Store" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Outlet, GroupId = -1, Description = "Summarize by Outlet" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Staff, GroupId = -1, Description = "Summarize by Staff" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Day, GroupId = -1, Description = "Summarize by Day" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Week, GroupId = -1, Description = "Summarize by Week" },
                new ListItem(){ Id = (int)SalesSummaryKeys.Month, GroupId = -1, Description = "Summarize by Month" },
            };


            // ToList loads the product tags into memory, so the Select below, which calls GetName
            // on x.Type, runs as ordinary code over that list.
            List<CustomTag> cTags = Shared.DataContext.CustomTags.Where(x => x.TypeId == (int)CustomTagType.Products).ToList();
            // The Any check only skips an empty AddRange; with no product tags the result holds
            // just the ten fixed keys.
            if (cTags.Any()) // Custom Tags
            {
                // Each tag's label joins the name that GetName gives for its tag type with the
                // tag's own description, after the same "Summarize by" prefix the fixed keys use.
                keys.AddRange(cTags.Select(x => new ListItem()
                {
                    Id = x.Id,
                    Description = string.Format("Summarize by {0} {1}", x.Type.GetName(), x.Description),
                    GroupId = (int)x.Type
                }));
            }

            // The result is ordered alphabetically by Description. Every label starts with
            // "Summarize by ", so the text after that prefix decides the order, and tag items end
            // up interleaved among the fixed keys.
            return keys.OrderBy(x => x.Description).ToList();
        }//..GetTransferSummaryKeys
        /// <summary>
        /// Grouping choices for the RP reports, built the same way as GetTransferSummaryKeys but
        /// from RPSummaryKeys and from custom tags of the Transactors type. The four fixed keys
        /// carry GroupId -1 and tag items carry their tag type, so GroupId is what separates enum
        /// values from tag ids that may share the same Id.
        /// </summary>
        public static List<ListItem> GetRPSummaryKeys()
        {         
            List<ListItem> keys = new List<ListItem>() {
                new ListItem(){ Id = (int)RPSummaryKeys.Users, GroupId = -1, Description = "Summarize by Transactors" },                                
                //Transactors
                new ListItem(){ Id = (int)RPSummaryKeys.Day, GroupId = -1, Description = "Summarize by Day" },
                new ListItem(){ Id = (int)RPSummaryKeys.Week, GroupId = -1, Description = "Summarize by Week" },
                new ListItem(){ Id = (int)RPSummaryKeys.Month, GroupId = -1, Description = "Summarize by Month" },
            };

            //Custom Tags
            List<CustomTag> cTags = Shared.DataContext.CustomTags.Where(x => x.TypeId == (int)CustomTagType.Transactors).ToList();
            // With no Transactors tags, only the four fixed keys are returned.
            if (cTags.Any()) //Custom Tags
            {
                keys.AddRange(cTags.Select(x => new ListItem()
                {
                    Id = x.Id,
                    Description = string.Format("Summarize by {0} {1}", x.Type.GetName(), x.Description),
                    GroupId = (int)x.Type
                }));
            }

            // Sorting by Description mixes the tag items in among the fixed keys alphabetically.
            return keys.OrderBy(x => x.Description).ToList();
        }//..GetRPSummaryKeys
        /// <summary>
        /// Offers exactly two account choices and no -1 sentinel, so a caller always receives a
        /// concrete Accounts value; GroupId and Key are not set here.
        /// </summary>
        public static List<ListItem> GetRPAccounts() 
        {
            List<ListItem> accts = new List<ListItem>();            
           
            accts.Add(new ListItem() {Id = (int)Accounts.Receivables, Description = "Receivable Accounts" });
            accts.Add(new ListItem() {Id = (int)Accounts.Payables, Description = "Payable Accounts" });
                       
            return accts;
        }//..GetRPAccounts


        /// <summary>
        /// The six filter modes are returned in the order they are added, unsorted and with no -1
        /// item.
        /// </summary>
        public static List<ListItem> GetSalesFilterModes()
        {
            List<ListItem> modes = new List<ListItem>();
            modes.Add(new ListItem() { Id = (int)SalesFilterList.Products, Description = "List Products" });
            modes.Add(new ListItem() { Id = (int)SalesFilterList.Category, Description = "List Categories" });                    
            modes.Add(new ListItem() { Id = (int)SalesFilterList.Department, Description = "List Departments" });
            modes.Add(new ListItem() { Id = (int)SalesFilterList.Manufacturer, Description = "List Manufacturers" });
            modes.Add(new ListItem() { Id = (int)SalesFilterList.Store, Description = "List Stores" });
            modes.Add(new ListItem() { Id = (int)SalesFilterList.Transactor, Description = "List Transactors" });                           
            return modes;
        }//..GetSalesFilterModes
        /// <summary>
        /// SalesTranx.All is a real enum value here rather than the -1 sentinel the other lists
        /// use, so callers detect "all" by comparing against that enum value.
        /// </summary>
        public static List<ListItem> GetSalesTranxKeys()
        {
            List<ListItem> trnx = new List<ListItem>();
            trnx.Add(new ListItem() { Id = (int)SalesTranx.All, Description = "All Transactions" });
            trnx.Add(new ListItem() { Id = (int)SalesTranx.SalesAndRefund, Description = "Sales And Refund" });          
            trnx.Add(new ListItem() { Id = (int)SalesTranx.SalesOnly, Description = "Sales Only" });
            trnx.Add(new ListItem() { Id = (int)SalesTranx.RefundOnly, Description = "Refund Only" });
            trnx.Add(new ListItem() { Id = (int)SalesTranx.OutletTransfer, Description = "Outlet Transfer Only" });            
            return trnx;
        }//..GetSalesTranxKeys
        /// <summary>
        /// Id -1 means every item type; the remaining entries are SalesReportItemType values in a
        /// fixed order.
        /// </summary>
        public static List<ListItem> GetSalesReportItemTypes()
        {
           return new List<ListItem>(){
                new ListItem(){Id = -1, Description = "All Sales"},
                new ListItem(){Id = (int)SalesReportItemType.Product, Description = "Product Sales"},
                new ListItem(){Id = (int)SalesReportItemType.Service, Description = "Service Sales"},
                new ListItem(){Id = (int)SalesReportItemType.Combo, Description = "Combo Sales"},
                new ListItem(){Id = (int)SalesReportItemType.Reservation, Description = "Reservations"},
                new ListItem(){Id = (int)SalesReportItemType.RoomExtension, Description = "Room Extensions"},
                new ListItem(){Id = (int)SalesReportItemType.RoomChange, Description = "Room Change"},
           };
        }//..GetSalesReportItemTypes
        /// <summary>
        /// Interval.None is presented as "Manual", and the list has no -1 sentinel.
        /// </summary>
        public static List<ListItem> GetIntervals()
        {
            List<ListItem> prices = new List<ListItem>() {
                new ListItem() { Id = (int)Interval.None, Description = "Manual" },
                new ListItem() { Id = (int)Interval.Daily, Description = "Daily" },
                new ListItem() { Id = (int)Interval.Weekly, Description = "Weekly" },
                new ListItem() { Id = (int)Interval.BiWeekly, Description = "BiWeekly" },
                new ListItem() { Id = (int)Interval.Monthly, Description = "Monthly" },
                new ListItem() { Id = (int)Interval.BiMonthly, Description = "BiMonthly" },
                new ListItem() { Id = (int)Interval.Quaterly, Description = "Quaterly" },
                new ListItem() { Id = (int)Interval.Semiannually, Description = "Semiannually" },
                new ListItem() { Id = (int)Interval.Annually, Description = "Annually" }
            };
            // ToList copies the list just built, so the caller gets a separate list holding the
            // same items.
            return prices.ToList();
        }//..GetIntervals        
        /// <summary>
        /// Id -1 stands for every price type; the other Ids are PriceTypes values.
        /// </summary>
        public static List<ListItem> GetPriceTypes()
        {
           return new List<ListItem>() {
                new ListItem(){Id = -1, Description = "All Types"},
                new ListItem(){Id = (int)PriceTypes.Cost, Description = "Cost Price"},
                new ListItem(){Id = (int)PriceTypes.SellingPrice, Description = "Selling Price"},
                new ListItem(){Id = (int)PriceTypes.BulkPrice, Description = "Bulk Price"},
                new ListItem(){Id = (int)PriceTypes.WholeSale, Description = "Wholesale Price"},
                new ListItem(){Id = (int)PriceTypes.PriceProfile, Description = "Price Profile"},
            };
        }//..GetPriceTypes        
        /// <summary>
        /// Outlets are mapped and sorted by Description in the query, and the "All Outlets"
        /// sentinel is then inserted at index 0.
        /// </summary>
        public static List<ListItem> GetOutlets()
        {
            List<ListItem> outlets = Shared.DataContext.Outlets.Select(x => new ListItem { Description = x.Description, Id = x.OutletId }).OrderBy(x => x.Description).ToList();
            outlets.Insert(0, new ListItem() { Id = -1, Description = "All Outlets" });

            // The blank-description filter runs after the insert. Outlets with a null or empty
            // description are dropped, while the sentinel stays first. Example: outlets "B", ""
            // and "A" sort to "", "A", "B"; after the insert the list is sentinel, "", "A", "B";
            // the filter leaves sentinel, "A", "B".
            return outlets.Where(x=>!string.IsNullOrEmpty(x.Description)).ToList();          
        }//..GetOutlets
        /// <summary>
        /// Lists every row of StaffViews by FullName with Id set to StaffId. Rows with a blank name
        /// are filtered out after the sentinel is inserted.
        /// </summary>
        public static List<ListItem> GetStaffs()
        {
            List<ListItem> staffs = Shared.DataContext.StaffViews.Select(x => new ListItem { Description = x.FullName, Id = x.StaffId }).OrderBy(x => x.Description).ToList();
            staffs.Insert(0, new ListItem() { Id = -1, Description = "All Staff" });

            return staffs.Where(x=>!string.IsNullOrEmpty(x.Description)).ToList();          
        }//..GetStaffs
        /// <summary>
        /// Same shape as GetStaffs but limited to staff that are Active and not Disengaged. The
        /// sentinel keeps Id -1 and the label "All Staff".
        /// </summary>
        public static List<ListItem> GetActiveStaffs()
        {
            List<ListItem> staffs = Shared.DataContext.StaffViews.Where(x => x.Active && !x.Disengaged).Select(x => new ListItem { Description = x.FullName, Id = x.StaffId }).OrderBy(x => x.Description).ToList();
            staffs.Insert(0, new ListItem() { Id = -1, Description = "All Staff" });

            return staffs.Where(x => !string.IsNullOrEmpty(x.Description)).ToList();
        }//..GetActiveStaffs
        /// <summary>
        /// Only account items whose TypeId equals AccountItemTypes.Expenses are offered. Blank
        /// descriptions are dropped after the sentinel is inserted.
        /// </summary>
        public static List<ListItem> GetExpenseItems()
        {
            List<ListItem> items = Shared.DataContext.AccountItems.Where(x=>x.TypeId == (int)AccountItemTypes.Expenses).Select(x => new ListItem { Description = x.Description, Id = x.ItemId }).OrderBy(x => x.Description).ToList();
            items.Insert(0, new ListItem() { Id = -1, Key = string.Empty, Description = "All Expense Items" });

            return items.Where(x => !string.IsNullOrEmpty(x.Description)).ToList();
        }//..GetExpenseItems        
        /// <summary>
        /// Key carries the Username alongside the UserId, so a caller can filter by either. The
        /// sentinel has an empty Key and Id -1.
        /// </summary>
        public static List<ListItem> GetUsers()
        {
            List<ListItem> users = Shared.DataContext.UserViews.Select(x => new ListItem { Description = x.FullName, Key = x.Username, Id = x.UserId }).OrderBy(x => x.Description).ToList();
            users.Insert(0, new ListItem() { Id = -1, Key = string.Empty, Description = "All Users" });

            return users.Where(x => !string.IsNullOrEmpty(x.Description)).ToList();
        }//..GetUsers
        /// <summary>
        /// Runs the same query as GetUsers and differs only in the sentinel label. The Ids here are
        /// UserId values, not the StaffId values that GetStaffs returns.
        /// </summary>
        public static List<ListItem> GetUserStaffs()
        {
            List<ListItem> users = Shared.DataContext.UserViews.Select(x => new ListItem { Description = x.FullName, Key = x.Username, Id = x.UserId }).OrderBy(x => x.Description).ToList();
            users.Insert(0, new ListItem() { Id = -1, Key = string.Empty, Description = "All Staff" });

            return users.Where(x => !string.IsNullOrEmpty(x.Description)).ToList();
        }//..GetUserStaffs
        /// <summary>
        /// GroupId flags whether a store allows sales: 1 when AllowSales is true, 0 otherwise. Key
        /// holds the store name. Unlike the people and outlet lists, no blank-name filter is
        /// applied.
        /// </summary>
        public static List<ListItem> GetStores()
        {
            List<ListItem> allStores = Shared.DataContext.Stores.Select(x => new ListItem { 
                Id = x.StoreId, Description = x.Name, GroupId = x.AllowSales ? 1 : 0, 
                Key = String.Format("{0}",x.Name) }).OrderBy(x => x.Description).ToList();

            // The sentinel gets an empty Key and no GroupId.
            allStores.Insert(0, new ListItem() { Id = -1, Key = "", Description = "All Stores" });
            return allStores;
        }//..GetStores        
        /// <summary>
        /// Stores come from Stocks.GetStores with salesAllowed passed straight through. Unlike the
        /// parameterless overload, Key is not set on the store items, and GroupId is still derived
        /// from AllowSales.
        /// </summary>
        public static List<ListItem> GetStores(bool salesAllowed)
        {
            List<ListItem> allStores = new Stocks().GetStores(salesAllowed).Select(x => new ListItem
            {
                Description = x.Name,
                Id = x.StoreId,
                GroupId = x.AllowSales ? 1 : 0
            }).OrderBy(x => x.Description).ToList();

            allStores.Insert(0, new ListItem() { Id = -1, Key = string.Empty, Description = "All Stores" });
            return allStores;
        }//..GetStores
        public static List<ListItem> GetStockTypes()
        {
            // Every stock type is listed by Description, with the "All Stock Types" sentinel
            // inserted at index 0.
            List<ListItem> types = Shared.DataContext.StockTypes.Select(x => new ListItem() { Description = x.Description, Id = x.TypeId }).OrderBy(x => x.Description).ToList();
            types.Insert(0, new ListItem() { Id = -1, Key = string.Empty, Description = "All Stock Types" });
            return types;
        }//..GetStockTypes
        /// <summary>
        /// Restricts the list to the given StockTypes values. With no arguments, typeIds is empty,
        /// nothing matches, and only the sentinel is returned. Repeating a value does not repeat a
        /// row, because the filter runs over the StockTypes table. An explicit null array makes the
        /// Select call throw ArgumentNullException.
        /// </summary>
        public static List<ListItem> GetStockTypes(params StockTypes[] types)
        {
            // typeIds is a lazy sequence of the enum values cast to int; it is used by the
            // Contains check inside the query.
            var typeIds = types.Select(o => (int)o);
            List<ListItem> typeItems = Shared.DataContext.StockTypes.Where(x => typeIds.Contains(x.TypeId))
               .Select(x => new ListItem() { Description = x.Description, Id = x.TypeId }).OrderBy(x => x.Description).ToList();
            typeItems.Insert(0, new ListItem() { Id = -1, Key = string.Empty, Description = "All Stock Types" });
            return typeItems;
        }//..GetStockTypes

        /// <summary>
        /// Id -1 is the "All Stocks" choice; the other two Ids are IncentiveType values.
        /// </summary>
        public static List<ListItem> GetIncentiveTypes()
        {
            return new List<ListItem>(){
                new ListItem() {Id = -1, Key = string.Empty, Description = "All Stocks"},
                new ListItem() {Id = (int)IncentiveType.Stock, Key = string.Empty, Description = "Stock Reward"},
                new ListItem() {Id = (int)IncentiveType.Product, Key = string.Empty, Description = "Product Sample"}, 
            };
        }//..GetIncentiveTypes
        /// <summary>
        /// Ids 1, 2 and 3 are plain numbers meaning less than, equal to and greater than, not enum
        /// values, so callers must compare against these literals. Id -1 means no stock filter, and
        /// the colon in each label leads into a quantity entered alongside.
        /// </summary>
        public static List<ListItem> GetStoreModes()
        {
            return new List<ListItem>(){
              new ListItem(){ Id = -1, Key = string.Empty, Description = "All Stocks"},
              new ListItem(){ Id = 1, Key = string.Empty, Description = "Stock Less Than:"},
              new ListItem(){ Id = 2, Key = string.Empty, Description = "Stock Equal To:"},
              new ListItem(){ Id = 3, Key = string.Empty, Description = "Stock Greater Than:"},
            };
        }//..GetStoreModes
        /// <summary>
        /// Id -1 covers every stock-in type; the other Ids are StockAgeModes values.
        /// </summary>
        public static List<ListItem> GetStoreAgeModes()
        {
            return new List<ListItem>(){
              new ListItem(){ Id = -1, Key = string.Empty, Description = "All Stock-in types"},
              new ListItem(){ Id = (int)StockAgeModes.Adjustment, Key = string.Empty, Description = "Stock-in by Adjustments"},
              new ListItem(){ Id = (int)StockAgeModes.Supply, Key = string.Empty, Description = "Stock Posting / Purchase"},              
              new ListItem(){ Id = (int)StockAgeModes.Transfer, Key = string.Empty, Description = "Transfer from other Outlets"}
            };
        }//..GetStoreAgeModes
        /// <summary>
        /// Uses the same -1, 1, 2, 3 scheme as GetStoreModes, applied to amounts instead of stock
        /// levels.
        /// </summary>
        public static List<ListItem> GetAmoutModes()
        {
            return new List<ListItem>(){
              new ListItem(){ Id = -1, Key = string.Empty, Description = "Any Amount"},
              new ListItem(){ Id = 1, Key = string.Empty, Description = "Amount Less Than:"},
              new ListItem(){ Id = 2, Key = string.Empty, Description = "Amount Equal To:"},
              new ListItem(){ Id = 3, Key = string.Empty, Description = "Amount Greater Than:"},
            };
        }//..GetAmoutModes        
        /// <summary>
        /// A storeId of 0 or more returns the total-stock wording, where 1 and 3 read as
        /// less-or-equal and greater-or-equal. A negative id, such as the -1 "All Stores" sentinel,
        /// falls back to the parameterless list. Example: storeId 5 yields "Total Stock Less or
        /// equal to:", while storeId -1 yields "Stock Less Than:".
        /// </summary>
        public static List<ListItem> GetStoreModes(int storeId)
        {
            if (storeId >= 0)
            {
                return new List<ListItem>(){
                  new ListItem(){ Id = -1, Key = string.Empty, Description = "All Product Stocks"},
                  new ListItem(){ Id = 1, Key = string.Empty, Description = "Total Stock Less or equal to:"},
                  new ListItem(){ Id = 2, Key = string.Empty, Description = "Total Stock Equal To:"},
                  new ListItem(){ Id = 3, Key = string.Empty, Description = "Total Stock Greater or equal to:"},
                };
            }

            return GetStoreModes();
        }//..GetStoreModes
        /// <summary>
        /// defaultString only replaces the sentinel's label; its Id stays -1. Profiles come from
        /// Products.GetPriceProfiles, sorted by Description.
        /// </summary>
        public static List<ListItem> GetPriceProfiles(string defaultString = "All Price Profiles")
        {
            List<ListItem> profiles = new Products().GetPriceProfiles()
                .Select(x => new ListItem
                {
                    Description = x.Description,
                    Id = x.ProfileId
                }).OrderBy(x => x.Description).ToList();

            profiles.Insert(0, new ListItem() { Id = -1, Key = string.Empty, Description = defaultString });

            return profiles;
        }//..GetPriceProfiles
        /// <summary>
        /// Key is set to the department description as well as Description. noSelectLabel changes
        /// only the sentinel's text, not its Id of -1.
        /// </summary>
        public static List<ListItem> GetDepartments(string noSelectLabel = "All Departments")
        {
            List<ListItem> departments = Shared.DataContext.Departments.Select(x => new ListItem { Id = x.DepartmentId, Description = x.Description, Key = x.Description }).OrderBy(x => x.Description).ToList();
            departments.Insert(0, new ListItem() { Id = -1, Key = "", Description = noSelectLabel });

            return departments;
        }//..GetDepartments
        /// <summary>
        /// Id -1 means no price-to-cost restriction; the others are PriceCostFilter values
        /// comparing selling price to cost.
        /// </summary>
        public static List<ListItem> GetPriceCostFilter(string noSelectLabel = "All Pricing")
        {
            return new List<ListItem>()
            {
                new ListItem() { Id = -1, Description = noSelectLabel },
                new ListItem() { Id = (int)PriceCostFilter.PriceGtCost, Description =  "Price > Cost" },
                new ListItem() { Id = (int)PriceCostFilter.PriceEqCost, Description =  "Price = Cost" },
                new ListItem() { Id = (int)PriceCostFilter.PriceLtCost, Description =  "Price < Cost" },
            };
        }//..GetPriceCostFilter
        /// <summary>
        /// Only two sources and no -1 item, so a caller always picks either Wholesale or Retail.
        /// </summary>
        public static List<ListItem> GetProformaSources()
        {
            return new List<ListItem>()
            {                
                new ListItem() { Id = (int)ProformaSource.Wholesale, Description=  "Wholesale" },
                new ListItem() { Id = (int)ProformaSource.Retail, Description =  "Retail" },
            };
        }//..GetProformaSources
        /// <summary>
        /// Id -1 covers every refund status; the four RefundStatus values follow in a fixed order.
        /// </summary>
        public static List<ListItem> GetRefundStatus()
        {
            return new List<ListItem>()
            {                
                new ListItem() { Id = -1, Description=  "All Refunds" },
                new ListItem() { Id = (int)RefundStatus.Pending, Description=  "Pending" },
                new ListItem() { Id = (int)RefundStatus.Rejected, Description =  "Rejected" },
                new ListItem() { Id = (int)RefundStatus.Authorized, Description =  "Authorized" },
                new ListItem() { Id = (int)RefundStatus.Completed, Description =  "Completed" },
             
            };
        }//..GetRefundStatus
        /// <summary>
        /// Id -1 covers both refund types; the other Ids are RefundTypes values.
        /// </summary>
        public static List<ListItem> GetRefundTypes()
        {
            return new List<ListItem>()
            {                
                new ListItem() { Id = -1, Description=  "All Refunds Types" },
                new ListItem() { Id = (int)RefundTypes.Normal, Description=  "Normal" },
                new ListItem() { Id = (int)RefundTypes.DestroyReceipt, Description =  "Destroy Receipt" }, 
            };
        }//..GetRefundTypes
    }//..Report
}//..Namespace
