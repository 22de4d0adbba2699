/*
 * Grouping keys for transaction summaries: Type 0, Outlet 1, Transactor 2, Staff 3.
 */
using System;

namespace ValbeVan.Common.Enums
{
    public enum TransactionSummaryKeys
    {
        Type,
        Outlet,
        Transactor,
        Staff
    }
}
