namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Order fulfilment stages in sequence, implicitly numbered from Processed at zero.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum SalesStatus
    {
        Processed,
        Picked,
        Checked,
        Sold,
        Sent,
        Delivered,
        Served = Delivered,
        Proforma = Delivered,
        OnHold = 10,
        Pending = Processed,
        // a proforma sale once saved (ProformaDialog), as the recount's invoice picker lists them
        Completed = Delivered
    }
}
