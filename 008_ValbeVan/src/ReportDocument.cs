/*
 * Renders an embedded RDLC report, built from a list of ReportData rows plus the application
 * config, either to a file or to a printer. GetLocalReport assembles the report and its three data
 * sources. Export renders it in the format chosen by Action and writes the bytes to a path. Print
 * first has export render each page as an EMF image into a temporary file through CreateStream,
 * then print hands those pages one by one to PrintPage. m_streams and m_currentPageIndex carry the
 * pages between these steps, and Dispose closes the streams afterwards.
 */
using Microsoft.Reporting.WinForms;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;

namespace ValbeVan
{
    /// <summary>
    /// ReportDocument class.
    /// Encapsulates the Reporting controls.
    /// </summary>
    public class ReportDocument : IDisposable
    {
        /// <summary>
        /// Index of the next page stream PrintPage will draw; it is set to 0 before each print run.
        /// </summary>
        private int m_currentPageIndex;
        /// <summary>
        /// One stream per rendered page, filled by CreateStream during export; it is null before
        /// export and after Dispose.
        /// </summary>
        private IList<Stream> m_streams;

        /// <summary>
        /// Picks the output format for Export only; Print ignores it.
        /// </summary>
        public PrintMode Action;
        /// <summary>
        /// Thermal selects the width-only page layout and a named printer; any other value uses the
        /// sized sheet layouts.
        /// </summary>
        public PrintSize Size { get; set; }
        /// <summary>
        /// Chooses between the two sheet layouts in export, and sets landscape on the printer in
        /// print.
        /// </summary>
        public PrintOrientations Orientation = PrintOrientations.Landscape;
        /// <summary>
        /// Page width in centimetres, read only when Size is Thermal.
        /// </summary>
        public short PageWidth { get; set; }
        /// <summary>
        /// Used only when Size is Thermal; otherwise the default printer prints.
        /// </summary>
        public string PrinterName { get; set; }
        /// <summary>
        /// Replaces the configured company name only when Config.EnableWSCompany is set and this
        /// value is not empty.
        /// </summary>
        public string PreferredCompanyName { get; set; }

        private readonly string RDLCName;
        private readonly List<ReportData> ReportData;
        /// <summary>
        /// Configuration read once in the constructor; it supplies the logo and is passed to the
        /// report as dsMeta.
        /// </summary>
        private readonly AppConfig Config;

        public ReportDocument(string rdlcName, IEnumerable<ReportData> reportData)
        {
            // Size starts as A4, so export and print use the sheet layouts unless a caller sets
            // Thermal.
            Size = PrintSize.A4;

            RDLCName = rdlcName;
            Config = Shared.GetAppConfig();
            ReportData = reportData.ToList();

            // The logo is copied only onto the first row; with no rows, nothing is set.
            if (Config.Logo != null && ReportData.Count > 0)
            {
                ReportData.First().Logo = Config.Logo.ToArray();
            }
        }

        // setup the Microsoft reporting displays.

        public LocalReport GetLocalReport()
        {
            // RDLCName may be given with or without the extension: both "Invoice" and
            // "Invoice.rdlc" resolve to the embedded resource ValbeVan.Rpt.Invoice.rdlc.
            LocalReport Report = new LocalReport
            {
                ReportEmbeddedResource = string.Format("ValbeVan.Rpt.{0}.rdlc", RDLCName.Replace(".rdlc", string.Empty)),
                EnableExternalImages = true
            };

            // The override writes into this instance's Config object, so the new CompanyName
            // reaches the report through dsMeta and stays for later calls on the same object.
            if (Config.EnableWSCompany)
            {
                if (!string.IsNullOrEmpty(PreferredCompanyName))
                {
                    Config.CompanyName = PreferredCompanyName;
                }
            }

            // The RDLC binds to these names; dsReport and dsFilters share the same row list, and
            // dsMeta is a one-item list wrapping the config.
            Report.DataSources.Add(new ReportDataSource("dsReport", ReportData));
            Report.DataSources.Add(new ReportDataSource("dsMeta", new List<AppConfig>() { Config }));
            Report.DataSources.Add(new ReportDataSource("dsFilters", ReportData));

            return Report;
        }

