namespace ValbeVan.Objects
{
    /// <summary>
    /// Specifies the items contained in the vitals collection (vitals array).
    /// </summary>
    public enum VitalsIndex
    {
        /// <summary>
        /// Each value is the position of that reading in the vitals array, so order must match the
        /// array layout.
        /// </summary>
        Temperation = 0,
        PulseRate,
        Breathing,
        BloodPressure,
        Weight
    }
}
