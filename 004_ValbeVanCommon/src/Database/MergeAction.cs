namespace ValbeVan.Common.Database
{
    /// <summary>
    /// How references held by a profile are handled when it is merged into another.
    /// </summary>
    public enum MergeAction
    {
        /// <summary>
        /// Move the references to the new profile
        /// </summary>
        Move,
        /// <summary>
        /// Move journals, and delete the rest
        /// </summary>
        Delete,
        /// <summary>
        /// Handle by SetNull constraints
        /// </summary>
        DatabaseSetNull,
        /// <summary>
        /// Handle by Cascade constraints
        /// </summary>
        DatabaseCascade
    }
}
