/*
 * Thirteen intake sources numbered 0 to 12, with None at zero as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum BusinessIntakeSource
    {
        None,
        Website,
        Referral,
        WebSearch,
        Advert,
        Seminar,
        TradeShow,
        PublicRelations,
        Chat,
        SocialMedia,
        Radio,
        TV,
        SelfService
    }
}