        // export model data and then print.

        public bool Print()
        {
            try
            {
                if (ReportData != null)
                {
                    // Rendering must come first because print reads the page streams that export
                    // fills; the index is reset so printing starts at the first page.
                    export(GetLocalReport());
                    m_currentPageIndex = 0;
                    print();

                    // Dispose also runs in finally; that second call does nothing, since the first
                    // sets m_streams to null.
                    Dispose();

                    return true;
                }

                throw new Exception("An empty report cannot be printed!");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Dispose();
            }
        }

        // Export model data and then export as PDF, Excel, Word and other extensions.

        public bool Export(string path)
        {
            try
            {
                if (ReportData != null)
                {
                    var Report = GetLocalReport();

                    string mimeType = string.Empty;
                    byte[] bytes = null;

                    // Any Action other than the four listed cases renders PDF.
                    switch (Action)
                    {
                        case PrintMode.PrintWord:
                            bytes = Report.Render("WORD");
                            break;

                        case PrintMode.PrintExcel:
                            bytes = Report.Render("EXCEL");
                            break;

                        case PrintMode.PrintImagePNG:
                            // For the IMAGE renderer, the device info XML picks the image format.
                            bytes = Report.Render("IMAGE", "<DeviceInfo><OutputFormat>PNG</OutputFormat></DeviceInfo>");
                            break;

                        case PrintMode.PrintImageJPEG:
                            bytes = Report.Render("IMAGE", "<DeviceInfo><OutputFormat>JPEG</OutputFormat></DeviceInfo>");
                            break;

                        default:
                            bytes = Report.Render("PDF");
                            break;
                    }

                    // File.Create replaces an existing file at path, and the whole rendered byte
                    // array is written in one call.
                    using (FileStream stream = File.Create(path))
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }

                    return true;
                }

                throw new Exception("An empty report cannot be exported!");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// Export the report to the format required.
        /// </summary>
        /// <param name="report">The local report to render.</param>
        private void export(LocalReport report)
        {
            string deviceInfo = string.Empty;

            // get the page width, which normally comes as printer preferences.
            //
            // note, if both thermal printer and local printer will be used,
            // the developer should perform some checkings to temporary store
            // the values from the printer preferences.

            if (Size == PrintSize.Thermal)
            {
                // Thermal paper is laid out by width alone, in centimetres, with no margins and no
                // page height; for example, PageWidth 8 gives <PageWidth>8cm</PageWidth>.
                deviceInfo = "<DeviceInfo>" +
                             "  <OutputFormat>EMF</OutputFormat>" +
                             "  <PageWidth>" + PageWidth.ToString() + "cm</PageWidth>" +
                             "  <MarginTop>0.0mm</MarginTop>" +
                             "  <MarginLeft>0.0mm</MarginLeft>" +
                             "  <MarginRight>0.0mm</MarginRight>" +
                             "  <MarginBottom>0.0mm</MarginBottom>" +
                             "</DeviceInfo>";
            }
            else
            {
                // Sheet pages are 11.6 by 8.5 inches with 0.3 inch margins; width and height swap
                // between landscape and portrait.
                if (Orientation == PrintOrientations.Landscape)
                {
                    deviceInfo = "<DeviceInfo>" +
                                    "  <OutputFormat>EMF</OutputFormat>" +
                                    "  <PageWidth>11.6in</PageWidth>" +
                                    "  <PageHeight>8.5in</PageHeight>" +
                                    "  <MarginTop>0.3in</MarginTop>" +
                                    "  <MarginLeft>0.3in</MarginLeft>" +
                                    "  <MarginRight>0.3in</MarginRight>" +
                                    "  <MarginBottom>0.3in</MarginBottom>" +
                                    "</DeviceInfo>";
                }
                else
                {
                    deviceInfo = "<DeviceInfo>" +
                                    "  <OutputFormat>EMF</OutputFormat>" +
                                    "  <PageWidth>8.5in</PageWidth>" +
                                    "  <PageHeight>11.6in</PageHeight>" +
                                    "  <MarginTop>0.3in</MarginTop>" +
                                    "  <MarginLeft>0.3in</MarginLeft>" +
                                    "  <MarginRight>0.3in</MarginRight>" +
                                    "  <MarginBottom>0.3in</MarginBottom>" +
                                    "</DeviceInfo>";
                }
            }

            // The list is created before rendering because CreateStream appends to it and uses its
            // Count to number each page file.
            m_streams = new List<Stream>();

            Warning[] warnings;

            // The renderer calls CreateStream for each stream it needs, so after this call
            // m_streams holds the EMF pages in order; the warnings are not inspected.
            report.Render("Image", deviceInfo, CreateStream, out warnings);

            foreach (Stream stream in m_streams)
            {
                // Writing leaves each stream at its end; rewinding lets PrintPage read every
                // metafile from the start.
                stream.Position = 0;
            }
        }

        private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            // Each page goes to a file under the application's tmp folder, which must already
            // exist or FileStream throws; the name is built from the current time down to
            // ten-thousandths of a second followed by the page's index.
            Stream stream = new FileStream(string.Format("{0}tmp\\{1}_{2}.{3}", AppDomain.CurrentDomain.BaseDirectory, DateTime.Now.ToString("yyMMddHHmmssffff"), m_streams.Count, fileNameExtension), FileMode.Create);

            // Adding after the name is built gives the first page index 0, the next 1, and so on;
            // the list also keeps the stream for PrintPage and Dispose.
            m_streams.Add(stream);

            return stream;
        }

