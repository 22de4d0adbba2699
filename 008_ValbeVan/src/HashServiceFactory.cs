/*
 * Hands out one shared IHashService, creating a HashService on first access of Instance and
 * returning that same object afterwards.
 */
using ValbeVan.Common;

namespace ValbeVan
{
    public class HashServiceFactory
    {
        private static IHashService? _instance;
        public static IHashService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HashService();
                }
                return _instance;
            }
        }
    }
}
