/*
 * Seven identity document kinds numbered 0 to 6, with None at zero.
 */
namespace ValbeVan.Common.Enums
{
    public enum IdType
    {
        None,
        Passport,
        DriversLicense,
        NationalId,
        VotersCard,
        CompanyId,
        Other
    }
}
