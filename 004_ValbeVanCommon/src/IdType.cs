/*
 * Identity document kinds; None is 0, the rest count up to Other (6).
 */
namespace ValbeVan.Common
{
    public enum IdType
    {
        None = 0,
        Passport,
        DriversLicense,
        NationalId,
        VotersCard,
        CompanyId,
        Other
    }
}
