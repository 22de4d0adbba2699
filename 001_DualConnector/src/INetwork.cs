using System;

namespace DualConnector
{
    /// <summary>
    /// Channel to a device (COM port or TCP). Every method returns 0 on success.
    /// </summary>
    internal interface INetwork : IDisposable
    {
        int Init(object param);
        int Open(object param);
        /// <summary>
        /// Reads what is waiting, at most maxBytes (0 - everything); readed stays null when nothing is waiting.
        /// </summary>
        int Read(int maxBytes, out byte[] readed);
        int Write(byte[] wrData);
        int Close();
        int GetError(out string description);
    }
}
