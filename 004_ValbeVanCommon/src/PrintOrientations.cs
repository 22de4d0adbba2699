/*
 * Page orientations: Portrait 0 and LandScape 1.
 */
namespace ValbeVan.Common
{
    public enum PrintOrientations
    {
        Portrait = 0,
        LandScape
    }
}
