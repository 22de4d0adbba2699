/*
 * Holds product selection criteria together with a markup percentage and a rounding step, and
 * builds the SQL expression for a new price from the Cost column.
 */
namespace ValbeVan.Entities;

using ValbeVan.Common;
using ValbeVan.Common.Enums;

/// <summary>
/// Dynamic update SQL for general markup build.
/// </summary>
public sealed class GeneralMarkupModel
{
    public GeneralMarkupModel(ProductSelectMode selectionMode, int selectionModeValue, string selectionModeUValue, double rate, int rounding)
    {
        SelectionMode = selectionMode;
        SelectionModeValue = selectionModeValue;
        SelectionModeUValue = selectionModeUValue;
        Rate = rate;
        Rounding = rounding;
    }

    public ProductSelectMode SelectionMode { get; private set; }

    public int SelectionModeValue { get; private set; }

    public string SelectionModeUValue { get; private set; }

    public double Rate { get; private set; }

    public int Rounding { get; private set; }

    public string GetPriceSql()
    {
        // A positive Rounding rounds the price up to the next multiple of it. For example, Rate
        // 25, Rounding 5 and Cost 17 give 17 * 1.25 = 21.25, then 21.25 / 5 = 4.25, which CEILING
        // raises to 5, and 5 * 5 = 25.
        if (Rounding > 0)
        {
            return $"(CEILING(Cost * (1 + {Rate / 100}) / {Rounding}) * {Rounding})";
        }

        return $"(Cost * (1 + {Rate / 100}))";
    }
}
