/*
 * Drives a serial port behind the INetwork interface. Init builds a SerialPort from
 * DeviceParameters and Open opens it once. Read and Write call Open themselves, so a port closed
 * by Close is reopened on the next transfer. Every public method stores its outcome in _error and
 * returns it as an Int32, 0 meaning OK; GetError turns the last code and any exception message
 * into text.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Runtime.ExceptionServices;
using System.Text;

namespace DualConnector
{
    internal class RS232 : INetwork, IDisposable
    {
        public string Name { get; private set; }

        /// <summary>
        /// Returned cast to Int32, so the numbers follow declaration order: OK is 0, NO_INIT 1,
        /// through ERR_WRITE 6.
        /// </summary>
        private enum ERR
        {
            OK,
            NO_INIT,
            ERR_INIT_PARAMS,
            NO_OPEN,
            ERR_OPEN,
            ERR_READ,
            ERR_WRITE
        };
        private ERR _error;
        /// <summary>
        /// Message of the last caught exception; GetError appends it once and then clears it.
        /// </summary>
        private string addErrDescription;

        /// <summary>
        /// Bytes per dump line; STRING_LEN is 16 × 3 hex characters plus a separator space plus 16
        /// ASCII characters, 65 in all.
        /// </summary>
        private const Int32 bInStr = 16;
        private const Int32 STRING_LEN = 16 * 4 + 1;

        private System.IO.Ports.SerialPort serial; 
        private Boolean isInit;
        private Boolean isOpen;

        public RS232()
        {
            _error = ERR.NO_INIT;
            isInit = false;
            isOpen = false;
            serial = null;
        }

        /// <summary>
        /// Accepts only a DeviceParameters; anything else, including null, gives ERR_INIT_PARAMS.
        /// Calling it again disposes the previous port and clears isOpen, so the next Open opens
        /// the new port.
        /// </summary>
        public Int32 Init(Object param)
        {
            DeviceParameters dev = param as DeviceParameters;
            if (dev == null)
            {
                _error = ERR.ERR_INIT_PARAMS;
            }
            else
            {
                try
                {
                    Name = dev.ComPort;
                    if (serial != null)
                        serial.Dispose();
                    isOpen = false;
                    // Only port name and baud rate are given; other settings keep SerialPort
                    // defaults, and ReadTimeout is in milliseconds.
                    serial = new SerialPort(dev.ComPort, dev.bauderate);
                    serial.ReadTimeout = dev.readTimeout;
                    isInit = true;
                    _error = ERR.OK;
                }
                catch (Exception ex)
                {
                    _error = ERR.ERR_INIT_PARAMS;
                    addErrDescription = ex.Message;
                }
            }
            return (Int32)_error;
        }

        /// <summary>
        /// param is ignored. Fails with NO_INIT before a successful Init; if already open, just
        /// returns OK.
        /// </summary>
        public Int32 Open(Object param)
        {
            if (!isInit)
            {
                _error = ERR.NO_INIT;
                return (Int32)_error;
            }
            if (isOpen)
            {
                _error = ERR.OK;
            }
            else
            {
                try
                {
                    serial.Open();
                    isOpen = true;
                    _error = ERR.OK;
                }
                catch (Exception ex)
                {
                    _error = ERR.ERR_OPEN;
                    addErrDescription = ex.Message;
                }
            }
            return (Int32)_error;
        }

        /// <summary>
        /// Reads only bytes already buffered, at most maxBytes, so it does not wait for data.
        /// Example: maxBytes 10 with 4 bytes buffered reads 4; with nothing buffered readed stays
        /// null and OK is returned. A failed Open returns its code with readed null.
        /// </summary>
        public Int32 Read(Int32 maxBytes, out Byte[] readed)
        {
            readed = null;
            if (Open(null) == (int)ERR.OK)
            {
                try
                {
                    //  если maxBytes == 0 то всё что есть в буфере
                    int rdbytes = maxBytes == 0 ? serial.BytesToRead : Math.Min(maxBytes, serial.BytesToRead);
                    if (rdbytes > 0)
                    {
                        readed = new Byte[rdbytes];
                        int res = serial.Read(readed, 0, rdbytes);
                        _error = (res == rdbytes) ? ERR.OK : ERR.ERR_READ;
                    }
                    else
                    {
                        _error = ERR.OK;
                    }
                }
                catch (Exception ex)
                {
                    _error = ERR.ERR_READ;
                    addErrDescription = ex.Message;
                }
            }
            if (_error == ERR.OK && readed != null)
            {
                Trace.TraceWarning("{0}: Receive {1} bytes:", Name, readed.Length);
                TraceBuffer(readed);
            }
            return (Int32)_error;
        }

        /// <summary>
        /// The whole buffer is written in one call; an exception, such as from a null buffer,
        /// becomes ERR_WRITE.
        /// </summary>
        public int Write(byte[] wrData)
        {
            if (Open(null) == (int)ERR.OK)
            {
                try
                {
                    serial.Write(wrData, 0, wrData.Length);
                    _error = ERR.OK;
                }
                catch (Exception ex)
                {
                    _error = ERR.ERR_WRITE;
                    addErrDescription = ex.Message;
                }
            }
            if (_error == ERR.OK && wrData != null)
            {
                Trace.TraceWarning("{0}: Writen {1} bytes:", Name, wrData.Length);
                TraceBuffer(wrData);
            }
            return (Int32)_error;
        }

        /// <summary>
        /// Always returns 0. isOpen is reset here, so a later Read or Write reopens the port.
        /// </summary>
        public Int32 Close()
        {
            if (serial != null && serial.IsOpen)
            {
                serial.BaseStream.Flush();
                serial.Close();
            }
            isOpen = false;
            return 0;

        }

        /// <summary>
        /// Example: after a failed Open with a stored message, the first call returns the text
        /// 'ERR_OPEN. ' followed by the message and a second call just 'ERR_OPEN'; the return value
        /// is the current code either way.
        /// </summary>
        public Int32 GetError(out String description)
        {
            description = _error.ToString();
            if (!String.IsNullOrEmpty(addErrDescription))
            {
                description
                    += ". ";
                description
                    += addErrDescription;
                addErrDescription = null;
            }
            return (Int32)_error;
        }

        public void Dispose()
        {
            if (serial != null)
                serial.Dispose();
        }

        private static void TraceBuffer(byte[] buf)
        {
            if (buf != null)
                TraceBuffer(buf, 0, buf.Length);
        }

        /// <summary>
        /// Buffers under 5 bytes are dumped in full as hex plus a character column; longer ones log
        /// only the first two and last two bytes with the count between, e.g. 6 for a 10-byte
        /// buffer, ignoring offset and lenght.
        /// </summary>
        private static void TraceBuffer(byte[] buf, int offset, int lenght)
        {
            if (buf != null)
            {
                StringBuilder sb = new StringBuilder(STRING_LEN);
                StringBuilder ASCII = new StringBuilder(bInStr);
                int count = 0;
                if (buf.Length < 5)
                {
                    for (int i = offset; i < offset + lenght && i < buf.Length; i++)
                    {
                        var bt = buf[i];
                        sb.Append(String.Format("{0:X2} ", bt));
                        ASCII.Append(MakeChar(bt));
                        if (count++ == 15)
                        {
                            sb.Append(' ');
                            sb.Append(ASCII.ToString());
                            Trace.TraceInformation(sb.ToString());
                            sb.Remove(0, sb.Length);
                            ASCII.Remove(0, ASCII.Length);
                            count = 0;
                        }
                    }
                    if (sb.Length != 0)
                    {
                        // Pads the hex part to bInStr × 3 + 1 = 49 characters so the character
                        // column lines up: 3 bytes give 9 characters, so 40 spaces are inserted.
                        sb.Insert(sb.Length, " ", bInStr * 3 + 1 - sb.Length);
                        sb.Append(ASCII);
                        Trace.TraceInformation(sb.ToString());
                    }
                }
                else
                {
                    sb.AppendFormat("{0:X2} {1:X2} + *** {2} byte(s) *** + {3:X2} {4:X2}", buf[0], buf[1], buf.Length - 4, buf[buf.Length - 2], buf[buf.Length - 1]);
                    Trace.TraceInformation(sb.ToString());
                }
            }
        }

        /// <summary>
        /// Bytes 0, 7, 9, 10, 12, 13 and 14 show as '.', others are decoded with code page 1251;
        /// any exception from that also leaves '.'.
        /// </summary>
        private static Char MakeChar(Byte bt)
        {
            Char ch = '.';
            switch (bt)
            {
                case 0:
                case 7:
                case 9:
                case 10:
                case 12:
                case 13:
                case 14:
                    break;
                default:
                    {
                        Char[] rdCh = null;
                        try
                        {
                            rdCh = System.Text.Encoding.GetEncoding(1251).GetChars(new Byte[] { bt });
                            if (rdCh.Length > 0)
                                ch = rdCh[0];
                        }
                        catch { }
                        finally
                        {
                            rdCh = null;
                        }
                    }
                    break;
            }
            return ch;
        }
    }
}
