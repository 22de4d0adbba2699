using System;
using System.Linq;

namespace ValbeVan.Objects
{
    public class SyncToolVersion
    {
        private readonly string[] _version;

        public SyncToolVersion(string version)
        {
            // Needs at least four dot-separated parts. Extra parts are kept and appear in
            // ToString.
            if (version.Split('.').Count() < 4)
            {
                throw new ArgumentException("You have provided an invalid version string. Version string must be in this format: x.x.x.x");
            }

            _version = version.Split('.');
        }

        public string AppVersion
        {
            // first chunk should be the app version
            get { return _version[0]; }
        }

        public string LocalDBVersion
        {
            // second chunk should be the local database version
            get { return Convert.ToInt16(_version[1]).ToString("00"); }
        }

        public string CloudDBVersion
        {
            // third chunk should be the cloud database version
            get { return _version[2]; }
        }

        public string WebStoreDBVersion
        {
            // fourth/last chunk should be the web store database version
            get { return _version[3]; }
        }

        public override string ToString()
        {
            return string.Join(".", _version);
        }
    }
}
