/*
 * Prints a list of loyalty codes as large sheets on the default printer. The constructor keeps the
 * list, and Print builds the LoyaltyCodes report from it through GetData, which packs the codes
 * ten to a row into LoyaltyCodeData records. Export renders each page to an EMF temp file via
 * CreateStream. PrintReciept and PrintPage then replay those streams page by page, sharing
 * m_currentPageIndex as the cursor. Dispose closes the streams after printing or after any
 * failure.
 */
#region

using Microsoft.Reporting.WinForms;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using Warning = Microsoft.Reporting.WinForms.Warning;

#endregion

namespace ValbeVan
{
    public class LoyaltyDocument : IDisposable
    {
        /// <summary>
        /// Cursor for PrintPage over m_streams; it starts at 0 for each run.
        /// </summary>
        private int m_currentPageIndex;
        private IList<Stream> m_streams;
        /// <summary>
        /// The list given to the constructor; an empty list makes Print throw.
        /// </summary>
        private List<LoyaltyCode> Codes;

        public LoyaltyDocument(List<LoyaltyCode> codes)
        {
            Codes = codes;
        }

        /// <summary>
        /// Returns true once printing has been sent; any exception is rethrown after the streams
        /// are closed.
        /// </summary>
        public bool Print()
        {
            try
            {
                var report = new LocalReport {ReportEmbeddedResource = "ValbeVan.Rpt.LoyaltyCodes.rdlc"};
                if (Codes.Count() > 0)
                {
                    report.DataSources.Add(new ReportDataSource("ds", GetData(Codes)));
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
            // Each rendered page is 8.5 by 11.6 inches with 0.2 inch margins on every side.
            deviceInfo = "<DeviceInfo>"+
                         "  <OutputFormat>EMF</OutputFormat>" +
                         "  <PageWidth>8.5in</PageWidth>" +
                         "  <PageHeight>11.6in</PageHeight>" +
                         "  <MarginTop>0.2in</MarginTop>" +
                         "  <MarginLeft>0.2in</MarginLeft>" +
                         "  <MarginRight>0.2in</MarginRight>" +
                         "  <MarginBottom>0.2in</MarginBottom>" +
                         "</DeviceInfo>";
            m_streams = new List<Stream>();

            Warning[] warnings;
            // Render calls CreateStream once per page, so m_streams holds the pages in render
            // order.
            report.Render("Image", deviceInfo, CreateStream, out warnings);
            // The streams are rewound so each Metafile reads its page from the beginning.
            foreach (var stream in m_streams)
                stream.Position = 0;
        }

        private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType,
            bool willSeek)
        {
            // Each file name has a timestamp down to ten-thousandths of a second and the page
            // index, in a tmp folder under the app directory. The folder must exist, or FileMode.Create throws.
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
            // No printer name is set, so the settings name the system default printer, and the
            // check fails when there is no usable default.
            PrintDocument printDoc = new PrintDocument();
            if (!printDoc.PrinterSettings.IsValid)
            {
                throw new Exception("Can't find printer " + printDoc.PrinterSettings.PrinterName);
            }
            printDoc.PrintPage += PrintPage;
            m_currentPageIndex = 0;
            printDoc.Print();
        }

        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            // Each call draws the current page over the full page bounds and advances the cursor.
            // HasMorePages stays true until the last stream has been drawn.
            Metafile pageImage = new Metafile(m_streams[m_currentPageIndex]);
            ev.Graphics.DrawImage(pageImage, ev.PageBounds);
            m_currentPageIndex++;
            ev.HasMorePages = (m_currentPageIndex < m_streams.Count);
        }

        /// <summary>
        /// Turns the flat list into rows of ten codes, Code0 to Code9, with one LoyaltyCodeData per
        /// row of the report data.
        /// </summary>
        private IEnumerable<LoyaltyCodeData> GetData(List<LoyaltyCode> codes)
        {
            var data = new List<LoyaltyCodeData>();

            // Rounds up so a partial last row is kept: 23 codes give Ceiling(2.3) = 3 rows.
            var len = (int)Math.Ceiling(codes.Count() / 10.00);

            for (var i = 0; i < len; i++)
            {
                var holder = new LoyaltyCodeData();
                try
                {
                    // Row i takes codes i*10 through i*10+9. In the last row, indices past the end
                    // throw, and the empty catch leaves that slot at its default. With 23 codes,
                    // row 2 fills Code0 to Code2 from indices 20 to 22 and leaves Code3 to Code9
                    // unset.
                    holder.Code0 = codes[i * 10].Code;
                }
                catch { }
                try
                {
                    holder.Code1 = codes[(i * 10) + 1].Code;
                }
                catch { }
                try
                {
                    holder.Code2 = codes[(i * 10) + 2].Code;
                }
                catch { }
                try
                {
                    holder.Code3 = codes[(i * 10) + 3].Code;
                }
                catch { }
                try
                {
                    holder.Code4 = codes[(i * 10) + 4].Code;
                }
                catch { }
                try
                {
                    holder.Code5 = codes[(i * 10) + 5].Code;
                }
                catch { }
                try
                {
                    holder.Code6 = codes[(i * 10) + 6].Code;
                }
                catch { }
                try
                {
                    holder.Code7 = codes[(i * 10) + 7].Code;
                }
                catch { }
                try
                {
                    holder.Code8 = codes[(i * 10) + 8].Code;
                }
                catch { }
                try
                {
                    holder.Code9 = codes[(i * 10) + 9].Code;
                }
                catch { }
                data.Add(holder);
            }
            return data;
        }

        public void Dispose()
        {
            // Nothing happens when there are no streams, such as after an earlier Dispose.
            if (m_streams != null)
            {
                foreach (Stream stream in m_streams)
                    stream.Close();
                m_streams = null;
            }
        }
    }
}
