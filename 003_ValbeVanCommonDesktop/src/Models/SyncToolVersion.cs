/*
 * Splits a dotted version string into four named parts and rejects strings with fewer than four.
 * Any extra parts are kept and appear in ToString.
 */
using System;
using System.Linq;

namespace ValbeVan.Common.Desktop.Models
{
    public class SyncToolVersion
    {
        private readonly string[] _version;
        public SyncToolVersion(string version)
        {
            if (version.Split('.').Count() < 4)
            {
                throw new ArgumentException(@"You have provided an invalid version string. Version string must be in this format: x.x.x.x");
            }

            _version = version.Split('.');
        }

        public string AppVersion => _version[0];

        public string LocalDBVersion => Convert.ToInt16(_version[1]).ToString("00");

        public string CloudDBVersion => _version[2];

        public string WebStoreDBVersion => _version[3];


        public override string ToString()
        {
            return string.Join(".", _version);
        }
    }
}
