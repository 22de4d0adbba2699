/*
 * Three intake stages numbered 0 to 2: Prospect, Lead, Customer.
 */
namespace ValbeVan.Common.Enums
{
    public enum BusinessIntakeStatus
    {
        Prospect,
        Lead,
        Customer
    }
}
