/*
 * Page orientation: Portrait 0, LandScape 1, Auto 2, Default 3, AutoFit 4; the remaining names are
 * spellings of Portrait or LandScape.
 */
namespace ValbeVan.Common.Enums
{
    public enum PrintOrientations
    {
        Portrait,
        LandScape,
        Auto,
        Default,
        AutoFit,
        Landscape = LandScape,
        landscape = LandScape,
        Landscap = LandScape,
        L = LandScape,
        P = Portrait,
        PORTRAIT = Portrait
    }
}
