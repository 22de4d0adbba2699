using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCore
{
    public class PosSettingsTests
    {
        [Fact]
        public void MoniePointModes_AreOnesTheCardDialogHandles()
        {
            var moniePoint = global::ValbeVan.Shared.GetPOSProviders(true, false).Single(p => p.Id == POSTerminalProviders.MoniePoint);

            var modes = global::ValbeVan.Shared.GetPosConnectionModes(moniePoint.HasSerial, moniePoint.HasRemote, moniePoint.HasTcp)
                .Select(m => (POSTerminalConnection)m.Id).ToArray();

            // CardDialog.Submit_Click pays through SerialPort, RemoteHttp and TcpSocket.
            Assert.Equal(new[] { POSTerminalConnection.SerialPort, POSTerminalConnection.RemoteHttp }, modes);
        }
    }
}
