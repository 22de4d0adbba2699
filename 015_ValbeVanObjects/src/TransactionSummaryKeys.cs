/*
 * Lists transaction summary keys, numbered upward from Type at 0.
 */
using System;

namespace ValbeVan.Objects
{
    public enum TransactionSummaryKeys
    {
        Type = 0,
        Outlet,
        Transactor,
        Staff,
    }
}
