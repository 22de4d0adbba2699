/*
 * Display name constant for the default cash customer transactor.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class TransactorNames
        {
            public const string CashCustomer = "Cash Customer";
        }
    }
}
