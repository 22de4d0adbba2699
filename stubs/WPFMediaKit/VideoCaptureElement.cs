// Stands in for WPFMediaKit.DirectShow.Controls.VideoCaptureElement: shows the frames of the chosen video input.
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace WPFMediaKit.DirectShow.Controls
{
    public class VideoCaptureElement : FrameworkElement
    {
        public static readonly DependencyProperty VideoCaptureSourceProperty = DependencyProperty.Register("VideoCaptureSource", typeof(string), typeof(VideoCaptureElement),
            new FrameworkPropertyMetadata(null, OnVideoCaptureSourceChanged));

        private readonly VideoCapturePlayer player;

        public VideoCaptureElement()
        {
            player = new VideoCapturePlayer(InvalidateVisual);
        }

        public string VideoCaptureSource
        {
            get { return (string)GetValue(VideoCaptureSourceProperty); }
            set { SetValue(VideoCaptureSourceProperty, value); }
        }

        private bool HasDevice
        {
            get { return VideoCaptureSource == VideoCapturePlayer.DeviceName; }
        }

        public void Play()
        {
            if (HasDevice) player.Play();
        }

        public void Pause()
        {
            player.Pause();
        }

        private static void OnVideoCaptureSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (VideoCaptureElement)d;
            element.Pause();
            element.Play();
            element.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Brushes.Black, null, new Rect(RenderSize));
            if (!HasDevice) return;
            var text = new FormattedText(VideoCaptureSource + " - frame " + player.Frame, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 14, Brushes.White);
            dc.DrawText(text, new Point(8, 8));
        }
    }
}
