/*
 * Previews a video capture device chosen from the installed inputs and saves still frames as JPEG
 * files. Capturing renders the preview control to a bitmap, writes it to disk and pauses the
 * preview. Restart resumes playback.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.WPF.CR60W;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WPFMediaKit.DirectShow.Controls;

#nullable disable
namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for VideoDialog.xaml
    /// </summary>
    public partial class VideoDialog : ModernDialog
    {
        public VideoDialog()
        {
            InitializeComponent();
            cb.ItemsSource = MultimediaUtil.VideoInputNames;
            // With no cameras, the combo stays empty and only a message box is shown.
            if (MultimediaUtil.VideoInputNames.Length != 0)
            {
                cb.SelectedIndex = 0;
            }
            else
            {
                MessageBox.Show("The computer does not have any available cameras installed");
            }
        }

        private void btnCapture_Click(object sender, RoutedEventArgs e)
        {
            // The bitmap is sized from the control's actual size, truncated to whole pixels. At 96
            // DPI, one pixel matches one device-independent unit.
            var rtb = new RenderTargetBitmap((int)vce.ActualWidth, (int)vce.ActualHeight, 96, 96, PixelFormats.Default);
            // Measures and arranges the control at its current render size so it is laid out
            // before being drawn into the bitmap.
            vce.Measure(vce.RenderSize);
            vce.Arrange(new Rect(vce.RenderSize));
            rtb.Render(vce);

            BitmapEncoder jpegEncoder = new JpegBitmapEncoder();
            jpegEncoder.Frames.Add(BitmapFrame.Create(rtb));

            using (var ms = new MemoryStream())
            {
                jpegEncoder.Save(ms);
                byte[] bytes = ms.ToArray();
                // The file name is the first 10 characters of a new Guid. The folder is
                // created here if it does not exist.
                Directory.CreateDirectory("c:/valbevan/photo/");
                File.WriteAllBytes("c:/valbevan/photo/" + Guid.NewGuid().ToString().Substring(0, 10) + ".jpg", bytes);
            }
            // Pausing freezes the preview on the captured frame until Restart_Click plays it
            // again.
            vce.Pause();
        }

        private void Restart_Click(object sender, RoutedEventArgs e)
        {
            vce.Play();
        }

        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching the selected input name switches the capture device feeding the preview.
            vce.VideoCaptureSource = (string)cb.SelectedItem;
        }
    }
}
