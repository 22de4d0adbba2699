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
        Stock,
        Expense = Expenses,
        ComboSale = 10,
        TestProfile
    }
}
