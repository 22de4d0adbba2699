namespace ValbeVan.Common.Enums
{
    public enum Deployment
    {
        /// <summary>
        /// Haven't discovered yet, not found yet. Set this as default. 
        /// 
        /// Warning!!!
        /// -- This can will be sent to the cloud; and should not write to the cloud database.
        /// -- This is not the case processing this; hence setting this value is always imperative;
        /// </summary>
        NotSet = -1,
        /// <summary>
        /// Normal deployment
        /// </summary>
        Local,
        /// <summary>
        /// Running in the cloud
        /// </summary>
        Cloud
    }
}
