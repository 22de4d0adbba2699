/*
 * Describes one POS terminal provider option: its id, its display name and flags for the
 * connection kinds it offers. ToString returns Name, so list controls show the name.
 */
namespace ValbeVan.Entities;

using ValbeVan.Common;

/// <summary>
/// POS provider setting model.
/// </summary>
public class PosProvider
{
    public bool HasTcp { get; set; }
    public POSTerminalProviders Id { get; set; }

    public string Name { get; set; }

    public bool HasSerial { get; set; }

    public bool HasRemote { get; set; }

    public override string ToString() => Name;

    public static PosProvider Create(POSTerminalProviders id, string name, bool hasSerial = false, bool hasRemote = false)
    {
        return new PosProvider() { Id = id, Name = name, HasSerial = hasSerial, HasRemote = hasRemote };
    }
}
