namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class Invoices
        {
            /// <summary>
            /// BatchSize and PageSize are both 20. NoBatch (0) means the invoice is not batched.
            /// </summary>
            public const int BatchSize = 20;
            public const int NoBatch = 0;

            //Amount of records per table when displaying in the Sales
            public const int PageSize = 20;
        }
    }
}
