// Stands in for BarcodeLib.Barcode: encodes with ZXing.Net and draws the label under the bars.
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace BarcodeLib
{
    public enum TYPE
    {
        CODE128
    }

    public enum AlignmentPositions
    {
        CENTER
    }

    public class Barcode
    {
        public bool IncludeLabel { get; set; }

        public AlignmentPositions Alignment { get; set; }

        public Image Encode(TYPE type, string data, Color foreColor, Color backColor, int width, int height)
        {
            // Ignores type and Alignment and always draws Code 128, unlike BarcodeLib, which
            // encodes the type it is given.
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = width, Height = height, PureBarcode = !IncludeLabel, Margin = 0 },
                Renderer = new BitmapRenderer { Foreground = foreColor, Background = backColor }
            };
            return writer.Write(data);
        }
    }
}
