/*
 * Entity Framework Core context for the local database, built from options supplied by its caller.
 * It exposes one set per table or view, and OnModelCreating adds what conventions alone do not
 * give: five keyless types mapped to views, the SQL output clause turned off for several tables,
 * and explicit one-to-one and one-to-many relationships with their foreign keys. The
 * UseSqlOutputClause calls come from the SQL Server provider, so this model is written for that
 * provider.
 */
using Microsoft.EntityFrameworkCore;
using ValbeVan.Sync.Data.Local.Entities;

namespace ValbeVan.Sync.Data.Local;

/// <summary>
/// The primary constructor passes the options straight to DbContext, so provider and connection
/// come entirely from whoever builds or registers the context.
/// </summary>
public class LocalDbContext(DbContextOptions<LocalDbContext> options) : DbContext(options)
{

    public DbSet<Account> Accounts { get; set; }

    public DbSet<AccountItem> AccountItems { get; set; }

    public DbSet<AllPrice> AllPrices { get; set; }

    public DbSet<AppConfig> AppConfig { get; set; }

    public DbSet<BankDeposit> BankDeposits { get; set; }

    public DbSet<BatchQuery> BatchQueries { get; set; }

    public DbSet<Brand> Brands { get; set; }

    public DbSet<Category> Categories { get; set; }

    public DbSet<Customer> Customers { get; set; }

    public DbSet<CustomTag> CustomTags { get; set; }

    public DbSet<CustomTagItem> CustomTagItems { get; set; }

    public DbSet<Department> Departments { get; set; }

    public DbSet<Designation> Designations { get; set; }

    public DbSet<ExpiryDate> ExpiryDates { get; set; }

    public DbSet<Guest> Guests { get; set; }

    public DbSet<Invoice> Invoices { get; set; }

    public DbSet<InvoiceItem> InvoiceItems { get; set; }

    public DbSet<Journal> Journals { get; set; }

    public DbSet<JournalService> JournalServices { get; set; }

    public DbSet<JournalType> JournalTypes { get; set; }

    public DbSet<Ledger> Ledgers { get; set; }

    public DbSet<Manufacturer> Manufacturers { get; set; }

    public DbSet<Margin> Margins { get; set; }

    public DbSet<OldCost> OldCosts { get; set; }

    public DbSet<Outlet> Outlets { get; set; }

    public DbSet<OutletTransfer> OutletTransfers { get; set; }

    public DbSet<OutletTransferItem> OutletTransferItems { get; set; }

    public DbSet<Patient> Patients { get; set; }

    public DbSet<Payment> Payments { get; set; }

    public DbSet<PendingOutletTransfer> PendingOutletTransfers { get; set; }

    public DbSet<PointOfSale> PointOfSales { get; set; }

    public DbSet<Price> Prices { get; set; }

    public DbSet<PriceProfile> PriceProfiles { get; set; }

    public DbSet<PriceProfileProduct> PriceProfileProducts { get; set; }

    public DbSet<Product> Products { get; set; }

    public DbSet<ProductTag> ProductTags { get; set; }

    public DbSet<Qualification> Qualifications { get; set; }

    public DbSet<Role> Roles { get; set; }

    public DbSet<Service> Services { get; set; }

    public DbSet<Staff> Staffs { get; set; }

    public DbSet<Stock> Stocks { get; set; }

    public DbSet<StockAdjustment> StockAdjustments { get; set; }

    public DbSet<StockItem> StockItems { get; set; }

    public DbSet<StockTax> StockTaxes { get; set; }

    public DbSet<Store> Stores { get; set; }

    public DbSet<WholeSale> WholeSales { get; set; }

    /// <summary>
    /// This set and the others marked internal can be read anywhere but assigned only from inside
    /// this assembly.
    /// </summary>
    public DbSet<Transactor> Transactors { get; internal set; }

    public DbSet<Supplier> Suppliers { get; internal set; }

    public DbSet<UserGroup> UserGroups { get; internal set; }

