namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Types of log
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Information
        /// </summary>
        Inf,
        /// <summary>
        /// Warning
        /// </summary>
        Wrn,
        /// <summary>
        /// Error
        /// </summary>
        Err,
        System,
        FETCH,
        Info = Inf,
        Error = Err,
        ErrorLog = Err,
        Warning = Wrn
    }
}
