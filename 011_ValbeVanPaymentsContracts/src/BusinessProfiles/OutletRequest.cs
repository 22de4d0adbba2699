/*
 * Describes one outlet's gateway setup: its ID, gateway, timezone and device IDs, with HydrogenPay
 * POS terminals in a separate list.
 */
using ValbeVan.Common.Enums;
using System.Collections.Generic;

namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class OutletRequest
    {
        public int OutletId { get; set; }
        public PaymentGatewayType GatewayType { get; set; }
        /// <summary>
        /// Stays 1 when an instance is made without Create or deserialised without a timezone.
        /// </summary>
        public int Timezone { get; set; } = 1;
    
        public List<string> DeviceIds { get; set; }

        public List<string> HydrogenPosTerminals { get; set; }


        /// <summary>
        /// A null deviceIds becomes an empty list, so DeviceIds is never null when built here;
        /// HydrogenPosTerminals is not set and stays null.
        /// </summary>
        public static OutletRequest Create( int outletId, PaymentGatewayType gatewayType,  int timezone,  List<string> deviceIds)
        {
           return new OutletRequest
            {
                OutletId = outletId,
                GatewayType = gatewayType,
                Timezone = timezone,
                DeviceIds = deviceIds == null ? new List<string>() : deviceIds          
           };
        }
    }
}
