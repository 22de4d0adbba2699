/*
 * Wraps one invoice line view for a picking screen. NewPick is a pending count that starts at the
 * already recorded Picked amount and is kept between Picked and Quantity. Increase and Decrease
 * step it by one inside those bounds, and ValidateQuantity clamps a value set directly.
 * NewPickQuantity reports the amount added in this session. StatusStyle colours the line from the
 * recorded pick only, not from NewPick.
 */
namespace ValbeVan.Entities;

using Data;

/// <summary>
/// DTO for item pick screen items.
/// </summary>
public sealed class InvoiceItemPickModel
{
    public int BatchNo { get; set; }
    public string Tags { get; set; }
    public InvoiceItemPickModel(InvoiceItemView item)
    {
        Id = item.Id;
        InvoiceId = item.InvoiceId;
        InvoiceNo = item.InvoiceNo;
        Quantity = item.Quantity;
        AllowFractions = item.AllowFractions;
        Description = item.Description;
        Picked = item.Picked;
        NewPick = Picked;
        // The current location wins, and the shop location is used only when the current location
        // is null.
        ShopLocation = item.CurrentLocation ?? item.ShopLocation;
        WarehouseLocation = item.WarehouseLocation;
        BatchNo = item.BatchNo.GetValueOrDefault();
        // Joins code and description into one space-separated search string. string.Join writes a
        // null element as empty.
        Tags = string.Join(" ", new[] { item.Code, item.Description });
    }

    public int Id { get; }

    public int InvoiceId { get; }

    public string InvoiceNo { get; }

    public decimal Quantity { get; }

    public bool AllowFractions { get; }

    public string Description { get; }

    public decimal Picked { get; }

    public decimal NewPick { get; set; }

    public string ShopLocation { get; }

    public string WarehouseLocation { get; }

    /// <summary>
    /// The decimal difference is truncated. For example, Picked 2 and NewPick 5.5 give 3.5, which
    /// becomes 3.
    /// </summary>
    public int NewPickQuantity => (int)(NewPick - Picked);

    public void IncreaseQuantity()
    {
        if (NewPick + 1 <= Quantity)
        {
            ++NewPick;
        }
    }

    public void DecreaseQuantity()
    {
        if (NewPick - 1 >= Picked)
        {
            --NewPick;
        }
    }

    public override string ToString() => Description;

    /// <summary>
    /// Returns true only when NewPick had to be changed. For example, Quantity 10 and NewPick 12
    /// set NewPick to 10 and return true.
    /// </summary>
    public bool ValidateQuantity()
    {
        if (NewPick > Quantity)
        {
            NewPick = Quantity;
            return true;
        }

        if (NewPick < Picked)
        {
            NewPick = Picked;
            return true;
        }

        return false;
    }

    public string StatusStyle
    {
        get
        {
            // The over-pick case is checked first, so Picked 12 against Quantity 10 shows red
            // rather than green.
            if (this.Picked > this.Quantity)
            {
                return "#FF9C1515";//red;
            }
            else if (this.Picked == this.Quantity)
            {
                return "#FF0B753C";//green;
            }
            else if (this.Picked > 0)
            {
                return "#770B753C";//very light green;
            }

            return "#FFC7CDD0";//grey;
        }
    }
}
