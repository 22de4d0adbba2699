/*
 * Stores one POS terminal's configuration: provider, bank account number, terminal serial number,
 * connection mode, COM port and TCP settings.
 */
namespace ValbeVan.Entities;

using ValbeVan.Common;
using ValbeVan.Common.Enums;

/// <summary>
/// POS terminal settings
/// </summary>
public class PosTerminalSettings
{
    public TcpSettings TcpSettings { get; set; }
    public POSTerminalProviders Provider { get; set; }

    public int BankAccount { get; set; }

    public string? TerminalSerialNo { get; set; }

    public string? CommPort { get; set; }

    public POSTerminalConnection ConnectionMode { get; set; }
}
