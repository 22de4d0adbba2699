using System.Collections.Generic;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Models.Payroll;
using ValbeVan.Services;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class TaxCalculationEngineTests
    {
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

            var result = new TaxCalculationEngine(config).Calculate(allowances);

            // Gross 12,000; reliefs 2,400 (20%) + 960 (8% pension on 1,000 a month, annualised).
            Assert.Equal(12000m, result.AnnualGross);
            Assert.Equal(3360m, result.TotalReliefs);
            Assert.Equal(8640m, result.TaxableIncome);
            Assert.Equal(264m, result.AnnualTax);
            Assert.Equal(22m, result.MonthlyTax);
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

            var result = new TaxCalculationEngine(config).Calculate(new[] { Premium(1, 5000, true, false) });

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

            var result = new TaxConfigurationService().ValidateConfiguration(config);

            Assert.False(result.IsValid);
            Assert.Contains(result.Errors, e => e.Contains("schema version"));
        }
    }
}
