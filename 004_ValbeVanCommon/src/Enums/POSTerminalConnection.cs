/*
 * Three connection kinds numbered 0 to 2, each with a shorter alias.
 */
namespace ValbeVan.Common.Enums
{
    public enum POSTerminalConnection
    {
        SerialPort,
        RemoteHttp,
        TcpSocket,
        Remote = RemoteHttp,
        Serial = SerialPort,
        Tcp = TcpSocket
    }
}
