// Stands in for WPFMediaKit.DirectShow.Controls.MultimediaUtil: names the video inputs (here the one stand-in camera).
using WPFMediaKit.DirectShow.MediaPlayers;

namespace WPFMediaKit.DirectShow.Controls
{
    public static class MultimediaUtil
    {
        public static string[] VideoInputNames
        {
            get { return new[] { VideoCapturePlayer.DeviceName }; }
        }
    }
}
