/*
 * Parses the reset-views script with ScriptDom, using the parser and collector helpers of
 * ResetViewsScriptTests, to check where stock views take their data. View picks out one CREATE
 * VIEW by name. SourceTables maps the table aliases inside that view to trace an output column
 * back to its tables. The mapping test compares the columns a count view reads with those the LINQ
 * to SQL mapping of StockItemCount persists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class StockViewsScriptTests
    {
        private static CreateViewStatement View(string view)
        {
            var views = new ResetViewsScriptTests.Collector<CreateViewStatement>();
            ResetViewsScriptTests.Parse(out _).Accept(views);
            // Single fails the test if the script defines the view twice or not at all, rather
            // than silently picking one.
            return views.Items.Single(x => x.SchemaObjectName.BaseIdentifier.Value == view);
        }

        // The tables whose columns a view's output column is computed from (through the aliases of the view).
        private static List<string> SourceTables(string view, string column)
        {
            var statement = View(view);
            var tables = new ResetViewsScriptTests.Collector<NamedTableReference>();
            statement.Accept(tables);
            // Only aliased tables enter the map, and aliases match regardless of case;
            // ToDictionary throws if one alias is used for two tables.
            var aliases = tables.Items.Where(x => x.Alias != null).ToDictionary(x => x.Alias.Value, x => x.SchemaObject.BaseIdentifier.Value, StringComparer.OrdinalIgnoreCase);
            var element = ((QuerySpecification)statement.SelectStatement.QueryExpression).SelectElements.OfType<SelectScalarExpression>()
                .Single(x => x.ColumnName?.Value == column);
            var columns = new ResetViewsScriptTests.Collector<ColumnReferenceExpression>();
            element.Accept(columns);
            // In a reference such as P.Description, the part just before the column name is the
            // alias. One-part names are skipped, and an alias missing from the map throws.
            return columns.Items.Where(x => x.MultiPartIdentifier?.Count >= 2)
                .Select(x => aliases[x.MultiPartIdentifier.Identifiers[x.MultiPartIdentifier.Count - 2].Value]).Distinct().ToList();
        }

        [Theory]
        [InlineData("vw_Stocks", "Description", "Products")]
        [InlineData("vw_Stocks", "Type", "StockTypes")]
        [InlineData("vw_Stocks", "Quantity", "Stocks")]
        [InlineData("vw_OutletTransfers", "DestinationOutlet", "Outlets")]
        [InlineData("vw_StockCountSessions", "StartDate", "StockCountSessions")]
        public void StockViews_ComputeTheirColumnsFromTheTablesThatHoldThem(string view, string column, string table)
        {
            Assert.Contains(table, SourceTables(view, column));
        }

        [Fact]
        public void StockItemCountMapping_SavesEveryColumnTheCountViewReadsBack()
        {
            // A count saved through the mapping (Stocks.Save) is read back by vw_StockItemCounts (alias B).
            var columns = new ResetViewsScriptTests.Collector<ColumnReferenceExpression>();
            View("vw_StockItemCounts").Accept(columns);
            var read = columns.Items.Where(x => x.MultiPartIdentifier?.Count == 2 && x.MultiPartIdentifier.Identifiers[0].Value == "B")
                .Select(x => x.MultiPartIdentifier.Identifiers[1].Value).Distinct().ToList();
            // The mapping model is reached by reflection from the assembly of the context's base
            // class. The PersistentDataMembers of StockItemCount then give the column names a save
            // writes.
            var linq = typeof(StoreDataContext).BaseType.Assembly;
            var source = Activator.CreateInstance(linq.GetType("System.Data.Linq.Mapping.AttributeMappingSource"));
            var model = source.GetType().GetMethod("GetModel").Invoke(source, new object[] { typeof(StoreDataContext) });
            var rowType = model.GetType().GetMethod("GetMetaType").Invoke(model, new object[] { typeof(StockItemCount) });
            var mapped = ((System.Collections.IEnumerable)rowType.GetType().GetProperty("PersistentDataMembers").GetValue(rowType)).Cast<object>()
                .Select(x => (string)x.GetType().GetProperty("MappedName").GetValue(x)).ToList();

            Assert.Contains("CountedStock", read);
            // Every column read from alias B must be mapped, so a column the view needs but a save
            // never writes fails here.
            Assert.Empty(read.Except(mapped));
        }
    }
}
