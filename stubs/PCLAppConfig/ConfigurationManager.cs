// Stands in for PCLAppConfig (PCLAppConfig.ConfigurationManager): appSettings read from the app's config file.
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;

namespace PCLAppConfig
{
    public static class ConfigurationManager
    {
        public static NameValueCollection AppSettings { get; private set; } = new NameValueCollection();

        public static void Initialise(Stream configStream)
        {
            var settings = new NameValueCollection();
            var appSettings = XDocument.Load(configStream).Root.Element("appSettings");
            if (appSettings != null)
            {
                foreach (var add in appSettings.Elements("add"))
                {
                    settings[(string)add.Attribute("key")] = (string)add.Attribute("value");
                }
            }
            AppSettings = settings;
        }
    }
}