    public DbSet<User> Users { get; internal set; }
    /// <summary>
    /// These five types are mapped to views in OnModelCreating rather than to tables.
    /// </summary>
    public DbSet<OJournalService> OJournalServices { get; set; }
    public DbSet<OStock> OStocks { get; set; }
    public DbSet<ProductStoreStock> ProductStoreStocks { get; set; }
    public DbSet<RPTTransaction> RPTTransactions { get; set; }
    public DbSet<StoresWithTransit> StoresWithTransits { get; internal set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // Keyless types mapped with ToView can be queried but are never tracked, inserted, updated
        // or deleted through this context.
        modelBuilder.Entity<OJournalService>()
            .HasNoKey()
            .ToView("vw_OJournalServices");

        modelBuilder.Entity<OStock>()
            .HasNoKey()
            .ToView("vw_OStocks");


        modelBuilder.Entity<ProductStoreStock>()
            .HasNoKey()
            .ToView("vw_PreThisOutletStoreStocks");

        // The view name string must match the database object exactly; this one has no vw_ prefix.
        modelBuilder.Entity<RPTTransaction>()
            .HasNoKey()
            .ToView("RPTTransactions");

        modelBuilder.Entity<StoresWithTransit>()
            .HasNoKey()
            .ToView("vw_StoresWithTransit");


        // With the output clause off, EF Core reads generated values back without a plain OUTPUT
        // clause, which SQL Server rejects on tables that have triggers; the same setting is
        // applied to the six tables that follow.
        modelBuilder.Entity<Stock>(tb => { tb.ToTable(tb => tb.UseSqlOutputClause(false)); });

        // Journal is configured again near the end; EF Core merges both calls into one entity
        // configuration.
        modelBuilder.Entity<Journal>(tb => { tb.ToTable(tb => tb.UseSqlOutputClause(false)); });

        modelBuilder.Entity<StockAdjustment>(tb => { tb.ToTable(tb => tb.UseSqlOutputClause(false)); });

        modelBuilder.Entity<Ledger>(tb => { tb.ToTable(tb => tb.UseSqlOutputClause(false)); });

        modelBuilder.Entity<Payment>(tb => { tb.ToTable(tb => tb.UseSqlOutputClause(false)); });

        modelBuilder.Entity<JournalService>(tb => { tb.ToTable(tb => tb.UseSqlOutputClause(false)); });

        modelBuilder.Entity<OutletTransfer>(tb => { tb.ToTable(tb => tb.UseSqlOutputClause(false)); });

        // Many items belong to one OutletTransfer, linked by TransferId on the item.
        modelBuilder.Entity<OutletTransferItem>(entity =>
        {
            entity.HasOne(d => d.OutletTransfer)
                .WithMany(p => p.OutletTransferItems)
                .HasForeignKey(d => d.TransferId);
        });

        // One-to-one with Transactor where Customer is the dependent: CustomerId holds the
        // Transactor's key, so a Customer with CustomerId 5 refers to the Transactor whose key is
        // 5. Supplier and Staff follow the same pattern.
        modelBuilder.Entity<Customer>(entity =>
        {
            entity.HasOne(d => d.Transactor)
                .WithOne(p => p.Customer)
                .HasForeignKey<Customer>(d => d.CustomerId);
        });

        modelBuilder.Entity<Supplier>(entity =>
        {
            entity.HasOne(d => d.Transactor)
                .WithOne(p => p.Supplier)
                .HasForeignKey<Supplier>(d => d.SupplierId);
        });

        modelBuilder.Entity<Staff>(entity =>
        {
            entity.HasOne(d => d.Transactor)
                .WithOne(p => p.Staff)
                .HasForeignKey<Staff>(d => d.StaffId);
        });

        // Guest and Patient depend on Customer in turn, their Id and PatientId holding the
        // Customer's key, giving a chain from Transactor to Customer to Guest or Patient.
        modelBuilder.Entity<Guest>(entity =>
        {
            entity.HasOne<Customer>(d => d.Customer)
                .WithOne(p => p.Guest)
                .HasForeignKey<Guest>(d => d.Id);
        });

        modelBuilder.Entity<Patient>(entity =>
        {
            entity.HasOne<Customer>(d => d.Customer)
                .WithOne(p => p.Patient)
                .HasForeignKey<Patient>(d => d.PatientId);
        });


        modelBuilder.Entity<User>(entity =>
        {
            // Staff is the principal here; User.UserId holds that Staff's key.
            entity.HasOne(d => d.Staff)
                .WithOne(p => p.User)
                .HasForeignKey<User>(d => d.UserId);

            // Deleting a UserGroup sets GroupId to null on its users instead of deleting the
            // users.
            entity.HasOne(d => d.UserGroup)
                .WithMany(p => p.Users)
                .HasForeignKey(d => d.GroupId)
                .OnDelete(DeleteBehavior.SetNull);
        });

        // OldCost and StockTax each share their Id with one Stock, so a Stock has at most one of
        // each.
        modelBuilder.Entity<OldCost>(entity =>
        {
            entity.HasOne(d => d.Stock)
                .WithOne(p => p.OldCost)
                .HasForeignKey<OldCost>(d => d.Id);
        });

        modelBuilder.Entity<StockTax>(entity =>
        {
            entity.HasOne(d => d.Stock)
                .WithOne(p => p.StockTax)
                .HasForeignKey<StockTax>(d => d.Id);
        });


        modelBuilder.Entity<Journal>(entity =>
        {
            // Restrict means deleting a JournalType that still has journals is not cascaded and
            // TypeId is not nulled, so the save fails instead.
            entity.HasOne(d => d.JournalType)
                .WithMany(p => p.Journals)
                .HasForeignKey(d => d.TypeId)
                .OnDelete(DeleteBehavior.Restrict);
        });
    }
}
