/*
 * A business's profile: its timezone, one credential block per gateway for Moniepoint, Squad, Opay
 * and HydrogenPay, and its outlets. Each gateway has its own property, so a block with no value is
 * null.
 */
using System.Collections.Generic;

namespace ValbeVan.Payments.Contracts.BusinessProfiles
{
    public class BusinessProfileResponse
    {
        public string BusinessId { get; set; }
        public int Timezone { get; set; }
        public MoniepointCredentialResponse Moniepoint { get; set; }
        public SquadCredentialResponse Squad { get; set; }

        public OpayCredentialResponse Opay { get; set; }

        public HydrogenPayCredentialResponse HydrogenPay { get; set; }

        public List<OutletResponse> Outlets { get; set; }
    }
}
