/*
 * Lists initiation sources, each given a fixed integer value from zero to two.
 */
namespace ValbeVan.Common 
{
    public enum InitiationSource {
        SerialPort = 0,
        Api = 1,
        Others = 2,
    }
}
