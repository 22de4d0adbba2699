using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace ValbeVan.Tests.TorviVik
{
    /// <summary>
    /// A serial line for the tests: a socat pseudo-terminal pair, HostPort for the library and
    /// DevicePort for the stand-in. Used by the serial tests of 012, 013, 018 and 020, which run one
    /// at a time (collection "Serial line").
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        [DllImport("__Internal")]
        private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

        static PtyPair()
        {
            // A pty has no modem lines (TIOCMGET fails with ENOTTY) and Mono's SerialPort.Open fails
            // when it cannot set DTR/RTS: its set_signal is pointed at a call that leaves the fd alone.
            if (Type.GetType("Mono.Runtime") != null)
                mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libMonoPosixHelper.so", "abs");
        }

        private readonly Process _socat;

        public string HostPort { get; }
        public string DevicePort { get; }

        public PtyPair()
        {
            var id = Guid.NewGuid().ToString("N").Substring(0, 8);
            HostPort = "/tmp/vbv-" + id + "-host";
            DevicePort = "/tmp/vbv-" + id + "-dev";
            _socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + HostPort + " pty,raw,echo=0,link=" + DevicePort) { UseShellExecute = false });
            var deadline = DateTime.Now.AddSeconds(5);
            while (!(File.Exists(HostPort) && File.Exists(DevicePort)))
            {
                if (DateTime.Now > deadline || _socat.HasExited)
                {
                    Dispose();
                    throw new InvalidOperationException("socat did not make the pty pair " + HostPort);
                }
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            if (!_socat.HasExited)
                _socat.Kill();
            _socat.WaitForExit(2000);
            _socat.Dispose();
            File.Delete(HostPort);
            File.Delete(DevicePort);
        }
    }
}
