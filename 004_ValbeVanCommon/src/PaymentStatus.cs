//Do not  change the case on these 
//Enum items,  they are meant to be
//displayed 
namespace ValbeVan.Common
{
    /// <summary>
    /// The names are lowercase, so ToString gives display text such as "failed".
    /// </summary>
    public enum PaymentStatus
    {
        successful = 0,
        failed = 1,
        pending = 2,
        cancelled = 3
    }
}
