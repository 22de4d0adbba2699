using System.Collections.Generic;

namespace DualConnector
{
    /// <summary>
    /// Settings read by DCLink from its configuration file: logging, devices and output.
    /// </summary>
    class ConfigParameters
    {
        public enum LOG_TYPE { NONE, SYSTEM, ADVANCED, DEBUG };
        public LOG_TYPE logType = LOG_TYPE.SYSTEM;                                  /*logging level*/
        public string logPath;                                                      /*log folder, null = beside the DLL*/
        public List<DeviceParameters> devices = new List<DeviceParameters>();       /*configured devices*/
        public OutputParameters output = new OutputParameters();                    /*host connection parameters*/
    }
}
