/*
 * Parses the embedded ResetViews.sql with the T-SQL ScriptDom parser and checks it against three
 * other sources: the LINQ to SQL mapping of StoreDataContext, the tables of the Schema script
 * (through SchemaScriptTests' collectors), and SQL strings the code builds. Parse reads the
 * resource again on each call, so each Accept pass gets a fresh tree. CreatedNames, Collector<T>
 * and ViewColumns turn the trees into sets of names and columns, and every test compares those
 * sets and collects each mismatch into a list, so one failure shows all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ResetViewsScriptTests
    {
        /// <summary>
        /// A property read by reflection, used on mapping-model objects whose types are reached
        /// only through the System.Data.Linq assembly; a missing property makes GetValue throw on
        /// the null PropertyInfo.
        /// </summary>
        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        /// <summary>
        /// The resource name is compared after lowercasing, and First throws if the script is not
        /// embedded; the true argument turns on quoted identifiers.
        /// </summary>
        internal static TSqlFragment Parse(out IList<ParseError> errors)
        {
            // The script is read as Shared.ResetDBViewsAndFunctionsAsync reads it.
            var assembly = typeof(StoreDataContext).Assembly;
            var name = assembly.GetManifestResourceNames().First(x => x.ToLower() == "valbevan.scripts.resetviews.sql");
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                return new TSql150Parser(true).Parse(reader, out errors);
            }
        }

        /// <summary>
        /// Holds base names without schema and compares them case-insensitively; functions and
        /// procedures share Routines because a mapped function may be created as either.
        /// </summary>
        internal class CreatedNames : TSqlFragmentVisitor
        {
            public readonly HashSet<string> Views = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly HashSet<string> Routines = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public override void Visit(CreateViewStatement node) => Views.Add(node.SchemaObjectName.BaseIdentifier.Value);
            public override void Visit(CreateFunctionStatement node) => Routines.Add(node.Name.BaseIdentifier.Value);
            public override void Visit(CreateProcedureStatement node) => Routines.Add(node.ProcedureReference.Name.BaseIdentifier.Value);
        }

        [Fact]
        public void ResetViews_ParsesWithoutErrors()
        {
            Parse(out var errors);

            // Formatting each error with its line number makes a failure list where in the script
            // the parser stopped.
            Assert.Empty(errors.Select(e => $"{e.Line}: {e.Message}"));
        }

        [Fact]
        public void ResetViews_CreatesEveryMappedViewAndFunction()
        {
            var names = new CreatedNames();
            Parse(out _).Accept(names);

            // The mapping model is built by reflection from the assembly of the context's base
            // type.
            var linq = typeof(StoreDataContext).BaseType.Assembly;
            var source = Activator.CreateInstance(linq.GetType("System.Data.Linq.Mapping.AttributeMappingSource"));
            var model = source.GetType().GetMethod("GetModel").Invoke(source, new object[] { typeof(StoreDataContext) });
            // Drops the schema prefix: "dbo.vw_Stocks" becomes "vw_Stocks", and a name without a
            // dot is kept whole because IndexOf returns -1.
            Func<string, string> bare = x => x.Substring(x.IndexOf('.') + 1);
            // A mapped table counts as a view when its name starts with vw_ or when the script
            // creates a view of that name.
            var tables = ((IEnumerable)model.GetType().GetMethod("GetTables").Invoke(model, null)).Cast<object>().Where(x => x != null)
                .Where(t => bare((string)Get(t, "TableName")).StartsWith("vw_", StringComparison.OrdinalIgnoreCase) || names.Views.Contains(bare((string)Get(t, "TableName")))).ToList();
            var views = tables.Select(t => bare((string)Get(t, "TableName")));
            var functions = ((IEnumerable)model.GetType().GetMethod("GetFunctions").Invoke(model, null)).Cast<object>()
                .Select(f => bare((string)Get(f, "MappedName")));

            Assert.Empty(views.Where(x => !names.Views.Contains(x)));
            // Mapped functions must be created as a function or a procedure, matched by bare name.
            Assert.Empty(functions.Where(x => !names.Routines.Contains(x)));

            // LINQ to SQL selects every column the entity maps: each must be one its view gives.
            var created = new Collector<CreateViewStatement>();
            Parse(out _).Accept(created);
            // ToDictionary throws if the script creates two views whose names differ only in case.
            var given = created.Items.ToDictionary(v => v.SchemaObjectName.BaseIdentifier.Value, ViewColumns, StringComparer.OrdinalIgnoreCase);
            // Association members are skipped because they map relationships, not columns;
            // bracketed names are trimmed so "[Date]" matches Date.
            Assert.Empty(tables.SelectMany(t => ((IEnumerable)Get(Get(t, "RowType"), "PersistentDataMembers")).Cast<object>()
                .Where(m => !(bool)Get(m, "IsAssociation")).Select(m => ((string)Get(m, "MappedName")).Trim('[', ']'))
                .Where(c => !given[bare((string)Get(t, "TableName"))].Contains(c)).Select(c => bare((string)Get(t, "TableName")) + "." + c)));
        }

        // The columns a view gives (a UNION view names them in its first select).
        private static HashSet<string> ViewColumns(CreateViewStatement view)
        {
            // For a UNION, the loop follows the left side down to the first SELECT, whose column
            // names SQL Server uses for the whole view.
            var query = view.SelectStatement.QueryExpression;
            while (query is BinaryQueryExpression union) query = union.FirstQueryExpression;
            // A column is named by its alias or else by the last part of a column reference; any
            // other unaliased expression adds null, and SELECT * adds nothing.
            return new HashSet<string>(((QuerySpecification)query).SelectElements.OfType<SelectScalarExpression>()
                .Select(x => x.ColumnName?.Value ?? (x.Expression as ColumnReferenceExpression)?.MultiPartIdentifier.Identifiers.Last().Value), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Overriding the Visit(TSqlFragment) overload that is called for every node collects each
        /// node of type T in the tree, nested ones included.
        /// </summary>
        internal class Collector<T> : TSqlFragmentVisitor where T : TSqlFragment
        {
            public readonly List<T> Items = new List<T>();
            public override void Visit(TSqlFragment node) { if (node is T item) Items.Add(item); }
        }

        [Fact]
        public void ResetViews_ViewsReadOnlyColumnsTheSchemaTablesHave()
        {
            var tables = new SchemaScriptTests.CreateTableCollector();
            SchemaScriptTests.ParseSchema(out _).Accept(tables);
            var views = new Collector<CreateViewStatement>();
            Parse(out _).Accept(views);

            // A column named through the alias of a Schema table (one the view gives a single table) must be one of its columns.
            var missing = new List<string>();
            foreach (var view in views.Items)
            {
                var sources = new Collector<NamedTableReference>();
                var columns = new Collector<ColumnReferenceExpression>();
                view.Accept(sources);
                view.Accept(columns);
                // Keys are the alias, or the table name when no alias is used; a group is kept
                // only if all its references name one table and that table is in the Schema. For
                // example, T naming Journals in one branch and Ledgers in another is dropped, and
                // so is an alias of a view.
                var aliases = sources.Items.GroupBy(x => x.Alias?.Value ?? x.SchemaObject.BaseIdentifier.Value, StringComparer.OrdinalIgnoreCase)
                    .Where(g => g.Select(x => x.SchemaObject.BaseIdentifier.Value.ToLower()).Distinct().Count() == 1 && tables.Tables.ContainsKey(g.First().SchemaObject.BaseIdentifier.Value))
                    .ToDictionary(g => g.Key, g => tables.Tables[g.First().SchemaObject.BaseIdentifier.Value], StringComparer.OrdinalIgnoreCase);
                // Only qualified references are checked; the last two parts are the qualifier and
                // the column, so "dbo.Journals.Date" checks Date against Journals.
                foreach (var ids in columns.Items.Where(x => x.MultiPartIdentifier?.Count >= 2).Select(x => x.MultiPartIdentifier.Identifiers))
                {
                    if (aliases.TryGetValue(ids[ids.Count - 2].Value, out var table) && !table.Contains(ids[ids.Count - 1].Value))
                        missing.Add(view.SchemaObjectName.BaseIdentifier.Value + ": " + ids[ids.Count - 2].Value + "." + ids[ids.Count - 1].Value);
                }
            }

            Assert.Empty(missing);
        }

        [Fact]
        public void SetUniversalIds_FillsEveryTableAGetLocalIdFunctionReads()
        {
            var script = Parse(out _);
            var functions = new Collector<CreateFunctionStatement>();
            var procedures = new Collector<CreateProcedureStatement>();
            script.Accept(functions);
            script.Accept(procedures);

            // The sync finds local rows by universal id through dbo.GetLocal...Id; a row without one is never found.
            var read = new List<string>();
            // Every GetLocal function is included, and every table it reads is gathered, so a
            // table read twice is simply listed twice.
            foreach (var function in functions.Items.Where(x => x.Name.BaseIdentifier.Value.StartsWith("GetLocal")))
            {
                var tables = new Collector<NamedTableReference>();
                function.Accept(tables);
                read.AddRange(tables.Items.Select(x => x.SchemaObject.BaseIdentifier.Value));
            }
            var updates = new Collector<UpdateSpecification>();
            // Single throws unless exactly one SetUniversalIds procedure is created.
            procedures.Items.Single(x => x.ProcedureReference.Name.BaseIdentifier.Value == "SetUniversalIds").Accept(updates);
            // The cast throws if an UPDATE in the procedure targets anything other than a named
            // table.
            var filled = updates.Items.Select(x => ((NamedTableReference)x.Target).SchemaObject.BaseIdentifier.Value);

            // Without this check, a script with no GetLocal function would pass the next assert
            // with nothing to compare.
            Assert.NotEmpty(read);
            Assert.Empty(read.Except(filled, StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void ResetViews_ViewsGiveEachColumnTheCodesJoinsNameOnce()
        {
            // The columns each view and table gives.
            var tables = new SchemaScriptTests.CreateTableCollector();
            SchemaScriptTests.ParseSchema(out _).Accept(tables);
            // A copy of the Schema's tables, to which each view's columns are added, so a view
            // named like a table replaces it.
            var sources = new Dictionary<string, HashSet<string>>(tables.Tables, StringComparer.OrdinalIgnoreCase);
            var views = new Collector<CreateViewStatement>();
            Parse(out _).Accept(views);
            foreach (var view in views.Items) sources[view.SchemaObjectName.BaseIdentifier.Value] = ViewColumns(view);

            // SQL the code runs that joins views and names their columns unqualified: each must come from exactly one source.
            var loyalty = (string)typeof(ValbeVan.DataMigration.Generators.LoyaltyBalanceGenerator).GetField("SelectQuery", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            var wrong = new List<string>();
            foreach (var sql in new[] { ValbeVan.Objects.SqlFactory.GetUpdateJournalPaymentsScripts(), loyalty })
            {
                var fragment = new TSql150Parser(true).Parse(new StringReader(sql), out _);
                var named = new Collector<NamedTableReference>();
                var columns = new Collector<ColumnReferenceExpression>();
                fragment.Accept(named);
                fragment.Accept(columns);
                // The indexer throws for a source that is neither a Schema table nor a view;
                // Distinct compares set references, so a source joined twice counts once.
                var used = named.Items.Select(x => sources[x.SchemaObject.BaseIdentifier.Value]).Distinct().ToList();
                // An unqualified column found in no source is unknown and one found in two is
                // ambiguous, so both cases are reported.
                wrong.AddRange(columns.Items.Where(x => x.MultiPartIdentifier?.Count == 1).Select(x => x.MultiPartIdentifier.Identifiers[0].Value)
                    .Distinct().Where(c => used.Count(u => u.Contains(c)) != 1));
            }

            Assert.Empty(wrong);
        }

        [Fact]
        public void AvailableRooms_JoinOfReservedRoomsAndReservationsNamesEachColumnOnce()
        {
            var tables = new SchemaScriptTests.CreateTableCollector();
            SchemaScriptTests.ParseSchema(out _).Accept(tables);

            // The availability SQL names CheckIn, CheckOut and RoomId unqualified over the join: SQL Server refuses a column both tables have.
            var wrong = new List<string>();
            // A one-night range is used only to produce the SQL text for parsing.
            foreach (var sql in new[] { ValbeVan.Objects.SqlFactory.GetAvailableRoomsScript(DateTime.Today, DateTime.Today.AddDays(1)), ValbeVan.Objects.SqlFactory.GetAvailableRoomTypesScript(DateTime.Today, DateTime.Today.AddDays(1)) })
            {
                var specs = new Collector<QuerySpecification>();
                new TSql150Parser(true).Parse(new StringReader(sql), out _).Accept(specs);
                // Single requires exactly one SELECT whose FROM is one qualified join; only that
                // SELECT's tables and columns are checked.
                var join = specs.Items.Single(q => q.FromClause?.TableReferences.Single() is QualifiedJoin);
                var named = new Collector<NamedTableReference>();
                var columns = new Collector<ColumnReferenceExpression>();
                join.Accept(named);
                join.Accept(columns);
                // RoomId in both joined tables gives a count of 2 and is reported, as is a column
                // that neither table has.
                wrong.AddRange(columns.Items.Where(x => x.MultiPartIdentifier?.Count == 1).Select(x => x.MultiPartIdentifier.Identifiers[0].Value).Distinct()
                    .Where(c => named.Items.Count(t => tables.Tables[t.SchemaObject.BaseIdentifier.Value].Contains(c)) != 1));
            }

            Assert.Empty(wrong);
        }

        [Fact]
        public void ReservedRooms_TotalAmountCarriesTheTaxTheReservationCartAddsInEachStoredMode()
        {
            var views = new Collector<CreateViewStatement>();
            Parse(out _).Accept(views);
            // The cast assumes the view is a single SELECT and not a UNION.
            var total = ((QuerySpecification)views.Items.Single(v => v.SchemaObjectName.BaseIdentifier.Value == "vw_ReservedRooms").SelectStatement.QueryExpression)
                .SelectElements.OfType<SelectScalarExpression>().Single(x => x.ColumnName?.Value == "TotalAmount");
            var tests = new Collector<BooleanComparisonExpression>();
            total.Accept(tests);
            // The TaxModeId value in which TotalAmount adds the room's tax to its price.
            var added = int.Parse(tests.Items.Select(c => c.SecondExpression).OfType<IntegerLiteral>().Single().Value);

            // The front desk's cart in each mode the sales settings store; JournalFactory saves the mode's value with each room.
            foreach (var mode in new[] { TaxCalculationModes.PriceInclussive, TaxCalculationModes.PriceExclussive })
            {
                var cart = new ReservationCart(1, mode, 10) { NoOfNights = 1 };
                var room = new ReservedRoomModel(new RoomView { Price = 100 }, mode, 10);
                cart.Rooms.Add(room);
                // The tax is expected in the cart's total only in the mode whose value TotalAmount
                // tests for; in the other mode, the price alone must equal the total.
                Assert.Equal(cart.TotalWithTax, room.Price + ((int)mode == added ? room.Tax : 0));
            }
        }

        [Fact]
        public void ResetViews_CustomersAndConsultationItemsReadTheirOwnRows()
        {
            var views = new Collector<CreateViewStatement>();
            Parse(out _).Accept(views);

            // "Table.Column" behind an alias.column of the named view.
            Func<CreateViewStatement, MultiPartIdentifier, string> resolve = (view, ids) =>
            {
                var tables = new Collector<NamedTableReference>();
                view.Accept(tables);
                return tables.Items.First(t => t.Alias?.Value == ids[0].Value).SchemaObject.BaseIdentifier.Value + "." + ids[1].Value;
            };
            Func<string, CreateViewStatement> find = name => views.Items.First(v => v.SchemaObjectName.BaseIdentifier.Value == name);

            // Medical.Delete and ClearConsultationOutstanding delete the ConsultationItems row whose key is the view's Id.
            var items = find("vw_ConsultationItems");
            var id = ((QuerySpecification)items.SelectStatement.QueryExpression).SelectElements.OfType<SelectScalarExpression>().First(e => e.ColumnName.Value == "Id");
            // The Id column must be a plain column reference that resolves to ConsultationItems'
            // own key.
            Assert.Equal("ConsultationItems.Id", resolve(items, ((ColumnReferenceExpression)id.Expression).MultiPartIdentifier));

            // A customer's names come from its own transactor, not its guest's.
            var customers = find("vw_Customers");
            var joins = new Collector<QualifiedJoin>();
            customers.Accept(joins);
            // Only joins whose condition is a single column-to-column equality are kept, with both
            // sides resolved through their aliases; the first pair that touches
            // Transactors.TransactorId is taken.
            var transactors = joins.Items.Select(j => j.SearchCondition as BooleanComparisonExpression)
                .Where(c => c?.FirstExpression is ColumnReferenceExpression && c.SecondExpression is ColumnReferenceExpression)
                .Select(c => new[] { c.FirstExpression, c.SecondExpression }.Cast<ColumnReferenceExpression>().Select(x => resolve(customers, x.MultiPartIdentifier)).ToList())
                .First(c => c.Contains("Transactors.TransactorId"));
            Assert.Contains("Customers.TransactorId", transactors);
        }
    }
}
