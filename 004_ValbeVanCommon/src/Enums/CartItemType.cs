namespace ValbeVan.Common.Enums
{
    public enum CartItemType
    {
        Products,
        Services,
        Expenses,
        Combo,
        Product,
        Service,
        Free,
        Package,
        Stock,
        Expense,
        ComboSale
    }
}
