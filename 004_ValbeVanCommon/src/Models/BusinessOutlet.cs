/*
 * Describes one outlet of a business with its id, code, name, a device limit and its device list;
 * Create fills all five properties from its arguments.
 */
using System.Collections.Generic;

namespace ValbeVan.Common.Models
{
    /// <summary>
    /// Represents a business outlet
    /// </summary>
    public class BusinessOutlet
    {
        public static BusinessOutlet Create(int id, string code, string name, int deviceLimit, List<BusinessDevice> devices)
        {
            return new BusinessOutlet
            {
                Id = id,
                Code = code,
                Name = name,
                DeviceLimit = deviceLimit,
                Devices = devices
            };
        }
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Stored as given; nothing here checks it against the number of entries in Devices.
        /// </summary>
        public int DeviceLimit { get; set; }

        public List<BusinessDevice> Devices { get; set; }
    }
}
