/*
 * Prints one label for a single BarcodeData record through an embedded RDLC report. Print picks
 * the report by PrintMode and passes Data as the "ds" data source, after GetDataSource has saved
 * the BarcodeData bitmap into it as PNG bytes. Export then renders every page as an EMF image into
 * a temp file stream through CreateStream. PrintReciept sends those streams to the named printer,
 * and PrintPage draws one stream per page, using m_currentPageIndex as a cursor it shares with
 * Print. Dispose closes the streams whether printing succeeds or throws.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Reporting.WinForms;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using Warning = Microsoft.Reporting.WinForms.Warning;

#endregion

namespace ValbeVan
{
    public class BarcodeDocument : IDisposable
    {
        /// <summary>
        /// Index of the next stream PrintPage draws; it is reset to 0 before each print run.
        /// </summary>
        private int m_currentPageIndex;
        /// <summary>
        /// Holds one rendered EMF page per entry. CreateStream fills it during Render, and Dispose
        /// sets it back to null.
        /// </summary>
        private IList<Stream> m_streams;

        public string PrinterName { get; set; }
        public int Pagewidth { get; set; }
        public BarcodePrintMode PrintMode { get; set; }
        public short Copies { get; set; }
        public Bitmap BarcodeData { get; set; }
        public BarcodeData Data { get; set; }

        /// <summary>
        /// Returns true once the pages have been sent to the printer. Every failure, including a
        /// null Data, is rethrown after the streams are closed.
        /// </summary>
        public bool Print()
        {
            try
            {
                var report = new LocalReport();
                // Any mode not listed here falls back to the plain barcode report.
                switch (PrintMode)
                {
                    case BarcodePrintMode.Prescription:
                        report.ReportEmbeddedResource = "ValbeVan.Rpt.Prescription.rdlc";
                        break;
                    case BarcodePrintMode.BarcodeAndPrice:
                        report.ReportEmbeddedResource = "ValbeVan.Rpt.BarcodePriceTag.rdlc";
                        break;
                    case BarcodePrintMode.PriceTag:
                        report.ReportEmbeddedResource = "ValbeVan.Rpt.PriceTag.rdlc";
                        break;
                    default:
                        report.ReportEmbeddedResource = "ValbeVan.Rpt.Barcode.rdlc";
                        break;
                }

                if (Data != null)
                {
                    // The data source name must match the dataset name inside the embedded report
                    // definition.
                    report.DataSources.Add(new ReportDataSource("ds", GetDataSource()));
                    Export(report);
                    m_currentPageIndex = 0;
                    PrintReciept();
                    Dispose();
                    return true;
                }

                throw new Exception("An empty report cannot be printed!");
            }
            catch (Exception ex)
            {
                Dispose();
                throw ex;
            }
        }

        private void Export(LocalReport report)
        {
            var deviceInfo = string.Empty;
            // Each rendered page is a 2 by 1 inch label with no margins.
            deviceInfo = "<DeviceInfo>" +
                         "  <OutputFormat>EMF</OutputFormat>" +
                         "  <PageWidth>2in</PageWidth>" +
                         "  <PageHeight>1in</PageHeight>" +
                         "  <MarginTop>0mm</MarginTop>" +
                         "  <MarginLeft>0mm</MarginLeft>" +
                         "  <MarginRight>0mm</MarginRight>" +
                         "  <MarginBottom>0mm</MarginBottom>" +
                         "</DeviceInfo>";
            m_streams = new List<Stream>();

            Warning[] warnings;
            // Render calls CreateStream once per page it produces, so m_streams ends up holding
            // the pages in order.
            report.Render("Image", deviceInfo, CreateStream, out warnings);
            // Writing leaves each stream at its end; rewinding lets Metafile read each page from
            // the start.
            foreach (var stream in m_streams)
                stream.Position = 0;
        }

        private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType,
            bool willSeek)
        {
            // The file name is a timestamp down to ten-thousandths of a second and the page
            // index. The tmp folder under the app directory must already exist.
            Stream stream =
                new FileStream(string.Format("{0}tmp\\{1}_{2}.{3}", AppDomain.CurrentDomain.BaseDirectory,
                    DateTime.Now.ToString("yyMMddHHmmssffff"), m_streams.Count,
                    fileNameExtension), FileMode.Create);
            m_streams.Add(stream);
            return stream;
        }

        private void PrintReciept()
        {
            if (m_streams == null || m_streams.Count == 0)
                throw new Exception("Error: no stream to print.");
            PrintDocument printDoc = new PrintDocument();
            printDoc.PrinterSettings.PrinterName = PrinterName;
            // Validity is checked for the printer PrinterName names, after it is applied.
            if (!printDoc.PrinterSettings.IsValid)
            {
                throw new Exception("Can't find printer " + printDoc.PrinterSettings.PrinterName);
            }
            // A Copies value of 0 or 1 leaves the printer's own copy count unchanged.
            if (Copies > 1)
                printDoc.PrinterSettings.Copies = Copies;
            printDoc.PrintPage += PrintPage;
            m_currentPageIndex = 0;
            printDoc.Print();
        }

        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            // A page is drawn stretched over the full page bounds. With two pages, the first call
            // sets HasMorePages to true and the second sets it to false.
            Metafile pageImage = new Metafile(m_streams[m_currentPageIndex]);
            ev.Graphics.DrawImage(pageImage, ev.PageBounds);
            m_currentPageIndex++;
            ev.HasMorePages = (m_currentPageIndex < m_streams.Count);
        }

        private IEnumerable<BarcodeData> GetDataSource()
        {
            // Without a bitmap, whatever Data.Data already holds goes to the report unchanged.
            if (BarcodeData != null)
            {
                byte[] bytes;
                using (var stream = new MemoryStream())
                {
                    BarcodeData.Save(stream, ImageFormat.Png);
                    bytes = stream.ToArray();
                }

                // This writes into the caller's Data object, so the PNG bytes stay on it after
                // printing.
                this.Data.Data = bytes;
            }

            return new List<BarcodeData>
            {
                Data
            };
        }

        public void Dispose()
        {
            // A second call finds m_streams null and does nothing.
            if (m_streams != null)
            {
                foreach (Stream stream in m_streams)
                    stream.Close();
                m_streams = null;
            }
        }
    }
}
