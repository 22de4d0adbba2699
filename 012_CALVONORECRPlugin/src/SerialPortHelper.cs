/*
 * Supplies lists of valid serial settings: the parity and stop-bit enum names, which Connect
 * parses back by name, and the machine's port names in alphabetical order.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace CALVONOR.ECRPlugin
{
    public class SerialPortHelper
    {
        public static List<string> GetParityValues()
        {
            return Enum.GetNames(typeof(Parity)).ToList();
        }

        public static List<string> GetStopBitValues()
        {
            return Enum.GetNames(typeof(StopBits)).ToList();
        }

        public static List<string> GetPortNameValues()
        {
            string[] names = SerialPort.GetPortNames();
            // GetPortNames returns no guaranteed order, so sorting keeps the list stable.
            Array.Sort(names);
            return names.ToList();
        }
    }
}
