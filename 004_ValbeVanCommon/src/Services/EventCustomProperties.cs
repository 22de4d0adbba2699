/*
 * String constants for event property keys; BusinessId and OutletId match the IBusinessEvent
 * property names.
 */
using System;

namespace ValbeVan.Common.Services
{
    public static class EventCustomProperties
    {
        public const string BusinessId = "BusinessId";
        public const string OutletId = "OutletId";
        /// <summary>
        /// The environment key is Env, and Environments holds dev and prod as the strings to pair
        /// with it.
        /// </summary>
        public const string Environment = "Env";

        public static class Environments
        {
            public const string Development = "dev";
            public const string Production = "prod";
        }
    }
}
