/*
 * Splits stock entries by expiry date against a given day: dates on or before that day go to
 * ExpiredItems, and later dates go to ExpiringItems. Entries without an expiry date land in
 * neither list, yet they still make HasItems true.
 */
namespace ValbeVan.Entities;

using System;
using System.Collections.Generic;
using System.Linq;
using Data;

/// <summary>
/// Items with expiry dates grouped for the expiry check screen.
/// </summary>
public sealed class ExpiryListsModel
{
    public ExpiryListsModel(List<AvailableStockInEntry> items, DateTime now)
    {
        HasItems = items.Count > 0;
        ExpiredItems = items.Where(x => x.ExpiryDate.HasValue && x.ExpiryDate.Value.Date <= now.Date).ToList();
        ExpiringItems = items.Where(x => x.ExpiryDate.HasValue && x.ExpiryDate.Value.Date > now.Date).ToList();
    }

    public bool HasItems { get; }

    public List<AvailableStockInEntry> ExpiringItems { get; }

    public List<AvailableStockInEntry> ExpiredItems { get; }
}
