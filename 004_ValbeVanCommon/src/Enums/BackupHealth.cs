namespace ValbeVan.Common.Enums
{
    public enum BackupHealth{
        Risk,
        Warning,
        Secure,
        Red,
        Yellow,
        Green
    }
}
