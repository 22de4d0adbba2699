/*
 * Six purposes numbered 0 to 5, with General at zero as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum EvacuationPurpose{
        General,
        Expenses,
        Payment,
        Refund,
        Cash,
        Wages
    }
}
