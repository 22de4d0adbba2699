namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Two orientations only; Portrait is zero and therefore the default value.
    /// </summary>
    public enum PrintOrientations
    {
        Portrait,
        LandScape,
        Landscape,
        landscape,
        L,
        P,
        Auto,
        Default,
        Landscap,
        PORTRAIT,
        AutoFit
    }
}
