/*
 * Persists AppSettings as JSON. Its default starts with an empty Connections list, so
 * AppSettings.Connection returns null instead of throwing, and DefaultPriceProfileId starts at -1.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValbeVan.Common;

namespace ValbeVan.Objects
{
    public class SettingsFile : PersistFile<AppSettings>
    {
        public SettingsFile(string path, string filename) : base(path, filename) { }

        public override AppSettings GetDefault()
        {
            return new AppSettings
            {
                DefaultPriceProfileId = -1,
                ProformaSource = ProformaSource.Items,
                Connections = new List<Connection>()
            };
        }
    }
}
