/*
 * Checks that every layout name the application prints is embedded in its assembly, and that the
 * report, receipt and barcode documents render rows through those layouts. Loaded builds a
 * document without running its constructor and fills private fields by reflection, so a test can
 * supply rows and an AppConfig with no database. The report and receipt tests export to a temp
 * file, read its lines back and delete it. The barcode test instead finds the page the document
 * wrote under the base directory's tmp folder, picking it by write time and content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class ReportLayoutTests
    {
        // The layouts the code loads: 006 Common.Print names (with "80" where a screen prints
        // receipt size), 008 and 006 ReportDocument names, then ReceiptDocument, PresaleDocument,
        // BarcodeDocument and LoyaltyDocument.
        public static readonly string[] Printed =
        {
            "AccountSummary", "Adjustments", "AllSales", "BalanceSheet", "BankDeposits80", "CashFlowStatement",
            "Consultations", "Coupons", "CreditorLedgerDetails", "Creditors", "CustomerRanking", "Customers", "DiscountSales",
            "Discounts", "DriveJobSummary", "DriveJobTicket", "DriveJobs", "Evacuation", "ExpenseSummary",
            "Expenses", "Expiring", "IncentiveItems", "Incentives", "Infractions", "InventoryTracker",
            "InvoiceDetails", "InvoiceDetails80", "Invoices", "ItemSummaryByCustomer", "LabResult", "LeaveAllowanceReport",
            "Ledger", "Ledger80", "LedgerDetails80", "LedgerSummary", "LoyalLedger", "LoyalLedgerDetails",
            "LoyalSales", "LoyaltyStats", "Movement", "MovementDetails", "MovementDetails80", "MovementSummary",
            "MovementSummaryDetails", "Order", "Patients", "Payee", "PaymentDetails",
            "PaymentSummary", "Payroll", "PreSales", "PresaleDetails", "PresaleSummary80", "PriceLogs",
            "ProductLogs", "ProductRanking", "ProfitLoss", "ProformaDetails", "Proformas", "RPSummary", "Refunds", "Refunds80",
            "Reorder", "ReservationReceipt80", "Reservations", "ReturnOutward", "Sales",
            "SalesAnalysis", "SalesSummary", "SalesSummaryDetails", "ServiceSales", "StaffAnalysis", "StaffAttendance",
            "StaffLogs", "Staffs", "StockTaking", "StockValuation", "StockValuationSummary", "Stocks", "StoreStocks",
            "Suppliers", "Supplies", "SupplySummary", "SupplySummaryDetails", "TaxedTransactions", "TodaysItems",
            "TransactionDetails", "TransactionSummary", "TransferHistory", "TransferSummary", "Transfers", "Transfers80",
            "TrialBalance", "Wage", "WholesaleSummary", "Wholesales",
            "ProformaInvoice", "ProformaInvoice80", "Waybill", "Waybill80", "EvacuationDetails80", "CouponReceipt",
            "LoginCode80", "ReceiptPriceTag",
            "Receipt", "A4Receipt", "Presale", "Prescription", "BarcodePriceTag", "PriceTag", "Barcode", "LoyaltyCodes"
        };

        /// <summary>
        /// GetUninitializedObject runs no constructor or field initializers, so every field not
        /// named here stays null or zero. Each name must be a non-public instance field of T
        /// exactly; otherwise GetField returns null and SetValue throws.
        /// </summary>
        private static T Loaded<T>(params (string Field, object Value)[] fields)
        {
            // The documents read AppConfig from the database in their constructors; build the
            // object as it stands after that read.
            var document = (T)FormatterServices.GetUninitializedObject(typeof(T));
            foreach (var (field, value) in fields)
                typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(document, value);
            return document;
        }

        [Fact]
        public void EveryPrintedLayout_IsEmbedded()
        {
            var embedded = typeof(global::ValbeVan.ReportDocument).Assembly.GetManifestResourceNames();

            // Each name becomes "ValbeVan.Rpt.<name>.rdlc"; Except keeps the ones with no matching
            // resource, compared case-sensitively, so a failure lists exactly the missing layouts.
            Assert.Empty(Printed.Select(x => "ValbeVan.Rpt." + x + ".rdlc").Except(embedded));
        }

        [Fact]
        public void ReportDocument_ExportsTheRowsThroughItsLayout()
        {
            var rows = new List<ReportData>
            {
                new ReportData { ReceiptNo = "WB-7", Code = "P100", Product = "Rice 5kg", Quantity = 3, Price = 12.5m, Batch = "B19", Filter = "Deliver by noon" },
                new ReportData { ReceiptNo = "WB-7", Code = "P200", Product = "Salt", Quantity = 1, Price = 2m, Batch = "", Filter = "Deliver by noon" }
            };
            // RDLCName picks the Waybill layout, and Config supplies the company name that the
            // header prints.
            var document = Loaded<global::ValbeVan.ReportDocument>(("RDLCName", "Waybill"), ("ReportData", rows), ("Config", new AppConfig { CompanyName = "Corner Shop" }));
            var path = Path.GetTempFileName();

            document.Export(path);

            var lines = File.ReadAllLines(path);
            File.Delete(path);
            // The export opens with the company name, then the layout title, then the rows' shared
            // Filter text. Table cells are expected as "| value |", so each row is matched by its
            // code, product and batch cells.
            Assert.Equal(new[] { "Corner Shop", "Waybill", "Deliver by noon" }, lines.Take(3));
            Assert.Contains(lines, x => x.Contains("| P100 |") && x.Contains("| Rice 5kg |") && x.Contains("| B19 |"));
            Assert.Contains(lines, x => x.Contains("| P200 |") && x.Contains("| Salt |"));
        }

        [Fact]
        public void InfractionsLayout_PrintsEachInfractionsStaffDateAndDescription()
        {
            var rows = new List<ReportData>
            {
                new ReportData { Staff = "Ann Bello", Date = new DateTime(2024, 3, 4), Description = "Late resumption", Filter = "Between 01-Mar-2024 and 31-Mar-2024" }
            };
            var document = Loaded<global::ValbeVan.ReportDocument>(("RDLCName", "Infractions"), ("ReportData", rows), ("Config", new AppConfig { CompanyName = "Corner Shop" }));
            var path = Path.GetTempFileName();

            document.Export(path);

            var lines = File.ReadAllLines(path);
            File.Delete(path);
            // The date is matched only by its year, so the test holds whatever day and month
            // format the layout uses.
            Assert.Contains(lines, x => x.Contains("Ann Bello") && x.Contains("2024") && x.Contains("Late resumption"));
        }

        [Fact]
        public void ReceiptDocument_ExportsHeaderItemsAndTotals()
        {
            // The stock line of 3 at 7 comes to 21, which equals the ledger credit, so the item
            // and the totals section can be checked against each other.
            var journal = new Journal { ReceiptNo = "R-55", TypeId = 3, EnteredBy = "ann", PointOfSale = new PointOfSale { Description = "Till 2" }, Transactor = new Transactor() };
            journal.Ledgers.Add(new Ledger { Credit = 21m });
            journal.Stocks.Add(new Stock { TypeId = 4, Product = new Product { Description = "Bread" }, Price = 7m, StockIn = 3 });
            var receipt = Loaded<global::ValbeVan.ReceiptDocument>(("_config", new AppConfig { CompanyName = "Corner Shop", HideLocationOnReceipt = true }));
            receipt.RDLCFileName = "Receipt";
            receipt.Size = PrintSize.POS;
            receipt.Journal = journal;
            // Pdf mode makes Print write to the given path instead of sending the page to a
            // printer.
            receipt.Action = PrintMode.Pdf;
            var path = Path.GetTempFileName();

            receipt.Print(path);

            var lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal("Corner Shop", lines[1]);
            Assert.Contains("R-55", lines);
            // The item row starts with the description and price cells and also carries the
            // quantity line, which formats the price to two decimals: 3 x Bread @ 7.00.
            Assert.Contains(lines, x => x.StartsWith("Bread | 7 |") && x.Contains("| 3 x Bread @ 7.00 |"));
            Assert.Contains("21", lines);
        }

        [Fact]
        public void BarcodeDocument_RendersTheBarcodeImageAndRow()
        {
            // The document writes its pages under BaseDirectory + "tmp\\" (Mono's BaseDirectory has
            // no trailing separator; MONO_IOMAP maps the backslash).
            var folder = AppDomain.CurrentDomain.BaseDirectory + "tmp";
            Directory.CreateDirectory(folder);
            // Starting one second early lets a page written within the same second still pass the
            // write-time filter.
            var start = DateTime.Now.AddSeconds(-1);
            var document = new global::ValbeVan.BarcodeDocument
            {
                BarcodeData = new Bitmap(40, 20),
                Data = new BarcodeData { Product = "Tea 100g", Price = 4.25m },
                PrintMode = BarcodePrintMode.PriceTag
            };

            // No printer here: the page is rendered to its stream before printing fails.
            try { document.Print(); } catch (Exception) { }

            // Single throws if no new file holds the product, or if more than one does, so a stray
            // match from another page also fails the test.
            var file = Directory.GetFiles(folder).Where(x => File.GetLastWriteTime(x) >= start).Single(x => File.ReadAllText(x).Contains("Tea 100g"));
            var page = File.ReadAllText(file);
            File.Delete(file);
            Assert.StartsWith("Price Tag", page);
            // The bitmap is exported as "[image N bytes]", followed by the price cell, with 4.25
            // kept at its two decimals.
            Assert.Matches(@"\[image \d+ bytes\] \| 4\.25 \|", page);
        }
    }
}
