using System;
using System.Net;

namespace DualConnector
{
    /// <summary>
    /// The defaults describe a terminal on COM1 at 115200 baud.
    /// </summary>
    class DeviceParameters
    {
        #region member var                                                          
        public enum Type { TERMINAL, PINPAD, PRINTER };
        public enum Connection { COM, IP };
        public Connection Connect = Connection.COM;                                 /*type of connection*/
        public Type TypeDevice = Type.TERMINAL;                                     /*type Device*/
        public string ComPort = "COM1";                                             /*com port if connected*/
        public int bauderate = 115200;                                              /*bauderate*/
        /// <summary>
        /// Both waits are in milliseconds: 5000 is 5 seconds for an ACK, and 45000 is 45 seconds
        /// for a packet.
        /// </summary>
        public int waitACKms = 5000;                                                /*wait ms ACK*/
        public int waitPacketms = 45000;                                            /*wait packet ms ACK*/
        public int readTimeout = 200;                                               /*read timeout*/ 
        /// <summary>
        /// Neither endpoint has a default, so both stay null until assigned.
        /// </summary>
        public IPEndPoint ipAddress;                                                /*pinpad ipadress */
        public IPEndPoint ipAddressGUI;                                             /*vx5xx ipadress */
        #endregion

    }
}
