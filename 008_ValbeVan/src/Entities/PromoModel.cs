/*
 * Bundles a Promo with three id lists: selection ids, main gift ids and remaining gift ids. All
 * are set once in the constructor, and the lists are kept by reference, so later changes by the
 * caller show through here.
 */
namespace ValbeVan.Entities;

using System.Collections.Generic;

/// <summary>
/// Metadata model for promo definitions.
/// </summary>
public sealed class PromoModel
{
    public PromoModel(Promo promo, List<int> selectIds, List<int> mainGiftIds, List<int> restGiftIds)
    {
        Promo = promo;
        SelectIds = selectIds;
        MainGiftIds = mainGiftIds;
        RestGiftIds = restGiftIds;
    }

    public Promo Promo { get; private set; }

    public List<int> SelectIds { get; private set; }

    public List<int> MainGiftIds { get; private set; }

    public List<int> RestGiftIds { get; private set; }
}
