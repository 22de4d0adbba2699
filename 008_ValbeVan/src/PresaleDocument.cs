/*
 * Renders a presale through the embedded RDLC report into EMF pages held in memory streams, then
 * prints those pages on the named printer. Print fills m_streams through the CreateStream callback
 * and rewinds every stream. It then hands a PrintDocument to PrintPage, which draws one metafile
 * per event and advances m_currentPageIndex. Presale must be set before Print is called, and the
 * streams are closed once printing returns.
 */
using Microsoft.Reporting.WinForms;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using Warning = Microsoft.Reporting.WinForms.Warning;

namespace ValbeVan
{
    /// <summary>
    /// Prints a presale (an invoice waiting at the till) on the given printer, one EMF stream per
    /// page as the other documents do.
    /// </summary>
    public class PresaleDocument : IDisposable
    {
        /// <summary>
        /// Index of the next stream to draw; Print resets it to 0 so a reprint starts at the first
        /// page.
        /// </summary>
        private int m_currentPageIndex;
        private IList<Stream> m_streams;

        public Invoice Presale { get; set; }

        public string CompanyName { get; set; }

        public string PrinterName { get; set; }

        public short PageWidth { get; set; }

        public decimal PrintTotal { get; set; }

        public void Print()
        {
            var report = new LocalReport { ReportEmbeddedResource = "ValbeVan.Rpt.Presale.rdlc" };
            // The names "ds" and "dsitems" must match the dataset names inside the report, or
            // rendering fails.
            report.DataSources.Add(new ReportDataSource("ds", new[]
            {
                new { CompanyName, Presale.InvoiceNo, Presale.Customer, Presale.EnteredBy, Presale.EnteredOn, Total = PrintTotal }
            }));
            report.DataSources.Add(new ReportDataSource("dsitems", Presale.InvoiceItems.Select(x => new { x.ProductId, x.Quantity, x.DealPrice }).ToList()));

            // PageWidth is in inches; for example, 3 becomes "3in".
            var deviceInfo = "<DeviceInfo>" +
                             "  <OutputFormat>EMF</OutputFormat>" +
                             $"  <PageWidth>{PageWidth}in</PageWidth>" +
                             "  <MarginTop>0.1in</MarginTop>" +
                             "  <MarginLeft>0.1in</MarginLeft>" +
                             "  <MarginRight>0.1in</MarginRight>" +
                             "  <MarginBottom>0.1in</MarginBottom>" +
                             "</DeviceInfo>";
            m_streams = new List<Stream>();
            Warning[] warnings;
            // The "Image" renderer calls CreateStream once per page, so m_streams must already
            // exist here.
            report.Render("Image", deviceInfo, CreateStream, out warnings);
            // Rendering leaves each stream at its end; Metafile reads from the current position,
            // so each stream is rewound first.
            foreach (var stream in m_streams)
                stream.Position = 0;

            var printDoc = new PrintDocument();
            printDoc.PrinterSettings.PrinterName = PrinterName;
            if (!printDoc.PrinterSettings.IsValid)
                throw new Exception("Can't find printer " + PrinterName);
            printDoc.PrintPage += PrintPage;
            m_currentPageIndex = 0;
            printDoc.Print();
            Dispose();
        }

        private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            Stream stream = new MemoryStream();
            m_streams.Add(stream);
            return stream;
        }

        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            // The stream at the current index is one page of the rendered report.
            var pageImage = new Metafile(m_streams[m_currentPageIndex]);
            ev.Graphics.DrawImage(pageImage, ev.PageBounds);
            m_currentPageIndex++;
            // With 2 pages, the first event draws stream 0 and sets the index to 1, so
            // HasMorePages is true. The second event draws stream 1 and sets the index to 2, so
            // HasMorePages is false.
            ev.HasMorePages = m_currentPageIndex < m_streams.Count;
        }

        public void Dispose()
        {
            // The null check lets Dispose run more than once, including after Print has already
            // called it.
            if (m_streams == null) return;
            foreach (var stream in m_streams)
                stream.Close();
            m_streams = null;
        }
    }
}
