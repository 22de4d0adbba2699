/*
 * Holds the application's chosen store, saved database connections, default IDs and printer
 * choices, and is read and written as JSON through SettingsFile. The active connection is not
 * stored as its own value: it is picked from Connections by ConnectionIndex when read, and
 * JsonIgnore keeps that derived value out of the file.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValbeVan.Common;

namespace ValbeVan.Objects
{
    public class AppSettings
    {
        public SalesStore Store { get; set; }

        public int ConnectionIndex { get; set; }

        public List<Connection> Connections { get; set; } 

        [JsonIgnore]
        public Connection Connection 
        {
            get 
            {
                // Connections must not be null here, because Any() throws on null; SettingsFile's
                // default supplies an empty list, so a fresh settings object yields null here.
                return !Connections.Any() ? null : GetConnection(ConnectionIndex);
            }
        }

        public int DefaultPriceProfileId { get; set; }

        public int DefaultSupplyStoreId { get; set; }

        public int DefaultDepartmentId { get; set; }

        public ProformaSource ProformaSource { get; set; }

        public PrintSettings ReceiptPrinter { get; set; }

        public PrintSettings BarcodePrinter { get; set; }

        public Printer LoginPrinter { get; set; }

        private Connection GetConnection(int index)
        {
            try
            {
                // A negative or too-large index throws and falls back to the first entry; for
                // example, with three connections and ConnectionIndex 5 the first connection is
                // returned.
                return Connections.ToArray()[index];
            }
            catch
            {
                return Connections.FirstOrDefault();
            }
        }

    }
}
