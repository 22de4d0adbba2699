/*
 * Turns one staff member's monthly premium credits into annual and monthly tax using a
 * TaxConfiguration that it holds and only reads. Calculate runs the steps in order: annual gross,
 * configured reliefs, an optional pension relief, graduated bands on what remains, then a
 * minimum-tax floor. Gross comes first because reliefs targeting total emolument use it as their
 * base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Models.Payroll;

namespace ValbeVan.Services
{
    public class TaxCalculationEngine
    {
        private readonly TaxConfiguration _config;

        public TaxCalculationEngine(TaxConfiguration config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }

        /// <summary>
        /// Worked case: taxable credits of 500 a month give a gross of 6000, and a 20% relief gives
        /// 1200, leaving 4800. Bands of width 3000 at 7% and 3000 at 11% give 210 + 198 = 408. A 1%
        /// minimum of 60 is lower, so annual tax is 408 and monthly tax is 34.
        /// </summary>
        public TaxCalculationResult Calculate(StaffPremium[] allowances)
        {
            if (allowances == null)
                throw new ArgumentNullException(nameof(allowances));

            var result = new TaxCalculationResult();

            result.AnnualGross = CalculateAnnualGross(allowances);
            result.ReliefBreakdown = CalculateReliefs(allowances, result.AnnualGross);
            
            if (_config.Pension != null && _config.Pension.Enabled)
            {
                // Both values are monthly; the pension relief row below scales them by 12.
                result.PensionableBase = CalculatePensionableBase(allowances);
                result.PensionContribution = CalculatePensionContribution(allowances);
                
                if (_config.Pension.TreatEmployeeContributionAsRelief)
                {
                    var pensionRelief = new ReliefCalculation
                    {
                        ReliefId = "PENSION",
                        Name = "Pension Contribution Relief",
                        BaseAmount = CalculatePensionableBase(allowances) * 12,
                        CalculatedRelief = result.PensionContribution * 12,
                        CapApplied = 0,
                        ShowInReport = true
                    };
                    // Appended after the configured reliefs, so it is counted in TotalReliefs.
                    result.ReliefBreakdown.Add(pensionRelief);
                }
            }

            result.TotalReliefs = result.ReliefBreakdown.Sum(r => r.CalculatedRelief);

            // This is zero or negative when reliefs reach or exceed gross.
            result.TaxableIncome = result.AnnualGross - result.TotalReliefs;

            if (result.TaxableIncome > 0)
            {
                result.BandBreakdown = CalculateTaxFromBands(result.TaxableIncome);
                result.AnnualTax = result.BandBreakdown.Sum(b => b.TaxFromBand);

                result.MinimumTaxApplied = false;
                if (_config.MinimumTax != null && _config.MinimumTax.Enabled)
                {
                    // The floor uses annual gross, so reliefs cannot lower it: a gross of 6000 at
                    // 1% gives 60.
                    var minimumTax = result.AnnualGross * (_config.MinimumTax.RatePercent / 100);
                    if (minimumTax > result.AnnualTax)
                    {
                        result.AnnualTax = minimumTax;
                        result.MinimumTaxApplied = true;
                    }
                }
            }
            else
            {
                // With no taxable income, tax is the minimum-tax amount when that rule is enabled;
                // otherwise it stays 0 and no band rows exist.
                if (_config.MinimumTax != null && _config.MinimumTax.Enabled)
                {
                    result.AnnualTax = result.AnnualGross * (_config.MinimumTax.RatePercent / 100);
                    result.MinimumTaxApplied = true;
                }
            }

            result.MonthlyTax = result.AnnualTax / 12;

            return result;
        }

        private decimal CalculateAnnualGross(StaffPremium[] allowances)
        {
            // Premium id 5 is left out whatever its taxability; the id test runs first, so those
            // rows never read Premium.
            return allowances
                .Where(a => a.PremiumId != 5 && a.Premium.IsTaxable)
                .Sum(a => a.Credit) * 12;
        }

        private List<ReliefCalculation> CalculateReliefs(StaffPremium[] allowances, decimal annualGross)
        {
            var reliefCalculations = new List<ReliefCalculation>();

            if (_config.Reliefs == null) return reliefCalculations;

            // Disabled reliefs produce no row; enabled ones keep their configured order.
            foreach (var relief in _config.Reliefs.Where(r => r.Enabled))
            {
                decimal baseAmount = 0;

                if (relief.TargetType == ReliefTargetType.TotalEmolument)
                {
                    baseAmount = annualGross;
                }
                else if (relief.TargetType == ReliefTargetType.SpecificPremiums)
                {
                    // Sums the monthly credits of the listed premiums, taxable or not, then
                    // annualises.
                    baseAmount = allowances
                        .Where(a => relief.TargetPremiumIds.Contains(a.PremiumId))
                        .Sum(a => a.Credit) * 12;
                }

                // An unknown Type leaves the relief at 0, and FixedAmount ignores the base.
                decimal calculatedRelief = 0;
                if (relief.Type == ReliefType.Percentage)
                {
                    calculatedRelief = baseAmount * (relief.Value / 100);
                }
                else if (relief.Type == ReliefType.FixedAmount)
                {
                    calculatedRelief = relief.Value;
                }

                decimal capApplied = 0;
                // Example: 20% of 6000 is 1200; with a cap of 1000 the relief becomes 1000 and
                // CapApplied records 1000.
                if (relief.CapAmount.HasValue && calculatedRelief > relief.CapAmount.Value)
                {
                    capApplied = relief.CapAmount.Value;
                    calculatedRelief = relief.CapAmount.Value;
                }

                reliefCalculations.Add(new ReliefCalculation
                {
                    ReliefId = relief.ReliefId,
                    Name = relief.Name,
                    BaseAmount = baseAmount,
                    CalculatedRelief = calculatedRelief,
                    CapApplied = capApplied,
                    ShowInReport = relief.ShowInReport
                });
            }

            return reliefCalculations;
        }

        private decimal CalculatePensionableBase(StaffPremium[] allowances)
        {
            // Monthly sum over pensionable premiums; unlike gross, id 5 is not excluded.
            return allowances
                .Where(a => a.Premium.IsPensionable)
                .Sum(a => a.Credit);
        }

        private decimal CalculatePensionContribution(StaffPremium[] allowances)
        {
            // Repeats the enabled check, so a direct call with pension off returns 0.
            if (_config.Pension == null || !_config.Pension.Enabled)
                return 0;

            var pensionableBase = CalculatePensionableBase(allowances);
            return pensionableBase * (_config.Pension.EmployeeRatePercent / 100);
        }

        private List<BandCalculation> CalculateTaxFromBands(decimal taxableIncome)
        {
            var bandCalculations = new List<BandCalculation>();

            if (_config.TaxBands == null || !_config.TaxBands.Any())
                return bandCalculations;

            var remainingIncome = taxableIncome;
            // Bands apply in ascending Order, not in list order.
            var sortedBands = _config.TaxBands.OrderBy(b => b.Order).ToList();

            foreach (var band in sortedBands)
            {
                if (remainingIncome <= 0) break;

                // Example: income of 4800 against widths 3000 and 3000 puts 3000 in the first band
                // and 1800 in the second.
                var taxableInBand = Math.Min(remainingIncome, band.Threshold);
                var taxFromBand = taxableInBand * (band.RatePercent / 100);

                bandCalculations.Add(new BandCalculation
                {
                    Order = band.Order,
                    Description = band.Description,
                    TaxableInBand = taxableInBand,
                    RatePercent = band.RatePercent,
                    TaxFromBand = taxFromBand
                });

                // Subtracts the full width even when only part was used; a zero or negative
                // remainder ends the loop.
                remainingIncome -= band.Threshold;
            }

            return bandCalculations;
        }
    }
}
