// Stands in for Microsoft.Reporting.WinForms.LocalReport: no RDLC layout engine here, so a report
// renders as plain text, one line per row of each data source.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public class LocalReport
    {
        public string ReportEmbeddedResource { get; set; }

        public bool EnableExternalImages { get; set; }

        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        public byte[] Render(string format)
        {
            return Encoding.UTF8.GetBytes(RenderText(format));
        }

        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            warnings = new Warning[0];
            var stream = createStream(ReportEmbeddedResource ?? "report", "txt", Encoding.UTF8, "text/plain", true);
            var bytes = Render(format);
            stream.Write(bytes, 0, bytes.Length);
        }

        private string RenderText(string format)
        {
            var text = new StringBuilder();
            text.AppendLine(ReportEmbeddedResource);
            foreach (var source in DataSources)
            {
                text.AppendLine("[" + source.Name + "]");
                var rows = source.Value as IEnumerable ?? new[] { source.Value };
                foreach (var row in rows)
                {
                    if (row == null) continue;
                    var values = row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.GetIndexParameters().Length == 0)
                        .Select(p => p.Name + "=" + Convert.ToString(p.GetValue(row, null)));
                    text.AppendLine(string.Join("; ", values));
                }
            }
            return text.ToString();
        }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class Warning
    {
        public string Message { get; set; }
    }
}
