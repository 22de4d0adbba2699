namespace ValbeVan.Entities;

/// <summary>
/// POS printer settings model.
/// </summary>
public class PrintSettings
{
    public string Name { get; set; }

    /// <summary>
    /// When left unset, page width is 8 and one copy is printed.
    /// </summary>
    public short PageWidth { get; set; } = 8;

    public short Copies { get; set; } = 1;
}
