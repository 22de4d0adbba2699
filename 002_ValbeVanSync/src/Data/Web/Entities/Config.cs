/*
 * Maps a web database config row holding a Version string, keyed by Id.
 */
namespace ValbeVan.Sync.Data.Web.Entities;

public class Config
{
    public int Id { get; set; }

    public string Version { get; set; }
}
