/*
 * Three backup timestamp kinds numbered 0 to 2 in declaration order.
 */
namespace ValbeVan.Common.Enums
{
    public enum BackupDateType{
        LastBackup,
        LastExternalBackup,
        LastCloudBackup
    }
}