        /// <summary>
        /// Print the report.
        /// </summary>

        private void print()
        {
            // Stops print when export has not filled m_streams, or when Dispose has already
            // cleared it.
            if (m_streams == null || m_streams.Count == 0)
            {
                throw new Exception("Error: no stream to print.");
            }

            var Document = new PrintDocument();

            // setup printer, print paper size (A4 or thermal)

            if (Size == PrintSize.Thermal)
            {
                // Only thermal output names a printer; otherwise PrintDocument keeps the system
                // default printer.
                Document.PrinterSettings.PrinterName = PrinterName;
            }

            // The check runs against the printer that will print: the thermal printer when one
            // was named above, else the default printer.
            if (!Document.PrinterSettings.IsValid)
            {
                throw new Exception("Can't find printer " + Document.PrinterSettings.PrinterName);
            }

            // Document.Print raises PrintPage once per page until the handler sets HasMorePages to
            // false.
            Document.PrintPage += new PrintPageEventHandler(PrintPage);

            // document setups

            Document.PrinterSettings.Duplex = System.Drawing.Printing.Duplex.Vertical;
            // Only landscape is set explicitly, for thermal output too; for portrait the printer's
            // default orientation is left as it is.
            if (Orientation == PrintOrientations.Landscape)
            {
                Document.DefaultPageSettings.Landscape = true;
            }

            // print

            m_currentPageIndex = 0;
            Document.Print();
        }

        /// <summary>
        /// Publish context to be used in printing.
        /// </summary>
        /// <param name="sender">This object.</param>
        /// <param name="ev">The context for printing like Graphics, paper size, margin bounds, etc.</param>

        // print the temporary memory
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            // The current stream holds one rendered EMF page, which is loaded as a Metafile image.
            var Image = new Metafile(m_streams[m_currentPageIndex]);

            // Drawing into PageBounds stretches the page over the whole sheet; the margins are
            // already part of the image rendered in export.
            ev.Graphics.DrawImage(Image, ev.PageBounds);

            m_currentPageIndex++;
            // With three streams, the third call moves the index to 3, and 3 < 3 is false, so
            // printing stops after three pages.
            ev.HasMorePages = m_currentPageIndex < m_streams.Count;
        }

        public void Dispose()
        {
            // Closing releases the page files but does not delete them; setting the list to null
            // makes repeated calls do nothing and makes print refuse to run until export runs
            // again.
            if (m_streams != null)
            {
                foreach (Stream stream in m_streams)
                {
                    stream.Close();
                }

                m_streams = null;
            }
        }
    }
}
