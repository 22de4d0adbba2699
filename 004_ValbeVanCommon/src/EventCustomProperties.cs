namespace ValbeVan.Common
{
    /// <summary>
    /// These are standard names used to indicate the nature of an event
    /// sent to a servicebus queue
    /// </summary>
    public static class EventCustomProperties
    {
        /// <summary>
        /// Property keys attached to service bus messages. Receivers filter on these exact strings,
        /// so renaming one breaks matching.
        /// </summary>
        public const string BusinessId = "BusinessId";

        public const string OutletId = "OutletId";

        public const string Environment = "Env";

        /// <summary>
        /// Short values carried under the Env property.
        /// </summary>
        public static class Environments
        {
            public const string Development = "dev";

            public const string Production = "prod";
        }
    }
}
