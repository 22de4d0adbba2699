/*
 * Four expense states numbered 0 to 3, from Pending to Completed.
 */
using System;

namespace ValbeVan.Common.Enums
{
    public enum ExpenseStatus{
        Pending,
        Approved,
        Progress,
        Completed
    }
}
