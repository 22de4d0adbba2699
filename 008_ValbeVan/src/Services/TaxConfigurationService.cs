/*
 * Loads, saves and checks the payroll tax configuration. The configuration lives as JSON text
 * under the TaxConfigurationJson setting, read through Shared.GetAppConfig and written through
 * Shared.UpdateConfigSetting. JSON errors in either direction surface as
 * InvalidOperationException, with the original as the inner exception. ValidateConfiguration runs
 * every check and gathers all messages instead of stopping at the first, so one call reports every
 * problem.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Models.Payroll;

namespace ValbeVan.Services
{
    public class TaxConfigurationService
    {
        public TaxConfiguration LoadConfiguration()
        {
            try
            {
                var config = Shared.GetAppConfig();
                // A blank or missing setting returns null rather than an empty configuration, so
                // callers must handle null.
                if (string.IsNullOrWhiteSpace(config.TaxConfigurationJson))
                {
                    return null;
                }

                return JsonConvert.DeserializeObject<TaxConfiguration>(config.TaxConfigurationJson);
            }
            catch (JsonException ex)
            {
                // Only JSON errors are wrapped; other failures, including those from reading the
                // settings, pass through unchanged.
                throw new InvalidOperationException("Failed to parse tax configuration JSON: " + ex.Message, ex);
            }
        }

        public void SaveConfiguration(TaxConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));

            try
            {
                // The text is indented, and the key written below is the one LoadConfiguration
                // reads.
                var json = JsonConvert.SerializeObject(config, Formatting.Indented);
                Shared.UpdateConfigSetting("TaxConfigurationJson", json);
            }
            catch (JsonException ex)
            {
                throw new InvalidOperationException("Failed to serialize tax configuration: " + ex.Message, ex);
            }
        }

        public ValidationResult ValidateConfiguration(TaxConfiguration config)
        {
            var result = new ValidationResult { IsValid = true };

            if (config == null)
            {
                result.AddError("Tax configuration is null");
                // A null configuration stops here with a single error, since the later checks
                // would dereference it.
                return result;
            }

            if (config.SchemaVersion != 1)
            {
                result.AddError($"Unsupported schema version. Expected 1, found {config.SchemaVersion}");
            }

            // Pension rates are checked only when pension is enabled, so a disabled section may
            // hold any values.
            if (config.Pension != null && config.Pension.Enabled)
            {
                if (config.Pension.EmployeeRatePercent < 0 || config.Pension.EmployeeRatePercent > 100)
                {
                    result.AddError($"Pension employee rate must be between 0 and 100. Current value: {config.Pension.EmployeeRatePercent}%");
                }
                if (config.Pension.EmployerRatePercent < 0 || config.Pension.EmployerRatePercent > 100)
                {
                    result.AddError($"Pension employer rate must be between 0 and 100. Current value: {config.Pension.EmployerRatePercent}%");
                }
            }

            // At least one relief must be listed, even a disabled one, and every listed relief is
            // then checked whether it is enabled or not.
            if (config.Reliefs == null || !config.Reliefs.Any())
            {
                result.AddError("Tax configuration must include at least one relief");
            }
            else
            {
                foreach (var relief in config.Reliefs)
                {
                    if (string.IsNullOrWhiteSpace(relief.Name))
                    {
                        // The message names ReliefId because the name is the blank field.
                        result.AddError($"Relief '{relief.ReliefId}': name cannot be empty");
                    }

                    // Zero is rejected for both types, so a percentage must lie above 0 and at
                    // most 100.
                    if (relief.Value <= 0)
                    {
                        result.AddError($"Relief '{relief.Name}': value must be greater than 0");
                    }

                    if (relief.Type == ReliefType.Percentage && relief.Value > 100)
                    {
                        result.AddError($"Relief '{relief.Name}': percentage value should not exceed 100% (current: {relief.Value}%)");
                    }

                    if (relief.TargetType == ReliefTargetType.SpecificPremiums)
                    {
                        // Only the specific-premiums target needs ids; other targets pass without
                        // them.
                        if (relief.TargetPremiumIds == null || !relief.TargetPremiumIds.Any())
                        {
                            result.AddError($"Relief '{relief.Name}': must specify target premium IDs when targeting specific premiums");
                        }
                    }

                    if (relief.CapAmount.HasValue)
                    {
                        if (relief.CapAmount.Value <= 0)
                        {
                            result.AddError($"Relief '{relief.Name}': cap amount must be greater than 0 if specified");
                        }
                    }

                    if (relief.Conditions != null)
                    {
                        result.AddError($"Relief '{relief.Name}': conditions field is reserved for future use and must be null");
                    }
                }
            }

            if (config.TaxBands == null || !config.TaxBands.Any())
            {
                result.AddError("Tax configuration must include at least one tax band");
            }
            else
            {
                // Gives one message per repeated Order: orders 1, 1, 2, 2, 2 give two errors, with
                // counts 2 and 3.
                var duplicateOrders = config.TaxBands.GroupBy(b => b.Order).Where(g => g.Count() > 1).ToList();
                if (duplicateOrders.Any())
                {
                    foreach (var dup in duplicateOrders)
                    {
                        result.AddError($"Tax bands have duplicate order values. Order {dup.Key} appears {dup.Count()} times");
                    }
                }

                foreach (var band in config.TaxBands)
                {
                    if (band.Order <= 0)
                    {
                        result.AddError($"Tax band: order must be greater than 0 (current: {band.Order})");
                    }

                    // The engine treats Threshold as a band width, so each band must have a
                    // positive width.
                    if (band.Threshold <= 0)
                    {
                        result.AddError($"Tax band (Order {band.Order}): threshold must be greater than 0");
                    }

                    // Rates of exactly 0 and 100 are allowed.
                    if (band.RatePercent < 0 || band.RatePercent > 100)
                    {
                        result.AddError($"Tax band (Order {band.Order}): rate must be between 0 and 100");
}
                }
            }

            if (config.MinimumTax != null && config.MinimumTax.Enabled)
            {
                // Checked only when the rule is enabled.
                if (config.MinimumTax.RatePercent < 0 || config.MinimumTax.RatePercent > 100)
                {
                    result.AddError($"Minimum tax rate must be between 0 and 100. Current value: {config.MinimumTax.RatePercent}%");
                }
            }

            // IsValid is still true only if no check called AddError.
            return result;
        }
    }
}
