/*
 * Lazily creates one FileProvider on the first read of Instance and returns that same object on
 * every later read.
 */
using ValbeVan.Desktop.Common;
using ValbeVan.Common.Desktop.Abstractions;

namespace ValbeVan
{
    public static class FileProviderFactory
    {
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static IFileProvider _instance;

        public static IFileProvider Instance
        {
            get
            {
                if( _instance == null )
                {
                    _instance = new FileProvider();
                }
                return _instance;
            }
        }
    }
}
