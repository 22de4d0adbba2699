/*
 * Three health levels from Risk at 0 to Secure at 2, each with a colour-named alias.
 */
namespace ValbeVan.Common.Enums
{
    public enum BackupHealth{
        Risk,
        Warning,
        Secure,
        Red = Risk,
        Yellow = Warning,
        Green = Secure
    }
}
