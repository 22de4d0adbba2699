namespace ValbeVan.Common.Enums
{
    public enum POSTerminalConnection
    {
        SerialPort,
        RemoteHttp,
        TcpSocket,
        Moniepoint,
        Remote,
        LocalOrder,
        Serial,
        Tcp
    }
}
