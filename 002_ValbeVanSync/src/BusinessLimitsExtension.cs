/*
 * Looks up an outlet's name by id in a business limit, returning an empty string when the outlet
 * list is missing or has no match.
 */
namespace ValbeVan.Sync;

using ValbeVan.Common;

public static class BusinessLimitsExtension
{
    public static string GetOutletName(this BusinessLimit limit, int outletId)
    {
        var outlet = limit.Outlets?.FirstOrDefault(x => x.Id == outletId)?.Name;
        return outlet ?? "";
    }
}
