/*
 * Sets read-uncommitted isolation on a StoreDataContext, so its later reads take no shared locks.
 */
namespace ValbeVan.Entities;

public static class DataContextExtensions
{
    public static void SetNoLockOn(this StoreDataContext context)
    {
        context.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED");
    }
}
