/*
 * An outlet with its device limit and device list. Create only assigns; the list is kept by
 * reference, and nothing checks the device count against DeviceLimit.
 */
namespace ValbeVan.Common
{
    using System.Collections.Generic;

    public class BusinessOutlet
    {
        public static BusinessOutlet Create(int id, string code, string name, int deviceLimit, List<BusinessDevice> devices) => new BusinessOutlet() { Id = id, Code = code, Name = name, DeviceLimit = deviceLimit, Devices = devices };

        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public int DeviceLimit { get; set; }

        public List<BusinessDevice> Devices { get; set; }
    }
}
