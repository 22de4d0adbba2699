/*
 * Lists, looks up, saves, flags, deletes and disables customer records, and hands each change to
 * Shared.SyncGenerator for replication. The list queries are built as SQL text against the
 * customer views and run through the generic repository, while single-record work goes through the
 * LINQ data context taken from Shared.DataContext. Every write follows the same order: change the
 * data, call SubmitChanges or run a command, then call SyncGenerator.Generate with Insert, Update
 * or Delete. Merge turns customer views into TransactorView objects before passing them to
 * Shared.Merge.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using System.Linq;
using ValbeVan.Desktop.Common;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Repository
{
    /// <summary>
    /// Holds no fields, so each call gets its data context or generic repository from Shared.
    /// </summary>
    public class Customers
    {
        /// <summary>
        /// Passes an empty query, so no Tags filter is added.
        /// </summary>
        public List<CustomerView> GetCustomers(bool excludeCashCustomer = false)
        {
            return GetCustomers(string.Empty, excludeCashCustomer);
        }

        public List<CustomerView> GetCustomers(string query, bool excludeCashCustomer = false)
        {
            // The empty outlet id, null birthday filter and a price profile id of -1 each turn
            // their filter off; count keeps its default of 10000.
            return GetCustomers(query, string.Empty, null, -1, excludeCashCustomer);
        }

        /// <summary>
        /// Each filter is added only when its argument is set, and every fragment starts with AND,
        /// so the fragments combine after the base WHERE. For priceProfileId, -1 adds nothing, 0
        /// adds "PriceProfileId IS NULL", and 3 adds "PriceProfileId = 3".
        /// </summary>
        public List<CustomerView> GetCustomers(string query, string outletId, BirthdayFilterItem birthdayFilter, int priceProfileId, bool excludeCashCustomer = false, int count = 10000)
        {
            // With excludeCashCustomer false the condition is "Id >= 0"; with true it is "Id > 0",
            // so only the row with Id 0 is dropped. The trailing spaces keep the joined fragments
            // apart.
            var builder = new StringBuilder(string.Format("SELECT TOP({0}) * FROM vw_Customers ", count) +
                                            "WHERE Id " + (excludeCashCustomer ? ">" : ">=") + " 0 ");

            if (!string.IsNullOrEmpty(query))
            {
                // Single quotes are doubled so the value stays inside the SQL literal, for example
                // O'Neil becomes '%O''Neil%'.
                builder.Append("AND Tags LIKE '%" + query.Replace("'", "''") + "%' ");
            }

            //---birthday filter---
            if (birthdayFilter != null && birthdayFilter.Filter != BirthdayFilters.None)
            {
                // The returned text is placed between fragments that start with AND, so it needs
                // the same leading AND and a trailing space for the SQL to stay valid. It gets the
                // current time from Shared.Now.
                builder.Append(BirthdayFilterItem.GetFilterSql(birthdayFilter.Filter, Shared.Now));
            }

            //---outlet filter---
            if (!string.IsNullOrEmpty(outletId))
            {
                // LIKE has no wildcards added here, so it matches the whole outlet id unless the
                // id itself holds % or _.
                builder.Append("AND CreatedOutletId LIKE '" + outletId.Replace("'", "''") + "' ");
            }

            //--price profile filter---
            if (priceProfileId >= 0)
                builder.Append(priceProfileId > 0 ? string.Format("AND PriceProfileId = {0} ", priceProfileId) : "AND PriceProfileId IS NULL ");

            // TOP takes the first count rows in this FullName order.
            builder.Append("ORDER BY FullName ");

            return Shared.GetGenericRepository().GetList<CustomerView>(builder.ToString());
        }

        /// <summary>
        /// Includes stats for purchase summary (invoice count, amount, quantity and points)
        /// </summary>
        /// <param name="query"></param>
        /// <param name="excludeCashCustomer"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<CustomerSalesSummary> GetCustomersWithStats(string query, bool excludeCashCustomer = false, int count = 10000)
        {
            // Turns off the outlet, birthday and price profile filters but passes count through.
            return GetCustomersWithStats(query, string.Empty, null, -1, excludeCashCustomer, count);
        }

        /// <summary>
        /// Includes stats for purchase summary (invoice count, amount, quantity and points)
        /// </summary>
        /// <param name="query"></param>
        /// <param name="excludeCashCustomer"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<CustomerSalesSummary> GetCustomersWithStats(string query, string outletId, BirthdayFilterItem birthdayFilter, int priceProfileId, bool excludeCashCustomer = false, int count = 10000)
        {
            // Unlike GetCustomers, excluding here drops every id up to
            // Defaults.Transactors.MaxSystemId, not just 0. The filters that follow are built the
            // same way.
            var builder = new StringBuilder(string.Format("SELECT TOP({0}) * FROM vw_CustomerSalesSummary ", count) +
                                            "WHERE Id " + (excludeCashCustomer ? string.Format("> {0}", ValbeVan.Common.Configuration.Defaults.Transactors.MaxSystemId) : ">= 0") + " ");

            if (!string.IsNullOrEmpty(query))
            {
                builder.Append("AND Tags LIKE '%" + query.Replace("'", "''") + "%' ");
            }

            //---birthday filter---
            if (birthdayFilter != null && birthdayFilter.Filter != BirthdayFilters.None)
            {
                builder.Append(BirthdayFilterItem.GetFilterSql(birthdayFilter.Filter, Shared.Now));
            }

            //---outlet filter---
            if (!string.IsNullOrEmpty(outletId))
            {
                builder.Append("AND CreatedOutletId LIKE '" + outletId.Replace("'", "''") + "' ");
            }

            //--price profile filter---
            if (priceProfileId >= 0)
                builder.Append(priceProfileId > 0 ? string.Format("AND PriceProfileId = {0} ", priceProfileId) : "AND PriceProfileId IS NULL ");

            builder.Append("ORDER BY FullName ");

            return Shared.GetGenericRepository().GetList<CustomerSalesSummary>(builder.ToString());
        }

        public List<Customer> GetNoneCreditCustomers()
        {
            // Leaves out Id 0 and any customer that has a row in CreditCustomers.
            var query = "SELECT * FROM Customers " +
                         "WHERE (Id <> " + 0 + ") " +
                         "AND (Id NOT IN " +
                         "(SELECT Id FROM CreditCustomers))";

            return Shared.DataContext.ExecuteQuery<Customer>(query).ToList();
        }

        public List<Customer> GetNoneLoyalCustomers()
        {
            // Same pattern as GetNoneCreditCustomers, but checks LoyalCustomers.
            var query = "SELECT * FROM Customers " +
                        "WHERE (Id <> " + 0 + ") " +
                        "AND (Id NOT IN " +
                        "(SELECT Id FROM LoyalCustomers))";

            return Shared.DataContext.ExecuteQuery<Customer>(query).ToList();
        }

        public List<CustomTag> GetTags()
        {
            // Keeps only tags whose TypeId is the Transactors tag type, sorted by Description.
            return Shared.DataContext.CustomTags.Where(x => x.TypeId == (int)CustomTagType.Transactors).OrderBy(x => x.Description).ToList();
        }

        public List<string> GetTagCategories()
        {
            // GROUP BY returns each category once.
            return Shared.DataContext.ExecuteQuery<string>("SELECT Category FROM Tags GROUP BY Category ORDER BY Category").ToList();
        }

        public Customer GetCustomer(int customerId)
        {
            // First throws InvalidOperationException when no customer has this id.
            return Shared.DataContext.Customers.First(x => x.CustomerId == customerId);
        }

        public CustomerView GetCustomerView(int customerId)
        {
            var query = SqlFactory.GetSelectByIdQuery("vw_Customers", customerId, "Id");
            return Shared.GetGenericRepository().Get<CustomerView>(query);
        }

        public int Save(Customer model)
        {
            // Starts as Insert and is switched to Update when the model already has an id.
            SyncFunctions source = SyncFunctions.Insert;

            var dataContext = Shared.DataContext;
            // Counts other customers that share this code or mobile number. The {n} placeholders
            // are passed to ExecuteQuery as parameters. A null code or number is compared as an
            // empty string. model.Transactor must not be null.
            var query = "SELECT COUNT(*) AS Count FROM vw_Customers " +
                        "WHERE (Id <> {0}) AND " +
                        "((Code = {1}) OR (MobileNo = {2}))";

            if (dataContext.ExecuteQuery<int>(query, model.CustomerId, model.Code ?? string.Empty, model.Transactor.MobileNo ?? string.Empty).FirstOrDefault() > 0)
            {
                throw new InvalidOperationException("The code or phone number entered is in use by another customer, \nplease check the code and phone number try again.");
            }

            // A positive CustomerId marks an existing record.
            if (model.CustomerId > 0)
            {
                //---1 means update---
                source = SyncFunctions.Update;

                //---update transactor tags---
                var sql = string.Format("DELETE FROM TransactorTags WHERE TransactorId = {0};", model.CustomerId);
                // This command runs at once. Then the model's tags are appended, so the stored tag
                // set is replaced by model.Transactor.TransactorTags.
                dataContext.ExecuteCommand(sql);

                // Values are copied onto the tracked entity one field at a time. Fields not listed
                // here, such as Active and ExemptTax, keep their stored values.
                var source_model = dataContext.Customers.First(x => x.CustomerId == model.CustomerId);
                source_model.Code = model.Code;
                source_model.CreditLimit = model.CreditLimit;
                source_model.DaysLimit = model.DaysLimit;
                source_model.Birthday = model.Birthday;
                source_model.PriceProfileId = model.PriceProfileId;

                source_model.Transactor.FirstName = model.Transactor.FirstName;
                source_model.Transactor.LastName = model.Transactor.LastName;
                source_model.Transactor.Address = model.Transactor.Address;
                source_model.Transactor.MobileNo = model.Transactor.MobileNo;
                source_model.Transactor.EmailAddress = model.Transactor.EmailAddress;
                source_model.Transactor.UpdatedBy = model.Transactor.UpdatedBy;
                source_model.Transactor.UpdatedOn = model.Transactor.UpdatedOn;
                source_model.Transactor.TransactorTags.AddRange(model.Transactor.TransactorTags);
            }
            else
            {
                // New records get CreatedOn from Shared.Now before being queued for insert.
                model.CreatedOn = Shared.Now;
                dataContext.Customers.InsertOnSubmit(model);
            }
            // For an insert, SubmitChanges fills in the generated CustomerId on model, which the
            // reload below and the return value depend on.
            dataContext.SubmitChanges();
            dataContext.SetUniversalIds(); //---ensure ids are set---

            //---process for replication---
            dataContext = Shared.DataContext;
            // The record is read again through Shared.DataContext, and the reloaded record is what
            // goes to the sync generator.
            var target_model = dataContext.Customers.First(x => x.CustomerId == model.CustomerId);

            Shared.SyncGenerator.Generate(target_model, source);

            // For an insert this is the newly generated id.
            return model.CustomerId;
        }

        public List<TransactorTag> GetTransactorTags(int customerId)
        {
            // The customer id is compared directly with TransactorId.
            return Shared.DataContext.TransactorTags.Where(x => x.TransactorId == customerId).ToList();
        }

        public void ChangeLoyaltyStatus(int customerId, string name)
        {
            // Any id below 18 is refused; name is used only in the message.
            if (customerId < 18)
                throw new InvalidOperationException("loyalty cannot be enabled for " + name);

            var dataContext = Shared.DataContext;
            var model = dataContext.Customers.First(x => x.CustomerId == customerId);
            // Toggles Active, so a second call restores the earlier value.
            model.Active = !model.Active;

            dataContext.SubmitChanges();

            Shared.SyncGenerator.Generate(model, SyncFunctions.Update);//---since replace is false---
        }

        public void ChangeTaxStatus(int customerId, string name)
        {
            if (customerId < 18)
                throw new InvalidOperationException("Tax status cannot be set for " + name);

            var dataContext = Shared.DataContext;
            var model = dataContext.Customers.First(x => x.CustomerId == customerId);
            // Toggles ExemptTax, so a second call restores the earlier value.
            model.ExemptTax = !model.ExemptTax;

            dataContext.SubmitChanges();

            Shared.SyncGenerator.Generate(model, SyncFunctions.Update); //---since replace is false---
        }

        public void Delete(int customerId, string name)
        {
            if (customerId < 18)
                throw new InvalidOperationException(string.Format("{0} cannot be deleted", name));

            var dataContext = Shared.DataContext;
            var model = dataContext.Customers.FirstOrDefault(x => x.CustomerId == customerId);

            // An unknown id returns quietly, and no sync entry is generated.
            if (model == null)
                return;

            // Deletion is refused if there is any journal or coupon, or a linked Patient or Guest.
            if (model.Transactor.Journals.Any() || model.Coupons.Any() || model.Patient != null || model.Guest != null)
                throw new InvalidOperationException(string.Format("{0} cannot be deleted because it has transactions", name));

            // The Customer and its Transactor are both queued and removed in one SubmitChanges.
            dataContext.Customers.DeleteOnSubmit(model);
            dataContext.Transactors.DeleteOnSubmit(model.Transactor);
            dataContext.SubmitChanges();

            // The entity loaded before the delete is passed to the sync generator.
            Shared.SyncGenerator.Generate(model, SyncFunctions.Delete);
        }

        public void Disable(CustomerView model)
        {
            // Looks up the entity by the view's Id; First throws if it is missing.
            Disable(Shared.DataContext.Customers.First(x => x.CustomerId == model.Id));
        }

        public void Disable(Customer model)
        {
            //---use Update since it does not remove from sqlite---
            var dataContext = Shared.DataContext;

            // This runs as direct SQL, not through the tracked entity. It always sets Active to 0,
            // unlike the toggle in ChangeLoyaltyStatus.
            var sql = "UPDATE Customers SET Active = 0 WHERE CustomerId = " + model.CustomerId;

            dataContext.ExecuteCommand(sql);
            dataContext.SetUniversalIds(); //---ensure ids are set---

            //---process for replication---
            var target_model = dataContext.Customers.First(x => x.CustomerId == model.CustomerId);
            // The record reloaded after the update is sent with the Update function.
            Shared.SyncGenerator.Generate(target_model, SyncFunctions.Update);
        }

        public void Merge<T>(List<T> models, T model) where T : ICustomerView
        {
            // The list and the chosen model are both converted to TransactorView before merging.
            Shared.Merge(models.Select(x => ConvertTo(x)).ToList(), ConvertTo(model));
        }

        public TransactorView ConvertTo(ICustomerView model)
        {
            // Copies the shared fields, and the view's Id becomes TransactorId.
            return new TransactorView
            {
                TransactorId = model.Id,
                UniversalId = model.UniversalId,
                FullName = model.FullName,
                FirstName = model.FirstName,
                LastName = model.LastName,
                MobileNo = model.MobileNo,
                EmailAddress = model.EmailAddress,
                Address = model.Address,
                Tags = model.Tags
            };
        }
    }
}
