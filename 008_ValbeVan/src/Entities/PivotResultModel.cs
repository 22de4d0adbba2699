namespace ValbeVan.Entities;

using System.Collections.Generic;
using System.Data;

/// <summary>
/// Wrapper for pivot table data and its keys.
/// </summary>
public sealed class PivotResultModel
{
    /// <summary>
    /// Keeps the table and key list as passed, with no copy or check.
    /// </summary>
    public PivotResultModel(DataTable data, List<string> keys)
    {
        Data = data;
        Keys = keys;
    }

    public DataTable Data { get; }

    public List<string> Keys { get; }
}
