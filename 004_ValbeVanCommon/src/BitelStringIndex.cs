/*
 * Gives seven consecutive integer positions, TerminalId at 0 through AuthCode at 6; reordering
 * them shifts every field's position.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class BitelStringIndex
        {
            public const int TerminalId = 0;
            public const int TransactionNo = 1;
            public const int PaymentType = 2;
            public const int Brand = 3;
            public const int AID = 4;
            public const int PAN = 5;
            public const int AuthCode = 6;
        }
    }
}
