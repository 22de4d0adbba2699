/*
 * Three modes numbered 0 to 2; OriginalMargin is marked Obsolete, so referencing it produces a
 * build warning.
 */
using System;

namespace ValbeVan.Common.Enums
{
    public enum LoyaltyModes{
        Revenue,
        CreentMargin,
        [Obsolete("Not in use")]
        OriginalMargin
    }
}
