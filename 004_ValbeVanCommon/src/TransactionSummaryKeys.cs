/*
 * Enum of four transaction summary keys, Type through Staff, numbered 0 to 3.
 */
using System;

namespace ValbeVan.Common
{
    public enum TransactionSummaryKeys
    {
        Type,
        Outlet,
        Transactor,
        Staff,
    }
}
