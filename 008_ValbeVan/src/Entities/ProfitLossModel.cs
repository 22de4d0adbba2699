/*
 * Builds a profit and loss report from income statement rows. Sections for department sales, other
 * income, expenses, stock adjustments and sales tax are laid out in that fixed order, as display
 * rows with text already formatted. Each section that has data starts with an empty separator row
 * and puts its heading in Group on its first row. Most sections end with a total row. The report
 * closes with a NET PROFIT row, and its numeric totals are also exposed as properties.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class ProfitLossModel
    {
        public ProfitLossModel(List<IncomeStatementItem> items)
        {
            Items = new List<ProfitLossItem>();

            // Has to run first: AddDepartmentSales treats any row in Items as one of its own and
            // puts its heading on Items[0].
            AddDepartmentSales(items);

            AddOtherIncome(items);

            AddExpenses(items);

            AddStockAdjustments(items);

            AddSalesTax(items);

            // The separator before NET PROFIT is added only when some section wrote rows, so empty
            // input gives a report holding just the NET PROFIT row.
            if (Items.Any())
            {
                Items.Add(new ProfitLossItem());
            }

            // NET PROFIT adds up Credit, Debit and Balance over every input row of every type,
            // including sales tax and any type that no section shows.
            Items.Add(new ProfitLossItem { 
                Description = "NET PROFIT", 
                Sales = "-", 
                Cost = "-", 
                Credit = items.Sum(x => x.Credit).ToString("N2"), 
                Debit = items.Sum(x => x.Debit).ToString("N2"),
                Balance = items.Sum(x => x.Balance).ToString("N2")
            });

            Credit = items.Sum(x => x.Credit);
            Debit = items.Sum(x => x.Debit);
            Balance = items.Sum(x => x.Balance);
        }

        /// <summary>
        /// The section appears only if some sales-tax row has a non-zero Balance. Once it does,
        /// every sales-tax row is listed, zero ones included. Unlike the other sections it copies
        /// Balance onto each row and adds no total row.
        /// </summary>
        private void AddSalesTax(List<IncomeStatementItem> items)
        {
            if (items.Exists(x => x.Type == IncomeStatementItemType.SalesTax && x.Balance != decimal.Zero))
            {
                Items.Add(new ProfitLossItem());

                foreach (var item in items.Where(x => x.Type == IncomeStatementItemType.SalesTax).OrderBy(x => x.Description))
                {
                    Items.Add(new ProfitLossItem { Description = item.Description, Sales = item.SalesString, Cost = item.CostString, Credit = item.CreditString, Debit = item.DebitString, Balance = item.BalanceString });
                }
            }
        }

        private void AddStockAdjustments(List<IncomeStatementItem> items)
        {
            // These detail rows leave Balance empty, but the TOTAL ADJUSTMENTS row below still
            // sums Balance.
            var adjustments = items.Where(x => x.Type == IncomeStatementItemType.StockAdjustment).OrderBy(x => x.Description).Select(item => new ProfitLossItem { Description = item.Description, Sales = item.SalesString, Cost = item.CostString, Credit = item.CreditString, Debit = item.DebitString }).ToList();

            if (adjustments.Any())
            {
                Items.Add(new ProfitLossItem());

                adjustments[0].Group = "STOCK ADJUSTMENTS";
                Items.AddRange(adjustments);
                Items.Add(new ProfitLossItem { Description = "TOTAL ADJUSTMENTS", Sales = "-", Cost = "-", Credit = items.Where(x => x.Type == IncomeStatementItemType.StockAdjustment).Sum(x => x.Credit).ToString("N2"), Debit = items.Where(x => x.Type == IncomeStatementItemType.StockAdjustment).Sum(x => x.Debit).ToString("N2"), Balance = items.Where(x => x.Type == IncomeStatementItemType.StockAdjustment).Sum(x => x.Balance).ToString("N2") });
            }
        }

        private void AddExpenses(List<IncomeStatementItem> items)
        {
            // Each distinct NominalId and NominalLedger pair becomes a group, in the order it
            // first appears. The rows under a group are then picked by NominalId alone.
            var nominals = items.Where(x => x.Type == IncomeStatementItemType.Expense).Select(x => new
            {
                x.NominalId,
                x.NominalLedger,
            }).Distinct().ToList();

            if (nominals.Any())
            {
                Items.Add(new ProfitLossItem());

                foreach (var group in nominals)
                {
                    var groupList = new List<ProfitLossItem>();

                    foreach (var item in items.Where(x => x.Type == IncomeStatementItemType.Expense && x.NominalId == group.NominalId).OrderBy(x => x.Description))
                    {
                        groupList.Add(new ProfitLossItem { Description = item.Description, Sales = item.SalesString, Cost = item.CostString, Credit = item.CreditString, Debit = item.DebitString });
                    }

                    if (groupList.Any())
                    {
                        // ToUpper throws if a ledger name is null.
                        groupList[0].Group = group.NominalLedger.ToUpper();
                        Items.AddRange(groupList);
                    }
                }

                // This check always passes once nominals is non-empty; the total shows only Debit
                // and Balance, with Credit as "-".
                if (items.Exists(x => x.Type == IncomeStatementItemType.Expense))
                {
                    Items.Add(new ProfitLossItem { Description = "TOTAL EXPENSES", Sales = "-", Cost = "-", Credit = "-", Debit = items.Where(x => x.Type == IncomeStatementItemType.Expense).Sum(x => x.Debit).ToString("N2"), Balance = items.Where(x => x.Type == IncomeStatementItemType.Expense).Sum(x => x.Balance).ToString("N2") });
                }
            }
        }

        private void AddOtherIncome(List<IncomeStatementItem> items)
        {
            // NonStock and ReceivedOnAccount rows are listed by Id descending, then Description,
            // under one OTHER INCOME heading.
            var others = items.Where(x => x.Type == IncomeStatementItemType.NonStock || x.Type == IncomeStatementItemType.ReceivedOnAccount).OrderByDescending(x => x.Id).ThenBy(x => x.Description).Select(item => new ProfitLossItem { Description = item.Description, Sales = item.SalesString, Cost = item.CostString, Credit = item.CreditString, Debit = item.DebitString }).ToList();

            if (others.Any())
            {
                Items.Add(new ProfitLossItem());

                others[0].Group = "OTHER INCOME";
                Items.AddRange(others);
                Items.Add(new ProfitLossItem { Description = "TOTAL", Sales = "-", Cost = "-", Credit = items.Where(x => x.Type == IncomeStatementItemType.NonStock || x.Type == IncomeStatementItemType.ReceivedOnAccount).Sum(x => x.Credit).ToString("N2"), Debit = items.Where(x => x.Type == IncomeStatementItemType.NonStock || x.Type == IncomeStatementItemType.ReceivedOnAccount).Sum(x => x.Debit).ToString("N2"), Balance = items.Where(x => x.Type == IncomeStatementItemType.NonStock || x.Type == IncomeStatementItemType.ReceivedOnAccount).Sum(x => x.Balance).ToString("N2") });
            }
        }

        private void AddDepartmentSales(List<IncomeStatementItem> items)
        {
            foreach (var item in items.Where(x => x.Type == IncomeStatementItemType.DepartmentSales).OrderBy(x => x.Description))
            {
                Items.Add(new ProfitLossItem { Description = item.Description, Sales = item.SalesString, Cost = item.CostString, Credit = item.CreditString, Debit = item.DebitString });
            }

            // Because Items is empty on entry, this check is true only when at least one
            // department row was added.
            if (Items.Any())
            {
                Items[0].Group = "DEPARTMENT SALES";
                // GROSS PROFIT sums Sales, Cost, Credit and Balance over department rows and shows
                // Debit as "-", while the detail rows above leave Balance empty.
                Items.Add(new ProfitLossItem { Description = "GROSS PROFIT", Sales = items.Where(x => x.Type == IncomeStatementItemType.DepartmentSales).Sum(x => x.Sales).ToString("N2"), Cost = items.Where(x => x.Type == IncomeStatementItemType.DepartmentSales).Sum(x => x.Cost).ToString("N2"), Credit = items.Where(x => x.Type == IncomeStatementItemType.DepartmentSales).Sum(x => x.Credit).ToString("N2"), Debit = "-", Balance = items.Where(x => x.Type == IncomeStatementItemType.DepartmentSales).Sum(x => x.Balance).ToString("N2") });
            }
        }

        /// <summary>
        /// All cell values are strings formatted with N2 in the current culture, or "-" for a blank
        /// cell; separator rows have every field null.
        /// </summary>
        public List<ProfitLossItem> Items { get; }
        public decimal Credit { get; }
        public decimal Debit { get; }
        public decimal Balance { get; }
    }

    public class ProfitLossItem
    {
        public string Group { get; set; }
        public string Description { get; set; }
        public string Sales { get; set; }
        public string Cost { get; set; }
        public string Credit { get; set; }
        public string Debit { get; set; }
        public string Balance { get; set; }
    }

    public class Margina
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public int StockId { get; set; }
        public int MarginId { get; set; }
        public double StockIn { get; set; }
        public double StockOut { get; set; }
        /// <summary>
        /// Balance is always worked out from StockIn minus StockOut, for example 12 in and 5 out
        /// gives 7. The empty private setter throws away anything assigned to it.
        /// </summary>
        public double Balance { get { return StockIn - StockOut; } private set { } }
        public decimal Price { get; set; }
        public DateTime Date { get; set; }
    }

    public class SystemKey
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
    }
}
