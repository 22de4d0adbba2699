/*
 * Hosts the Sync class as a Windows service and hands it to the service control manager.
 */
using System.ServiceProcess;

namespace ValbeVan.Sync.Service
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[]
            {
                new Sync()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
