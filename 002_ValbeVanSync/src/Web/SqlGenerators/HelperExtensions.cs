using ValbeVan.Common;

namespace ValbeVan.Sync.Web.SqlGenerators;

/// <summary>
/// The SQL text helpers of Utils, called as extensions.
/// </summary>
public static class HelperExtensions
{
    public static string SQLSerialize(this string rawString) => Utils.SQLSerialize(rawString);

    public static string SQLSerialize(this DateTime value) => Utils.SQLSerialize(value);

    public static string SQLSerialize(this DateTime? value) => Utils.SQLSerialize(value);

    public static ProductFormularModel DeserializeProductFormular(this string data) => Utils.DeserializeProductFormular(data);
}
