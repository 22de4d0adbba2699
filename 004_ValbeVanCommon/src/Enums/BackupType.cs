/*
 * Backup kinds are numbered from 1, so the zero default matches no named member.
 */
namespace ValbeVan.Common.Enums
{
    public enum BackupType
    {
        Full = 1,
        Differential = 2,
        TransactionLog = 3
    }
}
