/*
 * Gives the program one LINQ to SQL entry point to the storedb database. The context's read-only
 * properties each return the typed Table<T> for one mapped entity class, and its attributed
 * methods forward calls to database functions and stored procedures. Unless a constructor is given
 * another mapping source, instances share one static attribute-based source, so the mapping read
 * from the entity attributes can be reused rather than rebuilt for each new context. Callers
 * create a context, compose queries over the table properties or call the wrapper methods, queue
 * inserts and deletes on the tables, and then call SubmitChanges to write the pending work in one
 * batch. Queries are deferred: nothing reaches the database until a query is enumerated or a
 * wrapper method runs.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ValbeVan.Entities
{
	/*
		A database context class for the storedb relational store
	*/
	[global::System.Data.Linq.Mapping.Database(Name="storedb")]
	public class StoreDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Shared by the first three constructors. AttributeMappingSource reads the Table, Column
		/// and Association attributes on the entity classes and the Function and Parameter
		/// attributes on this class's methods. It keeps the model it builds, so later contexts of
		/// this type reuse it instead of reflecting again.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    /// <summary>
    /// Takes its connection string from the sdbConnectionString entry in the application settings.
    /// The database reached is whatever that setting holds when the settings are loaded, so the
    /// same code can target different databases through configuration alone.
    /// </summary>
    public StoreDataContext() : 
    base(ValbeVan.Properties.Settings.Default.sdbConnectionString, mappingSource)
    {
    }
    
    /// <summary>
    /// The base class accepts a connection string, a server name or a database file path in this
    /// position, so any of these can be passed. The shared static mapping source is used.
    /// </summary>
    public StoreDataContext(string connection) : 
    base(connection, mappingSource)
    {
    }
    
    /// <summary>
    /// Reuses a connection the caller already holds, which lets several contexts share one
    /// connection or work inside a transaction begun on it. A connection that is already open when
    /// a query runs is left open afterwards, so closing and disposing it remains the caller's job.
    /// </summary>
    public StoreDataContext(System.Data.IDbConnection connection) : 
    base(connection, mappingSource)
    {
    }
    
    /// <summary>
    /// The parameter named mappingSource hides the static field of the same name, so the base class
    /// receives the caller's source and the shared one is skipped. If the caller passes an
    /// XmlMappingSource, for example, the mapping comes from its file instead of the entity
    /// attributes.
    /// </summary>
    public StoreDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    base(connection, mappingSource)
    {
    }
    
    /// <summary>
    /// Pairs a caller-held connection with a caller-chosen mapping. As in the string overload, the
    /// parameter shadows the static field, so the shared source is not used here.
    /// </summary>
    public StoreDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
    base(connection, mappingSource)
    {
    }
    
    /// <summary>
    /// Like every table property below, this one calls GetTable on each access instead of caching a
    /// field of its own. The base class keeps one Table&lt;T&gt; per entity type, so repeated reads
    /// of the property return the same table object for this context. The entity type must be
    /// mapped as a table by the active mapping source, or GetTable throws.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Activity> Activities
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Activity>();
      }
    }
    
    /// <summary>
    /// Table&lt;T&gt; is an IQueryable&lt;T&gt;, so Where, OrderBy and Select calls on it only
    /// build an expression tree. That tree becomes one SQL statement when the result is enumerated,
    /// counted or turned into a list, and enumerating the same query twice runs it twice.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.AttendanceGroup> AttendanceGroups
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AttendanceGroup>();
      }
    }
    
    /// <summary>
    /// Rows read through a table property are tracked by this context. Changing a property of a
    /// returned object and then calling SubmitChanges issues an UPDATE for that row, provided the
    /// entity type maps a primary key.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.AttendanceSchedule> AttendanceSchedules
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AttendanceSchedule>();
      }
    }
    
    /// <summary>
    /// InsertOnSubmit on this table only queues the new object. No INSERT is sent until
    /// SubmitChanges runs on the same context, and queued work is lost if the context is dropped
    /// first.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.ChequeLog> ChequeLogs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ChequeLog>();
      }
    }
    
    /// <summary>
    /// Within one context, two queries that return the same primary key yield the same object
    /// instance, because the identity cache hands back the object already loaded. Its values are
    /// not refreshed from the later read unless Refresh is called.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Discount> Discounts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Discount>();
      }
    }
    
    /// <summary>
    /// FirstOrDefault on a query over this table returns null when no row matches. First and Single
    /// throw InvalidOperationException in that case, and Single also throws when more than one row
    /// matches.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.FreeDay> FreeDays
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.FreeDay>();
      }
    }
    
    /// <summary>
    /// Queries built from different table properties of this same context can be joined and are
    /// sent as one SQL statement. Mixing in a table from another DataContext instance is not
    /// supported and fails when the query is translated.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Guarantor> Guarantors
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Guarantor>();
      }
    }
    
    /// <summary>
    /// Count, Sum and Any on this table run in SQL and return only the scalar, so no rows are
    /// loaded. Sum over an empty set comes back as SQL NULL, which fails when the result type is a
    /// non-nullable number.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.JournalType> JournalTypes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.JournalType>();
      }
    }
    
    /// <summary>
    /// DeleteOnSubmit marks an object this context already tracks for removal. An object loaded by
    /// another context must first be attached here, or the call throws.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.LoanPayment> LoanPayments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LoanPayment>();
      }
    }
    
    /// <summary>
    /// String comparisons inside queries on this table are done by the database. Case sensitivity
    /// and trailing spaces therefore follow the column collation rather than .NET string rules.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Loan> Loans
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Loan>();
      }
    }
    
    /// <summary>
    /// Contains on a local collection inside a query becomes a SQL IN list with one parameter per
    /// element. Very large collections can exceed the number of parameters SQL Server accepts in
    /// one command.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.MovementItem> MovementItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.MovementItem>();
      }
    }
    
    /// <summary>
    /// Objects read from this table keep a link to this context for change tracking and deferred
    /// association loading. Touching an unloaded association after the context is disposed throws
    /// ObjectDisposedException.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Movement> Movements
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Movement>();
      }
    }
    
    /// <summary>
    /// DateTime values used in filters are sent as SQL parameters. For columns of SQL datetime
    /// type, values before 1753, such as DateTime.MinValue, cannot be represented and the command
    /// fails.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.NominalLedger> NominalLedgers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.NominalLedger>();
      }
    }
    
    /// <summary>
    /// Assigning a TextWriter to the context's Log property before querying writes out each
    /// generated SQL statement. This is the direct way to see what a LINQ expression over this or
    /// any table was translated into.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.PaymentDate> PaymentDates
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PaymentDate>();
      }
    }
    
    /// <summary>
    /// SubmitChanges sends the queued inserts, updates and deletes of every table in this context
    /// together. If no transaction is active it wraps them in one, so a failing statement rolls
    /// back the whole batch.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.PayrollAdjustment> PayrollAdjustments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PayrollAdjustment>();
      }
    }
    
    /// <summary>
    /// If a row changes in the database after this context read it, SubmitChanges can throw
    /// ChangeConflictException for members that take part in optimistic concurrency checks. The
    /// conflicts are listed in ChangeConflicts and can be resolved before retrying.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.PayrollBank> PayrollBanks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PayrollBank>();
      }
    }
    
    /// <summary>
    /// An entity type whose mapping has no primary key member can be read through its table, but
    /// SubmitChanges rejects inserts, updates and deletes for it.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Payroll> Payrolls
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Payroll>();
      }
    }
    
    /// <summary>
    /// LoadOptions decide which associations are fetched together with rows of this table. They
    /// must be set before the first query on the context runs; setting them later throws.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.PayrollStaff> PayrollStaffs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PayrollStaff>();
      }
    }
    
    /// <summary>
    /// Take and Skip on queries over this table become SQL paging. Without an OrderBy, the order of
    /// returned rows is left to the database and can change between calls.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Premium> Premiums
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Premium>();
      }
    }
    
    /// <summary>
    /// A query over this table can be compiled once with CompiledQuery.Compile and then run against
    /// any instance of this context type. This avoids repeating the translation step for queries
    /// that run often.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.PriceProfileProduct> PriceProfileProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceProfileProduct>();
      }
    }
    
    /// <summary>
    /// Setting ObjectTrackingEnabled to false before the first query makes reads skip the identity
    /// cache and change tracking. That lowers the overhead of read-only work, but SubmitChanges
    /// cannot be used on that context.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Qualification> Qualifications
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Qualification>();
      }
    }
    
    /// <summary>
    /// A method call inside a query that LINQ to SQL cannot translate, such as one of this
    /// program's own helpers, makes the query throw NotSupportedException when it runs. The
    /// exception is a call in the final Select, which is evaluated in memory on the returned rows.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Refund> Refunds
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Refund>();
      }
    }
    
    /// <summary>
    /// Refresh with RefreshMode.OverwriteCurrentValues reloads an object obtained from this table
    /// and discards its pending in-memory edits. The identity cache alone never does this.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.SalesDelivery> SalesDeliveries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SalesDelivery>();
      }
    }
    
    /// <summary>
    /// A query stored in a variable keeps a reference to this context and goes back to the database
    /// each time it is enumerated. Calling ToList once avoids repeated round trips when the same
    /// results are needed several times.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.StaffLog> StaffLogs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffLog>();
      }
    }
    
    /// <summary>
    /// Attach makes this context track an object created or loaded elsewhere as an existing row.
    /// Attaching one whose key is already tracked here throws.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.StaffPremium> StaffPremiums
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffPremium>();
      }
    }
    
    /// <summary>
    /// Comparing a nullable column to a literal null becomes an IS NULL test. Comparing it to a
    /// variable that happens to hold null can produce an equality test that matches no rows.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.StockAdjustment> StockAdjustments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockAdjustment>();
      }
    }
    
    /// <summary>
    /// GetChangeSet on the context lists the objects in this and every other table that
    /// SubmitChanges would insert, update or delete. It lets pending work be checked before it is
    /// committed.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.StockAdjustmentType> StockAdjustmentTypes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockAdjustmentType>();
      }
    }
    
    /// <summary>
    /// When a new object refers to other new objects through a mapped association, inserting it
    /// also queues them. SubmitChanges orders the statements so that referenced rows are written
    /// before the rows that point to them.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.StockType> StockTypes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockType>();
      }
    }
    
    /// <summary>
    /// Select into an anonymous type or another unmapped class returns objects that are not
    /// tracked. Changes made to them are never saved by SubmitChanges.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.SupplierProduct> SupplierProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SupplierProduct>();
      }
    }
    
    /// <summary>
    /// Changing the primary key member of a loaded, tracked object is refused with an exception. To
    /// give a row a new key, delete the old row and insert a new one.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Supplier> Suppliers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Supplier>();
      }
    }
    
    /// <summary>
    /// Enumerating a query holds a data reader open until the loop ends. Starting another query on
    /// the same connection inside that loop can fail unless the connection allows multiple active
    /// result sets.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.SupplyRefund> SupplyRefunds
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SupplyRefund>();
      }
    }
    
    /// <summary>
    /// AsEnumerable splits a query in two. Operators before it run in SQL, and operators after it
    /// run in memory over every row that the first part returned.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.UserActivity> UserActivities
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.UserActivity>();
      }
    }
    
    /// <summary>
    /// Any on a query over this table becomes an EXISTS test, which can stop at the first match
    /// instead of counting every matching row.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.UserPriceProfile> UserPriceProfiles
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.UserPriceProfile>();
      }
    }
    
    /// <summary>
    /// CommandTimeout on the context applies to queries over this table as well. Long reports over
    /// large tables may need it raised.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.WageAdjustment> WageAdjustments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WageAdjustment>();
      }
    }
    
    /// <summary>
    /// Deferred loading of an association issues a separate query per object on first access.
    /// Touching an association for every row of a large result multiplies round trips, and
    /// DataLoadOptions.LoadWith can fetch them up front instead.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.WageItem> WageItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WageItem>();
      }
    }
    
    /// <summary>
    /// InsertAllOnSubmit and DeleteAllOnSubmit queue a whole sequence of objects at once. As with
    /// the single-object forms, nothing is written before SubmitChanges.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.WagePremium> WagePremiums
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WagePremium>();
      }
    }
    
    /// <summary>
    /// When the key member is mapped as database-generated, SubmitChanges copies the new key value
    /// back into each inserted object. Code can then use the key right after the call.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Wage> Wages
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Wage>();
      }
    }
    
    /// <summary>
    /// StartsWith, EndsWith and Contains on string members in a query become SQL LIKE patterns.
    /// Wildcard characters in the searched text are escaped, so they match literally.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.StaffLogCategory> StaffLogCategories
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffLogCategory>();
      }
    }
    
    /// <summary>
    /// ExecuteQuery with raw SQL can also produce objects of this table's type, matching result
    /// columns to members by name. Those objects join the identity cache like queried ones.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.PointOfSale> PointOfSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PointOfSale>();
      }
    }
    
    /// <summary>
    /// GetCommand on a query over this table returns the DbCommand it would run without executing
    /// it. That makes the parameters and SQL text available for inspection.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Transactor> Transactors
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Transactor>();
      }
    }
    
    /// <summary>
    /// The context is not built for concurrent use. A single instance, with its identity cache and
    /// pending changes, should be used from one thread at a time.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Category> Categories
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Category>();
      }
    }
    
    /// <summary>
    /// Reading a NULL column into a member declared as a non-nullable value type throws during
    /// materialization. The mapped member type has to match the column's nullability.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Manufacturer> Manufacturers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Manufacturer>();
      }
    }
    
    /// <summary>
    /// Passing ConflictMode.ContinueOnConflict to SubmitChanges attempts every update and reports
    /// all conflicts together, instead of stopping at the first.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Designation> Designations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Designation>();
      }
    }
    
    /// <summary>
    /// GroupBy on this table followed by aggregates in the Select is translated into a SQL GROUP
    /// BY. Enumerating the groups themselves can instead issue one query per group.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.WageFreeDay> WageFreeDays
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WageFreeDay>();
      }
    }
    
    /// <summary>
    /// Through the context's Transaction property, queries and SubmitChanges can run inside a
    /// DbTransaction the caller started on the same connection.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.OnlineUser> OnlineUsers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OnlineUser>();
      }
    }
    
    /// <summary>
    /// Queries on this table see only rows already committed in the database. Objects queued with
    /// InsertOnSubmit are not returned by a query until SubmitChanges has written them.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Location> Locations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Location>();
      }
    }
    
    /// <summary>
    /// Translate maps rows from a DbDataReader the caller executed on its own onto objects of this
    /// type. It is useful when a command cannot be expressed in LINQ.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.ProductLocation> ProductLocations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductLocation>();
      }
    }
    
    /// <summary>
    /// Dispose releases the connection the context opened itself. Contexts are meant to be created
    /// per unit of work and not kept for the life of the program.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.PaymentExtra> PaymentExtras
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PaymentExtra>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PayrollExemption> PayrollExemptions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PayrollExemption>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.WageExemption> WageExemptions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WageExemption>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Department> Departments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Department>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Currency> Currencies
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Currency>();
      }
    }
    
    /// <summary>
    /// Small lookup tables such as this one are usually read in full. Calling ToList once and
    /// caching the list avoids running the same SELECT for each lookup.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Gender> Genders
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Gender>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Genotype> Genotypes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Genotype>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.BloodGroup> BloodGroups
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.BloodGroup>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Marital> Maritals
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Marital>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Notification> Notifications
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Notification>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Receivable> Receivables
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Receivable>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Payable> Payables
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Payable>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DelistedReItem> DelistedReItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DelistedReItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Disbursement> Disbursements
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Disbursement>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LoyaltyCode> LoyaltyCodes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LoyaltyCode>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Print> Prints
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Print>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Consent> Consents
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Consent>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LoyalBalance> LoyalBalances
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LoyalBalance>();
      }
    }
    
    /// <summary>
    /// Tables whose mapped type maps no primary key can still be queried freely, but objects read
    /// from them cannot be written back.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.FreeDaysSummary> FreeDaysSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.FreeDaysSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AvailableFreeDay> AvailableFreeDays
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AvailableFreeDay>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PendingStockMargin> PendingStockMargins
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PendingStockMargin>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TransactorView> TransactorViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TransactorView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PayrollStaffView> PayrollStaffViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PayrollStaffView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SupplierView> SupplierViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SupplierView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PriceGroup> PriceGroups
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceGroup>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PriceGroupItem> PriceGroupItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceGroupItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PriceGroupProduct> PriceGroupProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceGroupProduct>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CreditTransaction> CreditTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CreditTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CreditorSummary> CreditorSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CreditorSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SupplyView> SupplyViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SupplyView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RefundLog> RefundLogs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RefundLog>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExpenseView> ExpenseViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExpenseView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExpenseSummary> ExpenseSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExpenseSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TransactorAccount> TransactorAccounts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TransactorAccount>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RefundItem> RefundItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RefundItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ServiceSale> ServiceSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ServiceSale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockWholeSale> StockWholeSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockWholeSale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AccountHead> AccountHeads
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AccountHead>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Account> Accounts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Account>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TranxSummary> TranxSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TranxSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PaymentSummary> PaymentSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PaymentSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Margin> Margins
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Margin>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CreditAuthorizer> CreditAuthorizers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CreditAuthorizer>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.WatchlistAuthorizer> WatchlistAuthorizers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WatchlistAuthorizer>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Installment> Installments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Installment>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PaymentPlan> PaymentPlans
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PaymentPlan>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PaymentScheduleView> PaymentScheduleViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PaymentScheduleView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductSale> ProductSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductSale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductRanking> ProductRankings
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductRanking>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductSupply> ProductSupplies
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductSupply>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockAdjustmentView> StockAdjustmentViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockAdjustmentView>();
      }
    }
    
    /// <summary>
    /// Serves entity type Wholesale, which is a different type from WholeSale served by WholeSales
    /// further down. The two type names differ only in letter case, so queries must use the
    /// intended property.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Wholesale> Wholesales1
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Wholesale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PriceProfileItem> PriceProfileItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceProfileItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Presale> Presales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Presale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockAge> StockAges
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockAge>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.MovementView> MovementViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.MovementView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RefundView> RefundViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RefundView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletLoyalBalance> OutletLoyalBalances
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletLoyalBalance>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.UniversalLoyalBalance> UniversalLoyalBalances
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.UniversalLoyalBalance>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RPTSupplyRefund> RPTSupplyRefunds
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RPTSupplyRefund>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PendingOutletTransfer> PendingOutletTransfers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PendingOutletTransfer>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Beacon> Beacons
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Beacon>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LocationProduct> LocationProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LocationProduct>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Order> Orders
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Order>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RPTTransaction> RPTTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RPTTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PresaleTransaction> PresaleTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PresaleTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LoyalTransaction> LoyalTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LoyalTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CustomerExpense> CustomerExpenses
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CustomerExpense>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletTransferItem> OutletTransferItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletTransferItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Service> Services
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Service>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ServiceProduct> ServiceProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ServiceProduct>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.InventoryUnit> InventoryUnits
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.InventoryUnit>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockUnit> StockUnits
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockUnit>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StoreStockUnit> StoreStockUnits
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StoreStockUnit>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletStockUnit> OutletStockUnits
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletStockUnit>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StaffScore> StaffScores
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffScore>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.IncentiveStock> IncentiveStocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.IncentiveStock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AssetCategory> AssetCategories
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AssetCategory>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LabTest> LabTests
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LabTest>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SupplierOrder> SupplierOrders
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SupplierOrder>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletOrder> OutletOrders
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletOrder>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StoreItem> StoreItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StoreItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CashFlow> CashFlows
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CashFlow>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CashFlowSummary> CashFlowSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CashFlowSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TrialBalanceItem> TrialBalanceItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TrialBalanceItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExpiryDate> ExpiryDates
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExpiryDate>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AccountItem> AccountItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AccountItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OldStockInItem> OldStockInItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OldStockInItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OldAvailableStock> OldAvailableStocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OldAvailableStock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OldAvailableSupply> OldAvailableSupplies
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OldAvailableSupply>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExpiringProduct> ExpiringProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExpiringProduct>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StoreProduct> StoreProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StoreProduct>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StoreRequest> StoreRequests
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StoreRequest>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletStock> OutletStocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletStock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletStockView> OutletStockViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletStockView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomType> RoomTypes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomType>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ReservedRoomLog> ReservedRoomLogs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ReservedRoomLog>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Reservation> Reservations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Reservation>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ReservedRoomJournal> ReservedRoomJournals
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ReservedRoomJournal>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockCountItem> StockCountItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockCountItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductFormulaMaterial> ProductFormulaMaterials
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductFormulaMaterial>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductFormula> ProductFormulas
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductFormula>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockCountSession> StockCountSessions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockCountSession>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockSessionAdjustment> StockSessionAdjustments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockSessionAdjustment>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StaffAccount> StaffAccounts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffAccount>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Evacuation> Evacuations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Evacuation>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CashAudit> CashAudits
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CashAudit>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CashAuditView> CashAuditViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CashAuditView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.MovementItemView> MovementItemViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.MovementItemView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockHistoryItem> StockHistoryItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockHistoryItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TransactorLedger> TransactorLedgers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TransactorLedger>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LedgerView> LedgerViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LedgerView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DailyTransactorLedger> DailyTransactorLedgers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DailyTransactorLedger>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DailyLedger> DailyLedgers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DailyLedger>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CashLedger> CashLedgers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CashLedger>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DailyCashLedger> DailyCashLedgers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DailyCashLedger>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomLog> RoomLogs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomLog>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Invoice> Invoices
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Invoice>();
      }
    }
    
    /// <summary>
    /// Serves type WholeSale, not the Wholesale type behind Wholesales1 above. Rows from the two
    /// properties are not interchangeable.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.WholeSale> WholeSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WholeSale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Patient> Patients
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Patient>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductTag> ProductTags
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductTag>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TransactorTag> TransactorTags
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TransactorTag>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CustomTag> CustomTags
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CustomTag>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CustomTagItem> CustomTagItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CustomTagItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PackedItem> PackedItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PackedItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StoreStock> StoreStocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StoreStock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductFormulaView> ProductFormulaViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductFormulaView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LabResult> LabResults
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LabResult>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Room> Rooms
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Room>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Floor> Floors
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Floor>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Building> Buildings
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Building>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomClean> RoomCleans
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomClean>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CardLog> CardLogs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CardLog>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AccountView> AccountViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AccountView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomConsumable> RoomConsumables
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomConsumable>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.BatchMessage> BatchMessages
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.BatchMessage>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.WageView> WageViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WageView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.WageItemView> WageItemViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WageItemView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockView> StockViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockSummary> StockSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LayAway> LayAways
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LayAway>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PriceProfile> PriceProfiles
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceProfile>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OldCost> OldCosts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OldCost>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockJournal> StockJournals
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockJournal>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PurchaseItem> PurchaseItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PurchaseItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StaffShift> StaffShifts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffShift>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AttendanceLog> AttendanceLogs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AttendanceLog>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Guest> Guests
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Guest>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SalesExtra> SalesExtras
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SalesExtra>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LastPriceDate> LastPriceDates
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LastPriceDate>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LastPriceDateView> LastPriceDateViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LastPriceDateView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AttendanceView> AttendanceViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AttendanceView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AttendanceLogView> AttendanceLogViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AttendanceLogView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Staff> Staffs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Staff>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LabReference> LabReferences
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LabReference>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LabResultItem> LabResultItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LabResultItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Outlet> Outlets
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Outlet>();
      }
    }
    
    /// <summary>
    /// Queries over this table share the identity cache with every other table of the context.
    /// Loading the same user row twice yields one object.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.User> Users
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.User>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.UserGroup> UserGroups
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.UserGroup>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.UserView> UserViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.UserView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LabResultItemView> LabResultItemViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LabResultItemView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LabResultView> LabResultViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LabResultView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Coupon> Coupons
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Coupon>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletTransferView> OutletTransferViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletTransferView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletTransfer> OutletTransfers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletTransfer>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.JournalAssist> JournalAssists
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.JournalAssist>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.HealthRecord> HealthRecords
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.HealthRecord>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Production> Productions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Production>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ProductionStock> ProductionStocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ProductionStock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomProduction> RoomProductions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomProduction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RPSummary> RPSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RPSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExternalLoan> ExternalLoans
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExternalLoan>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExternalLoanPayment> ExternalLoanPayments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExternalLoanPayment>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExternalLoanView> ExternalLoanViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExternalLoanView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ConsultationItem> ConsultationItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ConsultationItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Consultation> Consultations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Consultation>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ConsultationItemView> ConsultationItemViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ConsultationItemView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SalesItem> SalesItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SalesItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DriveJob> DriveJobs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DriveJob>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DriveJobView> DriveJobViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DriveJobView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PayrollView> PayrollViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PayrollView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Transaction> Transactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Transaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ComboSale> ComboSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ComboSale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Meal> Meals
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Meal>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.JournalService> JournalServices
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.JournalService>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ComboStock> ComboStocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ComboStock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ComboSaleView> ComboSaleViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ComboSaleView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PriceView> PriceViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.MealView> MealViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.MealView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StaffAnalysisItem> StaffAnalysisItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffAnalysisItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StaffLogView> StaffLogViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffLogView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.WholesaleItem> WholesaleItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.WholesaleItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StoreSalesItem> StoreSalesItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StoreSalesItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Refill> Refills
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Refill>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ChartItem> ChartItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ChartItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Store> Stores
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Store>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TempItemView> TempItemViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TempItemView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomBooking> RoomBookings
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomBooking>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomView> RoomViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomBookingView> RoomBookingViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomBookingView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ReservationView> ReservationViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ReservationView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ReservedRoomExtension> ReservedRoomExtensions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ReservedRoomExtension>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ReservedRoom> ReservedRooms
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ReservedRoom>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ReservedRoomChange> ReservedRoomChanges
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ReservedRoomChange>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.CurrentReservation> CurrentReservations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.CurrentReservation>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TableTransaction> TableTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TableTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockItemCount> StockItemCounts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockItemCount>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SalesSummary> SalesSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SalesSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SalesAnalysisItem> SalesAnalysisItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SalesAnalysisItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AccountBalance> AccountBalances
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AccountBalance>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Incentive> Incentives
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Incentive>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.IncentiveView> IncentiveViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.IncentiveView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.IncentiveItemView> IncentiveItemViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.IncentiveItemView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockItem> StockItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DriveJobSummaryItem> DriveJobSummaryItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DriveJobSummaryItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Promo> Promos
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Promo>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletTransferItemView> OutletTransferItemViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletTransferItemView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.MarginView> MarginViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.MarginView>();
      }
    }
    
    /// <summary>
    /// Pending inserts of this type stay invisible to the database functions below, such as the
    /// quantity and total lookups, until SubmitChanges has written them.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Sale> Sales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Sale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AmortizationSchedule> AmortizationSchedules
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AmortizationSchedule>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Expense> Expenses
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Expense>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Amortization> Amortizations
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Amortization>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DiscountSale> DiscountSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DiscountSale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.DiscountTransaction> DiscountTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.DiscountTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ExpenseTransaction> ExpenseTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ExpenseTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.PriceLogView> PriceLogViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.PriceLogView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockTax> StockTaxes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockTax>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.NominalLedgerView> NominalLedgerViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.NominalLedgerView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Asset> Assets
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Asset>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AssetView> AssetViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AssetView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LogView> LogViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LogView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TransactorAccountSummary> TransactorAccountSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TransactorAccountSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.AccountSummary> AccountSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AccountSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StockTypeSummary> StockTypeSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StockTypeSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.TaxedTransaction> TaxedTransactions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.TaxedTransaction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SalesTax> SalesTaxes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SalesTax>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.MonthlySalesTax> MonthlySalesTaxes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.MonthlySalesTax>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ClosingStock> ClosingStocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ClosingStock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.InventorySummary> InventorySummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.InventorySummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.IncomeStatementItem> IncomeStatementItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.IncomeStatementItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OutletTransferSummary> OutletTransferSummaries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OutletTransferSummary>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OldAvailableProductSupply> OldAvailableProductSupplies
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OldAvailableProductSupply>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.BalanceSheetItem> BalanceSheetItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.BalanceSheetItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.UserGroupView> UserGroupViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.UserGroupView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ReservedRoomView> ReservedRoomViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ReservedRoomView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.OrderItem> OrderItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.OrderItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SupplyRefundView> SupplyRefundViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SupplyRefundView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.RoomTypeProfilePrice> RoomTypeProfilePrices
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.RoomTypeProfilePrice>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.SalesBox> SalesBoxes
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.SalesBox>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.InvoiceItemPick> InvoiceItemPicks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.InvoiceItemPick>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.InvoiceItem> InvoiceItems
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.InvoiceItem>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Brand> Brands
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Brand>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Price> Prices
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Price>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Stock> Stocks
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Stock>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.StaffView> StaffViews
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.StaffView>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Customer> Customers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Customer>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Log> Logs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Log>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Ledger> Ledgers
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Ledger>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.LoyalSale> LoyalSales
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.LoyalSale>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Payment> Payments
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Payment>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Infraction> Infractions
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Infraction>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.BatchQuery> BatchQueries
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.BatchQuery>();
      }
    }
    
    /// <summary>
    /// Products rows can also be filtered by the composable functions below, for example by using
    /// GetStockQuantity on a product's id inside a Where. The function is then evaluated on the
    /// server for each candidate row.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.Product> Products
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Product>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.ValbeVanGlobalProduct> ValbeVanGlobalProducts
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.ValbeVanGlobalProduct>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.BankDeposit> BankDeposits
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.BankDeposit>();
      }
    }
    
    public System.Data.Linq.Table<ValbeVan.Entities.Journal> Journals
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.Journal>();
      }
    }
    
    /// <summary>
    /// The table list ends here; the members below wrap database functions and procedures rather
    /// than tables.
    /// </summary>
    public System.Data.Linq.Table<ValbeVan.Entities.AppConfig> AppConfigs
    {
      get
      {
        return this.GetTable<ValbeVan.Entities.AppConfig>();
      }
    }
    
    /// <summary>
    /// IsComposable marks dbo.CurrentDate as a database function, not a stored procedure. Called
    /// directly, it runs a one-value SELECT at once. Used inside a LINQ query, the call is
    /// translated into SQL and evaluated by the server as part of that query.
    /// </summary>
    [Function(Name="dbo.CurrentDate", IsComposable=true)]
    public System.Nullable<System.DateTime> CurrentDate()
    {
      // GetCurrentMethod gives the mapping the MethodInfo of this very method, which is how the
      // Function attribute above is found. The boxed ReturnValue is then cast, and a SQL NULL
      // arrives as a null Nullable<DateTime>.
      return ((System.Nullable<System.DateTime>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// The code argument is declared VarChar(20), so it travels as a non-Unicode string parameter
    /// of that size. A null code is sent as SQL NULL, and a NULL result leaves the returned int
    /// without a value.
    /// </summary>
    [Function(Name="dbo.GetCustomerId", IsComposable=true)]
    public System.Nullable<int> GetCustomerId([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(20)")] string code)
    {
      return ((System.Nullable<int>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), code).ReturnValue));
    }
    
    /// <summary>
    /// A null customerid is passed through as SQL NULL. Callers must check HasValue on the result,
    /// because a NULL from the function becomes null here rather than zero.
    /// </summary>
    [Function(Name="dbo.GetCustomerBalance", IsComposable=true)]
    public System.Nullable<decimal> GetCustomerBalance([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> customerid)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerid).ReturnValue));
    }
    
    /// <summary>
    /// Inside a Where or Select over a table, this wrapper becomes an inline call to
    /// dbo.GetCreditDays evaluated per row on the server. No separate round trip is made for each
    /// row.
    /// </summary>
    [Function(Name="dbo.GetCreditDays", IsComposable=true)]
    public System.Nullable<int> GetCreditDays([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> customerid)
    {
      return ((System.Nullable<int>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerid).ReturnValue));
    }
    
    /// <summary>
    /// Returns what the function computes from rows already stored. Payments queued in this context
    /// but not yet submitted are not counted.
    /// </summary>
    [Function(Name="dbo.GetAmountPaidOnLoan", IsComposable=true)]
    public System.Nullable<decimal> GetAmountPaidOnLoan([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> loanid)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), loanid).ReturnValue));
    }
    
    /// <summary>
    /// Arguments reach the database in the order payrollid, premiumid, the same order passed to
    /// ExecuteMethodCall on the next line. Swapping them silently changes the result.
    /// </summary>
    [Function(Name="dbo.GetPremiumAmountOnPayroll", IsComposable=true)]
    public System.Nullable<decimal> GetPremiumAmountOnPayroll([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> payrollid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> premiumid)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), payrollid, premiumid).ReturnValue));
    }
    
    /// <summary>
    /// The nullable bool result has three states: true, false, or null when the function yields
    /// NULL. A plain if on Value throws in the null case.
    /// </summary>
    [Function(Name="dbo.ValidateCoupon", IsComposable=true)]
    public System.Nullable<bool> ValidateCoupon([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(20)")] string code)
    {
      return ((System.Nullable<bool>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), code).ReturnValue));
    }
    
    /// <summary>
    /// Like the other balance wrappers, this one runs a separate SELECT each time it is called
    /// directly. Calling it in a loop over many customers costs one round trip per customer.
    /// </summary>
    [Function(Name="dbo.GetLoyaltyBalance", IsComposable=true)]
    public System.Nullable<decimal> GetLoyaltyBalance([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> customerid)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerid).ReturnValue));
    }
    
    /// <summary>
    /// The username is limited by its VarChar(56) declaration and sent as non-Unicode. Characters
    /// outside the database code page may not survive the conversion.
    /// </summary>
    [Function(Name="dbo.GetUserId", IsComposable=true)]
    public System.Nullable<int> GetUserId([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(56)")] string username)
    {
      return ((System.Nullable<int>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), username).ReturnValue));
    }
    
    /// <summary>
    /// Without IsComposable, dbo.ResetHostRoles is treated as a stored procedure. ExecuteMethodCall
    /// runs it immediately, the cast reads its integer return code rather than a row count, and it
    /// cannot appear inside a LINQ query.
    /// </summary>
    [Function(Name="dbo.ResetHostRoles")]
    public int ResetHostRoles()
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// Takes staffid and a date range as three nullable arguments. Each is bound as its own
    /// parameter, with DateTime values kept to the precision of SQL datetime.
    /// </summary>
    [Function(Name="dbo.GetSalesTotal", IsComposable=true)]
    public System.Nullable<decimal> GetSalesTotal([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> staffid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date1, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date2)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), staffid, date1, date2).ReturnValue));
    }
    
    /// <summary>
    /// The date argument is declared DateTime, so any time of day is kept and passed to the
    /// function unchanged.
    /// </summary>
    [Function(Name="dbo.GetLoyaltyOpeningBalance", IsComposable=true)]
    public System.Nullable<decimal> GetLoyaltyOpeningBalance([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> customerid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerid, date).ReturnValue));
    }
    
    /// <summary>
    /// A null date or customerid reaches the function as SQL NULL. What it returns for such input
    /// is decided by the database, and that result reaches the caller as a nullable decimal.
    /// </summary>
    [Function(Name="dbo.GetCreditOpeningBalance", IsComposable=true)]
    public System.Nullable<decimal> GetCreditOpeningBalance([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> customerid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerid, date).ReturnValue));
    }
    
    /// <summary>
    /// Used inside a query, the function result can filter rows on the server. Used directly, it is
    /// a single round trip that returns a nullable bool.
    /// </summary>
    [Function(Name="dbo.RoleExists", IsComposable=true)]
    public System.Nullable<bool> RoleExists([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> roleid)
    {
      return ((System.Nullable<bool>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), roleid).ReturnValue));
    }
    
    /// <summary>
    /// Takes the customer and a store id as two separate int parameters, sent in that order.
    /// Passing null for the store id sends SQL NULL.
    /// </summary>
    [Function(Name="dbo.GetCustomerBalanceInOtherStores", IsComposable=true)]
    public System.Nullable<decimal> GetCustomerBalanceInOtherStores([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> customerid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> exemptedstoreid)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), customerid, exemptedstoreid).ReturnValue));
    }
    
    /// <summary>
    /// This username parameter is NVarChar(MAX), so it is sent as Unicode of unlimited length. The
    /// GetAspUserId wrapper below sends its username as non-Unicode VarChar(MAX).
    /// </summary>
    [Function(Name="dbo.AspNetUserExists", IsComposable=true)]
    public System.Nullable<bool> AspNetUserExists([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="NVarChar(MAX)")] string username)
    {
      return ((System.Nullable<bool>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), username).ReturnValue));
    }
    
    /// <summary>
    /// Returns a string, so a NULL result comes back as a null reference. No Nullable wrapper is
    /// involved, and callers must null-check before use.
    /// </summary>
    [Function(Name="dbo.GetAspUserId", IsComposable=true)]
    public string GetAspUserId([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(MAX)")] string username)
    {
      return ((string)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), username).ReturnValue));
    }
    
    /// <summary>
    /// A stored procedure called immediately with one DateTime argument. The int returned is the
    /// procedure's return code, read through the same cast as the other procedure wrappers.
    /// </summary>
    [Function(Name="dbo.UpdateClosingDate")]
    public int UpdateClosingDate([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> closingdate)
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), closingdate).ReturnValue));
    }
    
    /// <summary>
    /// Stored procedure with no arguments. Its effect takes place in the database at once and does
    /// not pass through this context's change tracking, so objects already loaded here keep their
    /// old values until they are refreshed.
    /// </summary>
    [Function(Name="dbo.ClearStalePresales")]
    public int ClearStalePresales()
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// Runs dbo.CheckWebPOS as a procedure and returns its integer return code. Callers can only
    /// tell results apart by that number.
    /// </summary>
    [Function(Name="dbo.CheckWebPOS")]
    public int CheckWebPOS()
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// Returning IQueryable through CreateMethodCallQuery makes this a table-valued function call.
    /// Nothing runs here: the five arguments are bound when the returned query is enumerated, and
    /// any Where or OrderBy added to it becomes part of the same SQL. Each row is materialized as
    /// GetSalesSummaryResult.
    /// </summary>
    [Function(Name="dbo.GetSalesSummary", IsComposable=true)]
    public IQueryable<GetSalesSummaryResult> GetSalesSummary([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Date")] System.Nullable<System.DateTime> startdate, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Date")] System.Nullable<System.DateTime> enddate, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> storeid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> departmentid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> categoryid)
    {
      // startdate and enddate are declared as SQL Date, so any time-of-day part of the DateTime
      // arguments is not kept. A query ending on a date includes that whole day as the function
      // defines it.
      return this.CreateMethodCallQuery<GetSalesSummaryResult>(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), startdate, enddate, storeid, departmentid, categoryid);
    }
    
    /// <summary>
    /// Returns null only when the function yields NULL. Treating a null result as false has to be
    /// done explicitly by the caller.
    /// </summary>
    [Function(Name="dbo.PayrollExists", IsComposable=true)]
    public System.Nullable<bool> PayrollExists([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> id)
    {
      return ((System.Nullable<bool>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), id).ReturnValue));
    }
    
    /// <summary>
    /// The cost comes back as a nullable decimal for one product id. A null productid is sent as
    /// SQL NULL.
    /// </summary>
    [Function(Name="dbo.GetCostPrice", IsComposable=true)]
    public System.Nullable<decimal> GetCostPrice([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid).ReturnValue));
    }
    
    [Function(Name="dbo.LogQuery")]
    public int LogQuery([global::System.Data.Linq.Mapping.ParameterAttribute(Name="ref", DbType="VarChar(20)")] string @ref, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(750)")] string remarks, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(MAX)")] string query)
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), @ref, remarks, query).ReturnValue));
    }
    
    /// <summary>
    /// Procedure with no arguments, run at once. The integer it returns is the procedure's return
    /// code, not a count of affected rows.
    /// </summary>
    [Function(Name="dbo.UpdateSystemId")]
    public int UpdateSystemId()
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// The amount is declared as SQL Money, which keeps four decimal places, so extra decimal
    /// digits in the argument cannot be kept. The other two arguments are an int transactor id and
    /// a DateTime limit.
    /// </summary>
    [Function(Name="dbo.CheckDeposit", IsComposable=true)]
    public System.Nullable<int> CheckDeposit([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> transactorId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Money")] System.Nullable<decimal> amount, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> datebefore)
    {
      return ((System.Nullable<int>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), transactorId, amount, datebefore).ReturnValue));
    }
    
    /// <summary>
    /// Mirrors CheckDeposit in argument names, types and order, but calls dbo.CheckPayment.
    /// Confusing the two wrappers runs the other database function.
    /// </summary>
    [Function(Name="dbo.CheckPayment", IsComposable=true)]
    public System.Nullable<int> CheckPayment([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> transactorId, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Money")] System.Nullable<decimal> amount, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> datebefore)
    {
      return ((System.Nullable<int>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), transactorId, amount, datebefore).ReturnValue));
    }
    
    /// <summary>
    /// The version string is declared VarChar(10). The nullable int it returns comes directly from
    /// dbo.CheckVersion.
    /// </summary>
    [Function(Name="dbo.CheckVersion", IsComposable=true)]
    public System.Nullable<int> CheckVersion([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(10)")] string appversion)
    {
      return ((System.Nullable<int>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), appversion).ReturnValue));
    }
    
    /// <summary>
    /// Takes no arguments and returns a string, so a NULL from the database arrives as a null
    /// reference.
    /// </summary>
    [Function(Name="dbo.GetDBVersion", IsComposable=true)]
    public string GetDBVersion()
    {
      return ((string)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// Quantities come back as Nullable&lt;double&gt;, so fractions are possible. Exact equality
    /// tests on the result can be affected by binary floating-point rounding.
    /// </summary>
    [Function(Name="dbo.GetWarehouseQuantity", IsComposable=true)]
    public System.Nullable<double> GetWarehouseQuantity([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid)
    {
      return ((System.Nullable<double>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid).ReturnValue));
    }
    
    /// <summary>
    /// Runs dbo.UpdateUniversalIds as a procedure. Changes it makes to stored rows are not
    /// reflected in objects this context already holds until they are refreshed.
    /// </summary>
    [Function(Name="dbo.UpdateUniversalIds")]
    public int UpdateUniversalIds()
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// Separate procedure from UpdateUniversalIds above, called the same way with no arguments.
    /// Each wrapper runs only its own named procedure.
    /// </summary>
    [Function(Name="dbo.SetUniversalIds")]
    public int SetUniversalIds()
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// One product id in, one nullable double out. The database decides how the quantity is
    /// computed.
    /// </summary>
    [Function(Name="dbo.GetShopQuantity", IsComposable=true)]
    public System.Nullable<double> GetShopQuantity([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid)
    {
      return ((System.Nullable<double>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid).ReturnValue));
    }
    
    /// <summary>
    /// Reads the stored state only, so stock movements queued in this context but not yet submitted
    /// do not affect the value returned.
    /// </summary>
    [Function(Name="dbo.GetStockQuantity", IsComposable=true)]
    public System.Nullable<double> GetStockQuantity([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid)
    {
      return ((System.Nullable<double>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid).ReturnValue));
    }
    
    /// <summary>
    /// Arguments are bound in the order productid, storeid. Both are nullable ints passed to the
    /// database as given.
    /// </summary>
    [Function(Name="dbo.GetStoreQuantity", IsComposable=true)]
    public System.Nullable<double> GetStoreQuantity([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> storeid)
    {
      return ((System.Nullable<double>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid, storeid).ReturnValue));
    }
    
    /// <summary>
    /// Stored procedure with no arguments whose return code is cast to int. It runs immediately
    /// each time the method is called.
    /// </summary>
    [Function(Name="dbo.Capitalize")]
    public int Capitalize()
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod()))).ReturnValue));
    }
    
    /// <summary>
    /// Takes an account id and a DateTime. The result is a nullable decimal, so a NULL from the
    /// function must be handled by the caller and not read as zero.
    /// </summary>
    [Function(Name="dbo.GetOpeningBalance", IsComposable=true)]
    public System.Nullable<decimal> GetOpeningBalance([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> accountid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), accountid, date).ReturnValue));
    }
    
    /// <summary>
    /// Same signature as GetOpeningBalance but bound to dbo.GetOpeningCashBalance. The Function
    /// attribute name, not the method body, selects which database function runs.
    /// </summary>
    [Function(Name="dbo.GetOpeningCashBalance", IsComposable=true)]
    public System.Nullable<decimal> GetOpeningCashBalance([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> accountid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), accountid, date).ReturnValue));
    }
    
    /// <summary>
    /// Takes a transactor id with the same DateTime handling as the other opening-balance wrappers.
    /// Any time of day in the argument is passed through.
    /// </summary>
    [Function(Name="dbo.GetOpeningTransactorBalance", IsComposable=true)]
    public System.Nullable<decimal> GetOpeningTransactorBalance([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> transactorid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date)
    {
      return ((System.Nullable<decimal>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), transactorid, date).ReturnValue));
    }
    
    /// <summary>
    /// Stored procedure with a product id and a limit, both nullable ints passed as given. A null
    /// limit reaches the procedure as SQL NULL.
    /// </summary>
    [Function(Name="dbo.ResolveProductMargin")]
    public int ResolveProductMargin([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> limit)
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid, limit).ReturnValue));
    }
    
    /// <summary>
    /// The same kind of call as ResolveProductMargin but without a product id. Only the limit is
    /// sent.
    /// </summary>
    [Function(Name="dbo.ResolveAnyMargin")]
    public int ResolveAnyMargin([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> limit)
    {
      return ((int)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), limit).ReturnValue));
    }
    
    /// <summary>
    /// Product id and date are bound in that order. The opening quantity comes back as a nullable
    /// double.
    /// </summary>
    [Function(Name="dbo.GetOpeningStock", IsComposable=true)]
    public System.Nullable<double> GetOpeningStock([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date)
    {
      return ((System.Nullable<double>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid, date).ReturnValue));
    }
    
    /// <summary>
    /// Adds a store id between product and date. The three arguments must be supplied in the order
    /// productid, storeid, date, matching the call on the next line.
    /// </summary>
    [Function(Name="dbo.GetOpeningStockInStore", IsComposable=true)]
    public System.Nullable<double> GetOpeningStockInStore([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> productid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="Int")] System.Nullable<int> storeid, [global::System.Data.Linq.Mapping.ParameterAttribute(DbType="DateTime")] System.Nullable<System.DateTime> date)
    {
      return ((System.Nullable<double>)(this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), productid, storeid, date).ReturnValue));
    }
	}
}
