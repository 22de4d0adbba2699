/*
 * An outlet as shown in a business profile: ID, timezone and one list per gateway, with
 * HydrogenPay split into virtual accounts and POS terminals instead of OutletRequest's single
 * DeviceIds.
 */
using System.Collections.Generic;

namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class OutletResponse
    {
        public int OutletId { get; set; }
        public int Timezone { get; set; }      
        public List<string> MoniepointDevices { get; set; }
        public List<string> OpayDevices { get; set; }

        public List<string> HydrogenVirtualAccounts { get; set; }

        public List<string> HydrogenPosTerminals { get; set; }

    }
}
