/*
 * Enumerates gateway kinds, each pinned to an explicit integer from zero to three.
 */
namespace ValbeVan.Common
{
    public enum GatewayType {
        Moniepoint = 0,
        OneApp = 1,
        Squad = 2,
        Opay = 3,
    }
}
