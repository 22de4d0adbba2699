/*
 * Eight account heads, numbered zero to seven in declaration order.
 */
namespace ValbeVan.Common.Enums
{
    public enum AccountHeads{
        Assets,
        Capital,
        Cash,
        DirectCost,
        Equity,
        Expenses,
        Liabilities,
        Revenue
    }
}
