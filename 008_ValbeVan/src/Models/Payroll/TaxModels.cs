/*
 * Data shapes for payroll tax. A configuration holds pension rates, reliefs, tax bands and a
 * minimum-tax rule, which TaxConfigurationService reads and writes as JSON and validates.
 * TaxCalculationEngine fills the result type with per-relief and per-band rows, and
 * ValidationResult collects error messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValbeVan.Common.Enums;

namespace ValbeVan.Models.Payroll
{
    public class TaxCalculationResult
    {
        /// <summary>
        /// Both lists start empty; TaxCalculationEngine fills BandBreakdown only when taxable
        /// income is positive, so it can stay empty.
        /// </summary>
        public List<ReliefCalculation> ReliefBreakdown { get; set; } = new List<ReliefCalculation>();
        public List<BandCalculation> BandBreakdown { get; set; } = new List<BandCalculation>();
        
        public decimal AnnualGross { get; set; }
        public decimal TotalReliefs { get; set; }
        /// <summary>
        /// These two stay monthly as set by TaxCalculationEngine, while AnnualGross, the reliefs,
        /// TaxableIncome and AnnualTax are yearly.
        /// </summary>
        public decimal PensionableBase { get; set; }
        public decimal PensionContribution { get; set; }
        public decimal TaxableIncome { get; set; }
        public decimal AnnualTax { get; set; }
        public decimal MonthlyTax { get; set; }
        public bool MinimumTaxApplied { get; set; }
    }

    public class ReliefCalculation
    {
        public string ReliefId { get; set; }
        public string Name { get; set; }
        public decimal BaseAmount { get; set; }
        public decimal CalculatedRelief { get; set; }
        /// <summary>
        /// Holds the cap amount when the relief was cut down to it, otherwise 0.
        /// </summary>
        public decimal CapApplied { get; set; }
        public bool ShowInReport { get; set; }
    }

    public class BandCalculation
    {
        public int Order { get; set; }
        public string Description { get; set; }
        public decimal TaxableInBand { get; set; }
        public decimal RatePercent { get; set; }
        public decimal TaxFromBand { get; set; }
    }

    public class TaxConfiguration
    {
        public int SchemaVersion { get; set; }
        public TaxMetadata Metadata { get; set; }
        public PensionSettings Pension { get; set; }
        public List<TaxRelief> Reliefs { get; set; } = new List<TaxRelief>();
        public List<TaxBand> TaxBands { get; set; } = new List<TaxBand>();
        public MinimumTaxRule MinimumTax { get; set; }
    }

    public class TaxMetadata
    {
        public string LastModifiedBy { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public string Description { get; set; }
    }

    public class PensionSettings
    {
        public bool Enabled { get; set; }
        public decimal EmployeeRatePercent { get; set; }
        public decimal EmployerRatePercent { get; set; }
        public bool TreatEmployeeContributionAsRelief { get; set; }
    }

    public class TaxRelief
    {
        public string ReliefId { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public ReliefType Type { get; set; }
        /// <summary>
        /// A percent of the base when Type is Percentage, otherwise a fixed yearly amount.
        /// </summary>
        public decimal Value { get; set; }
        public ReliefTargetType TargetType { get; set; }
        /// <summary>
        /// Read only when TargetType is SpecificPremiums.
        /// </summary>
        public List<int> TargetPremiumIds { get; set; } = new List<int>();
        public decimal? CapAmount { get; set; }
        public bool ShowInReport { get; set; }
        /// <summary>
        /// Must be null for ValidateConfiguration to accept the relief.
        /// </summary>
        public object Conditions { get; set; }
    }

    public class TaxBand
    {
        public int Order { get; set; }
        /// <summary>
        /// Width of this band, not a running upper bound: the engine taxes at most this much here
        /// and subtracts it from what remains.
        /// </summary>
        public decimal Threshold { get; set; }
        public decimal RatePercent { get; set; }
        public string Description { get; set; }
    }

    public class MinimumTaxRule
    {
        public bool Enabled { get; set; }
        /// <summary>
        /// A percent of annual gross, not of taxable income.
        /// </summary>
        public decimal RatePercent { get; set; }
        public string Description { get; set; }
    }

    public class ValidationResult
    {
        /// <summary>
        /// AddError sets this to false, and nothing sets it back to true.
        /// </summary>
        public bool IsValid { get; set; }
        public List<string> Errors { get; set; } = new List<string>();

        public static ValidationResult Success()
        {
            return new ValidationResult { IsValid = true };
        }

        public static ValidationResult Failure(params string[] errors)
        {
            // Called with no messages, this still gives an invalid result with an empty list.
            return new ValidationResult { IsValid = false, Errors = errors.ToList() };
        }

        public void AddError(string error)
        {
            IsValid = false;
            Errors.Add(error);
        }
    }
}
