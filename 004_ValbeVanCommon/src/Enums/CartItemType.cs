/*
 * Products to Combo are 0 to 3, Free is 6, Package follows as 7 and TestProfile is 11; the other
 * names are aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum CartItemType
    {
        Products,
        Services,
        Expenses,
        Combo,
        Product = Products,
        Service = Services,
        Free = 6,
        Package,
        Expense = Expenses,
        TestProfile = 11,
        Stock = Products,
        ComboSale = Combo
    }
}
