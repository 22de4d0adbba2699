/*
 * Turns an outlet and its business into a two-level storage path. Each folder name joins a name
 * and an identifier with a hyphen and passes the result through Utils.CreateFileName.
 */
using ValbeVan.Common.Utilities;

namespace ValbeVan.Common.Models
{
    public class OutletStorageInfo
    {
        /// <summary>
        /// Parameter order is outlet id, outlet name, business id, business name, which differs
        /// from the order of the properties.
        /// </summary>
        public OutletStorageInfo(int outletId, string outletName, string businessId, string businessName)
        {
            this.BusinessId = businessId;
            this.OutletId = outletId;
            this.OutletName = outletName;
            this.BusinessName = businessName;
        }
        public string BusinessId { get; }

        public int OutletId { get; }

        public string OutletName { get; }

        public string BusinessName { get; }

        public string BusinessFolder => Utils.CreateFileName(this.BusinessName + "-" + this.BusinessId);

        public string OutletFolder => Utils.CreateFileName($"{this.OutletName}-{this.OutletId}");

        /// <summary>
        /// Business "Acme" with id "b1" and outlet "Main" with id 3 give the CreateFileName results
        /// for "Acme-b1" and "Main-3", joined by a single backslash.
        /// </summary>
        public string FullPath => this.BusinessFolder + "\\" + this.OutletFolder;

        public static OutletStorageInfo Create(int outletId, string outletName, string businessId, string businessName)
        {
            return new OutletStorageInfo(outletId, outletName, businessId, businessName);
        }
    }
}
