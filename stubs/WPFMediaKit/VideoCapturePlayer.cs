// Stands in for WPFMediaKit.DirectShow.MediaPlayers: the stand-in camera, which makes numbered frames while it plays.
using System;
using System.Windows.Threading;

namespace WPFMediaKit.DirectShow.MediaPlayers
{
    /// <summary>
    /// Frames come from a 100 ms dispatcher timer, not from a capture device.
    /// </summary>
    internal class VideoCapturePlayer
    {
        public const string DeviceName = "Stand-in camera";

        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };

        public VideoCapturePlayer(Action newFrame)
        {
            timer.Tick += (s, e) =>
            {
                Frame++;
                newFrame();
            };
        }

        public long Frame { get; private set; }

        public void Play()
        {
            timer.Start();
        }

        public void Pause()
        {
            timer.Stop();
        }
    }
}
