/*
 * The test parses the reset-views script and the schema script with ScriptDom, using the parse and
 * collector helpers of ResetViewsScriptTests and SchemaScriptTests. It then checks which tables
 * given views read and the type of one column. TablesRead walks any fragment with a collector of
 * table references and returns their base names, so it can inspect a single select column or a
 * whole view.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ProductViewsScriptTests
    {
        private static List<string> TablesRead(TSqlFragment fragment)
        {
            var tables = new ResetViewsScriptTests.Collector<NamedTableReference>();
            fragment.Accept(tables);
            // BaseIdentifier is the last part of the name, so a schema-qualified reference and a
            // bare one give the same text.
            return tables.Items.Select(x => x.SchemaObject.BaseIdentifier.Value).ToList();
        }

        [Fact]
        public void ProductViews_ReadTheTablesTheirWritersFill()
        {
            var views = new ResetViewsScriptTests.Collector<CreateViewStatement>();
            ResetViewsScriptTests.Parse(out _).Accept(views);
            // Single throws when a view is missing or defined twice, so each lookup also checks
            // that the script creates the view exactly once.
            CreateViewStatement View(string view) => views.Items.Single(x => x.SchemaObjectName.BaseIdentifier.Value == view);

            // The Tags the Products screen searches take the product's custom tag items.
            var tags = ((QuerySpecification)View("vw_Products").SelectStatement.QueryExpression).SelectElements
                .OfType<SelectScalarExpression>().Single(x => x.ColumnName?.Value == "Tags");
            // Walking only the Tags column ties both tables to that column rather than to some
            // other join in the view.
            Assert.Contains("ProductTags", TablesRead(tags));
            Assert.Contains("CustomTagItems", TablesRead(tags));

            // The stock screens' advance mode reads the cached statistics.
            Assert.Contains("CachedProductStats", TablesRead(View("vw_CachedProductStatsThisOutlet")));
            Assert.Contains("CachedProductStats", TablesRead(View("vw_CachedProductUniStats")));

            // OutletStocks.ProductId holds the universal id ("3-125") the sync and SqlFactory write.
            var tables = new ResetViewsScriptTests.Collector<CreateTableStatement>();
            SchemaScriptTests.ParseSchema(out _).Accept(tables);
            var productId = tables.Items.Single(x => x.SchemaObjectName.BaseIdentifier.Value == "OutletStocks")
                .Definition.ColumnDefinitions.Single(x => x.ColumnIdentifier.Value == "ProductId");
            // The cast throws for a user-defined type. Either varchar or nvarchar passes, since
            // both hold text ids like "3-125".
            Assert.Contains(((SqlDataTypeReference)productId.DataType).SqlDataTypeOption, new[] { SqlDataTypeOption.VarChar, SqlDataTypeOption.NVarChar });
        }
    }
}
