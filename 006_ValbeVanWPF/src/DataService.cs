using ValbeVan.Repository;

namespace ValbeVan.WPF
{
    /// <summary>
    /// The repositories the start-up reads before anyone logs in.
    /// </summary>
    public class DataService
    {
        public Misc Misc { get; } = new Misc();
    }
}
