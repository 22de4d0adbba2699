namespace ValbeVan.Common.Enums
{
    public enum CartItemType
    {
        Products,
        Services,
        Expenses,
        Combo
    }
}
