/*
 * Checks the configurable TaxCalculationEngine, the fixed CalculateTax on Shared, and
 * configuration validation, each against hand-worked figures. The engine takes monthly premiums,
 * annualises the gross, subtracts reliefs and pension, taxes the rest through ordered bands, and
 * can lift the result to a minimum tax. Each test pins one of those steps to a number.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Models.Payroll;
using ValbeVan.Services;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class TaxCalculationEngineTests
    {
        /// <summary>
        /// Wraps a monthly credit in a StaffPremium whose premium id, taxability and pensionability
        /// the calculations read.
        /// </summary>
        private static StaffPremium Premium(int id, decimal credit, bool taxable, bool pensionable) =>
            new StaffPremium { Credit = credit, Premium = new Premium { PremiumId = id, IsTaxable = taxable, IsPensionable = pensionable } };

        [Fact]
        public void Calculate_AppliesReliefsPensionAndBands()
        {
            var config = new TaxConfiguration
            {
                SchemaVersion = 1,
                Pension = new PensionSettings { Enabled = true, EmployeeRatePercent = 8, TreatEmployeeContributionAsRelief = true },
                Reliefs = new List<TaxRelief>
                {
                    new TaxRelief { ReliefId = "CRA", Name = "Consolidated", Enabled = true, Type = ReliefType.Percentage, Value = 20, TargetType = ReliefTargetType.TotalEmolument }
                },
                TaxBands = new List<TaxBand>
                {
                    new TaxBand { Order = 1, Threshold = 6000, RatePercent = 0 },
                    new TaxBand { Order = 2, Threshold = 100000, RatePercent = 10 }
                }
            };
            // Premium 5 never counts towards gross.
            var allowances = new[] { Premium(1, 1000, true, true), Premium(5, 500, true, false) };

            // After reliefs, 8,640 is taxable. The first 6,000 falls in the 0% band, and the other
            // 2,640 at 10% gives 264 a year, or 22 a month after dividing by 12.
            var result = new TaxCalculationEngine(config).Calculate(allowances);

            // Gross 12,000; reliefs 2,400 (20%) + 960 (8% pension on 1,000 a month, annualised).
            Assert.Equal(12000m, result.AnnualGross);
            Assert.Equal(3360m, result.TotalReliefs);
            Assert.Equal(8640m, result.TaxableIncome);
            Assert.Equal(264m, result.AnnualTax);
            Assert.Equal(22m, result.MonthlyTax);
        }

        [Fact]
        public void SharedCalculateTax_GivesTheHousingReliefOnTheHousingAllowance()
        {
            // Shared's lambdas share one compiler class, one of whose fields names System.Printing's PrintQueue
            // (Shared.cs, the printer list); Mono has no System.Printing, so an empty one is made for loading it.
            var printing = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("System.Printing"), AssemblyBuilderAccess.Run);
            // Only the type needs to exist. The AssemblyResolve handler below then returns this
            // assembly for any request whose name starts with System.Printing.
            printing.DefineDynamicModule("System.Printing").DefineType("System.Printing.PrintQueue", TypeAttributes.Public).CreateType();
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("System.Printing,") ? printing : null;

            // As Payrolls.GeneratePayroll passes a staff's premiums: basic (0) 100,000 and housing (2) 50,000 a month.
            var tax = Shared.CalculateTax(Premium(0, 100000, true, false), Premium(2, 50000, true, true));

            // Annual 1,800,000; relief 20% (360,000) + 200,000 + pension 4,000 + 10% of housing 5,000 = 569,000;
            // 1,231,000 taxed in bands: 21,000 + 33,000 + 75,000 + 24,890 = 153,890 a year.
            Assert.Equal(12824.17m, Math.Round(tax, 2));
        }

        [Fact]
        public void Calculate_MinimumTaxReplacesLowerBandTax()
        {
            var config = new TaxConfiguration
            {
                SchemaVersion = 1,
                TaxBands = new List<TaxBand> { new TaxBand { Order = 1, Threshold = 100000, RatePercent = 0 } },
                MinimumTax = new MinimumTaxRule { Enabled = true, RatePercent = 1 }
            };

            // 5,000 a month is 60,000 a year, all inside the 0% band, so band tax is zero. The 1%
            // minimum on 60,000 gives 600, which replaces it.
            var result = new TaxCalculationEngine(config).Calculate(new[] { Premium(1, 5000, true, false) });

            // MinimumTaxApplied reports that the minimum, not the bands, set AnnualTax.
            Assert.True(result.MinimumTaxApplied);
            Assert.Equal(600m, result.AnnualTax);
        }

        [Fact]
        public void ValidateConfiguration_RejectsOtherSchemaVersions()
        {
            var config = new TaxConfiguration
            {
                SchemaVersion = 2,
                Reliefs = new List<TaxRelief> { new TaxRelief { ReliefId = "R", Name = "Relief", Type = ReliefType.Percentage, Value = 10, TargetType = ReliefTargetType.TotalEmolument } },
                TaxBands = new List<TaxBand> { new TaxBand { Order = 1, Threshold = 1000, RatePercent = 5 } }
            };

            // Version 2 is refused even though its relief and band are well formed, so the
            // schema-version check alone is what fails it.
            var result = new TaxConfigurationService().ValidateConfiguration(config);

            Assert.False(result.IsValid);
            Assert.Contains(result.Errors, e => e.Contains("schema version"));
        }
    }
}
