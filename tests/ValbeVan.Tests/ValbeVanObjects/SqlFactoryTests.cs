/*
 * Checks the SQL text that the static SqlFactory builds: which filters a query carries, that
 * quotes in values are doubled, that numbers keep a decimal point under any culture, and how
 * script headers declare their parameters. Some tests compare exact strings or substrings. Others
 * parse the result with the T-SQL parser, or pull values out of it with a regex, so they do not
 * depend on exact wording. The tests share no state, except that one swaps the thread culture and
 * restores it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using Xunit;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Tests.ValbeVanObjects
{
    public class SqlFactoryTests
    {
        [Fact]
        public void InvoicesQueryFiltersByTypeUserAndStatus()
        {
            var sql = SqlFactory.GetInvoices(InvoiceTypes.PreSales, "o'neil", SalesStatus.Picked);

            // The expected query starts from the always-true "Id > 0" so that each filter can be
            // appended as " AND ...". The apostrophe in the user name shows up doubled, which is
            // how a T-SQL string literal holds a quote.
            Assert.Equal("SELECT * FROM vw_Invoices WHERE Id > 0" +
                $" AND TypeId = {(int)InvoiceTypes.PreSales}" +
                " AND EnteredBy = 'o''neil'" +
                $" AND StatusId = {(int)SalesStatus.Picked}", sql);
        }

        [Fact]
        public void InvoiceUploadSendsProductLinesAsTheDatabaseTypesThem()
        {
            var invoice = new InvoiceView { Id = 5, InvoiceNo = "0005", Customer = "A", EnteredOn = new DateTime(2024, 1, 2) };
            // One line has item type 0 and the other has type 1. The assertions expect only the
            // type-0 line (Id 11) to be looked up in InvoiceItems for outlet 3.
            var items = new List<InvoiceItemView>
            {
                new InvoiceItemView { Id = 11, InvoiceId = 5, SalesItemTypeId = (SalesItemType)0, Description = "Soap" },
                new InvoiceItemView { Id = 12, InvoiceId = 5, SalesItemTypeId = (SalesItemType)1, Description = "Delivery" },
            };

            var sql = SqlFactory.GetInvoiceUpload(invoice, items, 3);

            Assert.Contains("InvoiceItems WHERE OutletId = 3 AND Id = 11", sql);
            // The closing parenthesis ties this check to a clause that ends with Id 12, so other
            // text that merely contains "Id = 12" does not fail the test.
            Assert.DoesNotContain("AND Id = 12)", sql);
        }

        [Fact]
        public void InvoiceUploadDoublesAQuoteInTheInvoiceNumber()
        {
            var invoice = new InvoiceView { Id = 5, InvoiceNo = "O'5", Customer = "A", EnteredOn = new DateTime(2024, 1, 2) };

            var sql = SqlFactory.GetInvoiceUpload(invoice, new List<InvoiceItemView>(), 3);

            Assert.Contains("'O''5'", sql);
        }

        [Fact]
        public void InvoiceUploadWithoutItemsIsValidSql()
        {
            var invoice = new InvoiceView { Id = 5, InvoiceNo = "0005", Customer = "A", EnteredOn = new DateTime(2024, 1, 2) };

            var sql = SqlFactory.GetInvoiceUpload(invoice, new List<InvoiceItemView>(), 3);

            // TSql150Parser(true) parses with quoted identifiers on. Any syntax error in the
            // script built from zero items is collected in errors instead of being thrown.
            IList<ParseError> errors;
            new TSql150Parser(true).Parse(new StringReader(sql), out errors);
            Assert.Empty(errors);
        }

        [Fact]
        public void ScriptsCarryNumbersWithAPointUnderADecimalCommaCulture()
        {
            // Under de-DE, .NET formats 12.5m as "12,5", and in SQL the comma would split it into
            // two values. The finally block restores the culture so that later code on this thread
            // is not affected.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var batch = SqlFactory.GetBatchInvoiceItemsScript(5, 20);
                var invoice = new InvoiceView { Id = 5, InvoiceNo = "0005", Customer = "A", Amount = 12.5m, EnteredOn = new DateTime(2024, 1, 2) };
                var items = new List<InvoiceItemView> { new InvoiceItemView { Id = 11, InvoiceId = 5, SalesItemTypeId = (SalesItemType)0, Description = "Soap", Quantity = 2.5m, Price = 5m, Amount = 12.5m } };
                var upload = SqlFactory.GetInvoiceUpload(invoice, items, 3);

                // The batch size 20 must appear as "20.0" and not "20,0", while the thread still
                // formats with a comma.
                Assert.Contains("/ 20.0) AS BatchNo", batch);
                Assert.Contains("SET Quantity = 2.5, Price = 5, Amount = 12.5,", upload);
                Assert.Contains("Amount = 12.5, Status", upload);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ClearInactiveCustomersScriptCarriesItsValidityDelayAndArchiveCustomer()
        {
            // The arguments map by position onto the declared variables: 90 to validity days, 10
            // to the archive customer id, 14 to the delay and 730 to the max days.
            var sql = SqlFactory.GetClearInactiveCustomersScript(90, 10, 14, 730);

            Assert.StartsWith("DECLARE @ValidityDays int = 90, @ArchiveCustomerId int = 10, @DelayDays int = 14, @MaxDays int = 730;", sql);
            Assert.Contains("CreatedOn < DATEADD(DAY, -@DelayDays, GETDATE())", sql);
            Assert.Contains("Date >= DATEADD(DAY, -@ValidityDays, GETDATE())", sql);
            Assert.Contains("UPDATE Journals SET TransactorId = @ArchiveCustomerId", sql);
        }

        [Fact]
        public void StaffSummaryCountsTheSalesAndRefundJournalsTheDatabaseHolds()
        {
            var sql = SqlFactory.GetEvacuationSummaryScripts();

            // Each regex captures the comma-separated digits of the IN list that closes just
            // before the alias. Splitting them gives the journal type ids as strings, which are
            // compared with the enum values cast to int.
            var sales = Regex.Match(sql, @"TypeId IN \(([\d,]+)\)\)\), 0\) AS TotalSales").Groups[1].Value.Split(',');
            var refunds = Regex.Match(sql, @"TypeId IN \(([\d,]+)\)\)\), 0\) AS TotalRefund").Groups[1].Value.Split(',');
            Assert.Contains(((int)JournalTypes.Sales).ToString(), sales);
            Assert.DoesNotContain(((int)JournalTypes.RefundPayment).ToString(), sales);
            Assert.Contains(((int)JournalTypes.RefundPayment).ToString(), refunds);
        }

        [Fact]
        public void ClearCustomersInTheCloudCarriesItsValidity()
        {
            var sql = SqlFactory.GetClearCustomersInTheCloudSql(90);

            Assert.StartsWith("DECLARE @ValidityDays int = 90;", sql);
            Assert.Contains("LastActivityDate < DATEADD(DAY, -@ValidityDays, GETDATE())", sql);
        }
    }
}
