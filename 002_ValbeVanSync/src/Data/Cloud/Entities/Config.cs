/*
 * Cloud configuration row holding a version string and a UseCommands flag.
 */
namespace ValbeVan.Sync.Data.Cloud.Entities;

public class Config
{
    public int Id { get; set; }

    public string Version { get; set; }

    public bool UseCommands { get; set; }
}
