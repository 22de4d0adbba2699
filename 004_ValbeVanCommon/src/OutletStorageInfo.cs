/*
 * Derives an outlet's storage folder names from the business and outlet names and ids, passing
 * each through Utils.CreateFileName.
 */
namespace ValbeVan.Common
{
    public class OutletStorageInfo
    {
        public OutletStorageInfo(int outletId, string outletName, string businessId, string businessName)
        {
            BusinessId = businessId;
            OutletId = outletId;
            OutletName = outletName;
            BusinessName = businessName;
        }

        public string BusinessId { get; }

        public int OutletId { get; }

        public string OutletName { get; }

        public string BusinessName { get; }

        public string BusinessFolder => Utils.CreateFileName(BusinessName + "-" + BusinessId);

        public string OutletFolder => Utils.CreateFileName(string.Format("{0}-{1}", OutletName, OutletId));

        /// <summary>
        /// Joins the two folders with a backslash. For business "Shop" with id "b1" and outlet
        /// "Main" with id 7, the parts come from CreateFileName("Shop-b1") and
        /// CreateFileName("Main-7").
        /// </summary>
        public string FullPath => BusinessFolder + "\\" + OutletFolder;

        public static OutletStorageInfo Create(int outletId, string outletName, string businessId, string businessName) => new OutletStorageInfo(outletId, outletName, businessId, businessName);
    }
}
