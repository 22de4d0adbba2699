using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class SchemaScriptTests
    {
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        // The embedded script, found the way Shared.GenerateDBObjectsAsync finds it.
        internal static TSqlFragment ParseSchema(out IList<ParseError> errors)
        {
            var assembly = typeof(StoreDataContext).Assembly;
            var name = assembly.GetManifestResourceNames().First(x => x.ToLower() == "valbevan.scripts.schema.sql");
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                return new TSql150Parser(true).Parse(reader, out errors);
            }
        }

        internal class CreateTableCollector : TSqlFragmentVisitor
        {
            public readonly Dictionary<string, HashSet<string>> Tables = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);

            public override void Visit(CreateTableStatement node)
            {
                Tables[node.SchemaObjectName.BaseIdentifier.Value] = new HashSet<string>(
                    node.Definition.ColumnDefinitions.Select(x => x.ColumnIdentifier.Value), StringComparer.OrdinalIgnoreCase);
            }
        }

        // Each computed column of the script ("Table.Column") and the column it repeats (null for a figure of several).
        internal class ComputedColumnCollector : TSqlFragmentVisitor
        {
            public readonly Dictionary<string, string> Columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public override void Visit(CreateTableStatement node)
            {
                foreach (var column in node.Definition.ColumnDefinitions.Where(x => x.ComputedColumnExpression != null))
                    Columns[node.SchemaObjectName.BaseIdentifier.Value + "." + column.ColumnIdentifier.Value] =
                        ((column.ComputedColumnExpression as ParenthesisExpression)?.Expression as ColumnReferenceExpression)?.MultiPartIdentifier.Identifiers.Last().Value;
            }
        }

        // Each seeded row of the script: its table and its values by column.
        internal class InsertCollector : TSqlFragmentVisitor
        {
            public readonly List<(string Table, Dictionary<string, string> Values)> Rows = new List<(string, Dictionary<string, string>)>();

            public override void Visit(InsertStatement node)
            {
                var spec = node.InsertSpecification;
                var columns = spec.Columns.Select(x => x.MultiPartIdentifier.Identifiers.Last().Value).ToList();
                foreach (var row in ((ValuesInsertSource)spec.InsertSource).RowValues)
                    Rows.Add((((NamedTableReference)spec.Target).SchemaObject.BaseIdentifier.Value,
                        columns.Select((c, i) => (c, ((Literal)row.ColumnValues[i]).Value)).ToDictionary(x => x.c, x => x.Value, StringComparer.OrdinalIgnoreCase)));
            }
        }

        [Fact]
        public void Schema_NewDatabase_PassesConnectionOkAndHoldsTheFirstLoginAndStore()
        {
            var tables = new CreateTableCollector();
            var seeds = new InsertCollector();
            var script = ParseSchema(out _);
            script.Accept(tables);
            script.Accept(seeds);

            // the tables Shared.ConnectionOk asks for
            Assert.All(new[] { "appconfig", "journals", "ledgers", "stocks", "stores", "offices" }, x => Assert.True(tables.Tables.ContainsKey(x), x));
            Assert.Empty(seeds.Rows.SelectMany(r => r.Values.Keys.Where(c => !tables.Tables[r.Table].Contains(c)).Select(c => r.Table + "." + c)));

            // Shared.UserIsValid: the user by name, its password through the program's own hashing, its active staff at any outlet
            var admin = seeds.Rows.Single(x => x.Table == "Users" && x.Values["Username"] == "admin").Values;
            var staff = seeds.Rows.Single(x => x.Table == "Staffs" && x.Values["StaffId"] == admin["UserId"]).Values;
            Assert.True(new ValbeVan.Common.PasswordModel(admin["Password"], 0, DateTime.Now, new HashService()).IsValid("admin"));
            Assert.Equal(("1", "1", "0", "0"), (admin["Active"], staff["Active"], staff["Disengaged"], staff["OutletId"]));
            Assert.Contains(seeds.Rows, x => x.Table == "Transactors" && x.Values["TransactorId"] == admin["UserId"]);

            // CheckStore takes the one store that sells (Shared.GetStores(true))
            var store = seeds.Rows.Single(x => x.Table == "Stores").Values;
            Assert.Equal(("1", "Default", "1", "1"), (store["StoreId"], store["Name"], store["Active"], store["AllowSales"]));
        }

        [Fact]
        public void Schema_ParsesWithoutErrors()
        {
            ParseSchema(out var errors);

            Assert.Empty(errors.Select(x => x.Line + ": " + x.Message));
        }

        [Fact]
        public void Schema_CreatesEveryMappedTableWithItsColumns()
        {
            var collector = new CreateTableCollector();
            ParseSchema(out _).Accept(collector);

            // The mapping is read the way the context reads it; vw_ names and the other views ResetViews.sql
            // makes are no tables.
            var views = new ResetViewsScriptTests.CreatedNames();
            ResetViewsScriptTests.Parse(out _).Accept(views);
            var linq = typeof(StoreDataContext).BaseType.Assembly;
            var source = Activator.CreateInstance(linq.GetType("System.Data.Linq.Mapping.AttributeMappingSource"));
            var model = source.GetType().GetMethod("GetModel").Invoke(source, new object[] { typeof(StoreDataContext) });
            var missing = new List<string>();
            foreach (var table in ((IEnumerable)model.GetType().GetMethod("GetTables").Invoke(model, null)).Cast<object>().Where(x => x != null))
            {
                var name = ((string)Get(table, "TableName")).Replace("dbo.", string.Empty);
                if (name.StartsWith("vw_") || views.Views.Contains(name)) continue;
                if (!collector.Tables.TryGetValue(name, out var columns))
                {
                    missing.Add(name);
                    continue;
                }

                foreach (var member in ((IEnumerable)Get(Get(table, "RowType"), "DataMembers")).Cast<object>())
                {
                    if ((bool)Get(member, "IsPersistent") && !(bool)Get(member, "IsAssociation") && !columns.Contains((string)Get(member, "MappedName")))
                        missing.Add(name + "." + Get(member, "MappedName"));
                }
            }

            Assert.Empty(missing);
            Assert.True(collector.Tables.Count > 230);
        }

        [Fact]
        public void Schema_GeneratesTheKeyOfEveryTableWhoseSaverInsertsKeyZero()
        {
            var columns = new ColumnDefinitionCollector();
            ParseSchema(out _).Accept(columns);

            // These savers insert a new row with its key left 0 ("0 or less is new"): unless the key is an
            // IDENTITY that the mapping leaves to the database, the second row breaks the primary key.
            var saved = new[] { "PayrollAdjustments", "PayrollBanks", "PayrollExemptions", "Orders", "Locations", "StoreProducts", "JournalServices",
                "ComboSales", "LayAways", "HealthRecords", "LabReferences", "RoomTypes", "Floors", "Buildings", "StockAdjustmentTypes" };
            var linq = typeof(StoreDataContext).BaseType.Assembly;
            var source = Activator.CreateInstance(linq.GetType("System.Data.Linq.Mapping.AttributeMappingSource"));
            var model = source.GetType().GetMethod("GetModel").Invoke(source, new object[] { typeof(StoreDataContext) });
            var keys = new List<string>();
            foreach (var table in ((IEnumerable)model.GetType().GetMethod("GetTables").Invoke(model, null)).Cast<object>().Where(x => x != null))
            {
                var name = ((string)Get(table, "TableName")).Replace("dbo.", string.Empty);
                if (!saved.Contains(name)) continue;
                foreach (var key in ((IEnumerable)Get(Get(table, "RowType"), "IdentityMembers")).Cast<object>())
                    keys.Add(name + "." + Get(key, "MappedName") + ((bool)Get(key, "IsDbGenerated") ? "" : " not generated")
                        + (columns.Columns[name + "." + Get(key, "MappedName")].IdentityOptions != null ? "" : " not IDENTITY"));
            }

            Assert.Equal(saved.Length, keys.Count);
            Assert.Empty(keys.Where(x => x.Contains(" not ")));
        }

        [Fact]
        public void Schema_SeedsThePremiumsPayrollAndThePensionReportRead()
        {
            var seeds = new InsertCollector();
            ParseSchema(out _).Accept(seeds);
            var rows = seeds.Rows.Where(x => x.Table == "Premiums").ToDictionary(x => int.Parse(x.Values["PremiumId"]), x => x.Values);

            // GetPensionWages inner-joins Premiums on every wage line's premium, which payroll generation takes from this enum.
            foreach (int premium in Enum.GetValues(typeof(ValbeVan.Common.Enums.Premiums)))
                Assert.True(rows.ContainsKey(premium), "premium " + premium);
            Assert.Equal(((int)ValbeVan.Common.Enums.PremiumTypes.Deduction).ToString(), rows[(int)ValbeVan.Common.Enums.Premiums.PensionDeduction]["TypeId"]);
            // Without a pensionable premium every pensionable amount, and so the employer's part, is 0.
            Assert.Contains(rows.Values, r => r["IsPensionable"] == "1");
        }

        [Fact]
        public void Schema_SeedsEveryJournalTypeTheViewsNameJournalsBy()
        {
            var seeds = new InsertCollector();
            ParseSchema(out _).Accept(seeds);
            var ids = seeds.Rows.Where(x => x.Table == "JournalTypes").Select(x => int.Parse(x.Values["TypeId"])).ToList();

            // vw_Transactions, vw_Coupons and the ledger views join JournalTypes for the type name of each journal written.
            foreach (int type in Enum.GetValues(typeof(ValbeVan.Common.Enums.JournalTypes)))
                Assert.Contains(type, ids);
        }

        [Fact]
        public void Schema_SeedsTheNominalLedgerAndAccountHeadOfEveryNominalIdAnAccountTakes()
        {
            var seeds = new InsertCollector();
            ParseSchema(out _).Accept(seeds);
            var heads = seeds.Rows.Where(x => x.Table == "AccountHeads").Select(x => x.Values["AccountHeadId"]).ToList();
            var ledgers = seeds.Rows.Where(x => x.Table == "NominalLedgers").ToDictionary(x => int.Parse(x.Values["NominalId"]), x => x.Values);

            // vw_Accounts and vw_Ledgers name an account's ledger by Accounts.NominalId (written from this enum), and the
            // balance sheet and income statement select the ledger lines by the ledger's account head.
            foreach (int nominal in Enum.GetValues(typeof(ValbeVan.Common.Enums.NominalLedgers)))
                Assert.Contains(ledgers[nominal]["AccountHeadId"], heads);
            Assert.Equal(((int)ValbeVan.Common.Enums.AccountHeads.Expenses).ToString(), ledgers[(int)ValbeVan.Common.Enums.NominalLedgers.OperatingExpenses]["AccountHeadId"]);
        }

        [Fact]
        public void Schema_SeedsMainOutOfTheIncomeStatementAndCashAsACashAccount()
        {
            var seeds = new InsertCollector();
            ParseSchema(out _).Accept(seeds);
            var accounts = seeds.Rows.Where(x => x.Table == "Accounts").ToDictionary(x => int.Parse(x.Values["AccountId"]), x => x.Values);
            var heads = seeds.Rows.Where(x => x.Table == "NominalLedgers").ToDictionary(x => x.Values["NominalId"], x => int.Parse(x.Values["AccountHeadId"]));

            // GetIncomeStatement takes the lines of the Expenses and Revenue heads, GetExpenseAccounts ledgers 9 to 11: Main's
            // credits (an existing asset, opening balances) are neither.
            var main = accounts[ValbeVan.Common.Configuration.Defaults.Accounts.Main];
            Assert.DoesNotContain(heads[main["NominalId"]], new[] { (int)ValbeVan.Common.Enums.AccountHeads.Expenses, (int)ValbeVan.Common.Enums.AccountHeads.Revenue });
            Assert.DoesNotContain(main["NominalId"], new[] { "9", "10", "11" });
            // GetCashFlow and CashTransferDialog take the Cash and Bank type accounts; Common.GetPayment books till cash to Cash.
            Assert.Equal(((int)ValbeVan.Common.Enums.AccountType.Cash).ToString(), accounts[ValbeVan.Common.Configuration.Defaults.Accounts.Cash]["TypeId"]);
        }

        internal class ColumnDefinitionCollector : TSqlFragmentVisitor
        {
            public readonly Dictionary<string, ColumnDefinition> Columns = new Dictionary<string, ColumnDefinition>(StringComparer.OrdinalIgnoreCase);

            public override void Visit(CreateTableStatement node)
            {
                foreach (var column in node.Definition.ColumnDefinitions)
                    Columns[node.SchemaObjectName.BaseIdentifier.Value + "." + column.ColumnIdentifier.Value] = column;
            }
        }

        [Fact]
        public void Schema_AnAmortizationAndAMealAreKeyedByTheirParents()
        {
            // An amortization is keyed by its journal: Journal.Amortization joins JournalId to
            // Amortizations.Id, AssetRegisterGenerator inserts Amortizations (Id, ...) with the journal's id, and
            // Account.AuthorizeAmortizationSchedule finds it by Id == journalId. Account.Save hands the new
            // amortization to its journal (journal.Amortization = ...): it takes the journal's id, no IDENTITY.
            var columns = new ColumnDefinitionCollector();
            ParseSchema(out _).Accept(columns);
            Assert.Null(columns.Columns["Amortizations.Id"].IdentityOptions);
            var journal = new Journal { JournalId = 7 };
            journal.Amortization = new Amortization();
            Assert.Equal(7, journal.Amortization.Id);
            Assert.False(new System.Data.Linq.Mapping.AttributeMappingSource().GetModel(typeof(StoreDataContext))
                .GetMetaType(typeof(Amortization)).IdentityMembers.Single().IsDbGenerated);

            // Shared.Amortize joins the schedules to their amortization and posts those whose JournalId IS NULL:
            // the name is the schedule's alone, and a schedule not yet posted has none.
            Assert.False(columns.Columns.ContainsKey("Amortizations.JournalId"));
            Assert.Null(columns.Columns["AmortizationSchedules.JournalId"].DefaultConstraint);

            // Stocks.CancelTableTransaction deletes "Meals WHERE Id IN (SELECT Id FROM ComboSales ...)":
            // a meal shares its combo sale's id. JournalFactory hands a new meal to its combo sale (combo.Meal = ...).
            Assert.Null(columns.Columns["Meals.Id"].IdentityOptions);
            var combo = new ComboSale { Id = 7 };
            combo.Meal = new Meal();
            Assert.Equal(7, combo.Meal.Id);
            Assert.False(new System.Data.Linq.Mapping.AttributeMappingSource().GetModel(typeof(StoreDataContext))
                .GetMetaType(typeof(Meal)).IdentityMembers.Single().IsDbGenerated);
        }

        [Fact]
        public void Schema_AStaffLogCategoryIsKeyedByItsGeneratedCategoryId()
        {
            // A staff log category is keyed by CategoryId: Staffs.Save(StaffLogCategory) inserts one whose
            // CategoryId is 0 and updates one by it, LogDialog writes it into StaffLog.CategoryId, and StaffLog's
            // association and vw_StaffLogs join on it. The database gives a new category its CategoryId.
            var columns = new ColumnDefinitionCollector();
            ParseSchema(out _).Accept(columns);
            var key = new System.Data.Linq.Mapping.AttributeMappingSource().GetModel(typeof(StoreDataContext))
                .GetMetaType(typeof(StaffLogCategory)).IdentityMembers.Single();
            Assert.Equal(("CategoryId", true), (key.MappedName, key.IsDbGenerated));
            Assert.NotNull(columns.Columns["StaffLogCategories.CategoryId"].IdentityOptions);
        }

        [Fact]
        public void Schema_PeopleTakeTheirTransactorsIdAsKeyAndTheMappingWritesNoComputedColumn()
        {
            var computed = new ComputedColumnCollector();
            ParseSchema(out _).Accept(computed);

            // A person's row shares its key with its transactor (or its customer), as the sync SQL and the
            // dialogs key it: the mapping fills the key from the parent's generated id on insert, and the
            // Schema repeats the key in the columns the views join, which LINQ to SQL must not write.
            var parents = new Dictionary<string, string> { ["Customers"] = "Transactors", ["Suppliers"] = "Transactors", ["Staffs"] = "Transactors", ["Guests"] = "Customers", ["Patients"] = "Customers" };
            var linq = typeof(StoreDataContext).BaseType.Assembly;
            var source = Activator.CreateInstance(linq.GetType("System.Data.Linq.Mapping.AttributeMappingSource"));
            var model = source.GetType().GetMethod("GetModel").Invoke(source, new object[] { typeof(StoreDataContext) });
            var keys = new List<string>();
            foreach (var table in ((IEnumerable)model.GetType().GetMethod("GetTables").Invoke(model, null)).Cast<object>().Where(x => x != null))
            {
                var name = ((string)Get(table, "TableName")).Replace("dbo.", string.Empty);
                foreach (var member in ((IEnumerable)Get(Get(table, "RowType"), "DataMembers")).Cast<object>().Where(x => (bool)Get(x, "IsPersistent")))
                {
                    if (!(bool)Get(member, "IsAssociation") && computed.Columns.ContainsKey(name + "." + Get(member, "MappedName")))
                        Assert.True((bool)Get(member, "IsDbGenerated"), name + "." + Get(member, "MappedName"));
                    var association = (bool)Get(member, "IsAssociation") ? Get(member, "Association") : null;
                    if (association != null && parents.ContainsKey(name) && (bool)Get(association, "IsForeignKey")
                        && (string)Get(Get(Get(association, "OtherType"), "Table"), "TableName") == "dbo." + parents[name])
                        keys.Add(name + "." + string.Join(",", ((IEnumerable)Get(association, "ThisKey")).Cast<object>().Select(x => Get(x, "MappedName"))));
                }
            }

            Assert.Equal(new[] { "Customers.CustomerId", "Guests.Id", "Patients.PatientId", "Staffs.StaffId", "Suppliers.SupplierId" }, keys.OrderBy(x => x));
            Assert.Equal(new[] { "Customers.TransactorId=CustomerId", "Guests.CustomerId=Id", "Guests.TransactorId=Id", "Patients.CustomerId=PatientId", "Suppliers.TransactorId=SupplierId" },
                computed.Columns.Where(x => x.Value != null && parents.ContainsKey(x.Key.Split('.')[0])).Select(x => x.Key + "=" + x.Value).OrderBy(x => x));
        }
    }
}
