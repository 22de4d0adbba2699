/*
 * Names a business and the settlement ids to settle together in one batch.
 */
using System.Collections.Generic;

namespace ValbeVan.Payments.Contracts.Settlement;

public class BatchSettleRequest
{
    public string BusinessId { get; set; }
    public List<string> SettlementIds { get; set; }
}
