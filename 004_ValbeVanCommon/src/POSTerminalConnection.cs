/*
 * How a POS terminal connects: SerialPort 0 or RemoteHttp 1.
 */
namespace ValbeVan.Common
{
    public enum POSTerminalConnection
    {
        SerialPort = 0,
        RemoteHttp = 1
    }
}
