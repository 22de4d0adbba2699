/*
 * Declares an empty result class with no members and no table mapping.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    public class GetSalesSummaryResult
    {
    }
}
