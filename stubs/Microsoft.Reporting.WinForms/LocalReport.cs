// Stands in for Microsoft.Reporting.WinForms.LocalReport: no RDLC layout engine here. As the real
// control does, it loads the layout named by ReportEmbeddedResource from the assembly that set it
// and fails with LocalProcessingException when that layout is missing; it then renders the layout
// as plain text: each textbox outside a table, then each table's header row and its detail cells
// (=Fields!X.Value) once per row of the table's dataset. First(Fields!X.Value, "ds") reads the
// first row; any other expression is written as it stands, an image as its size in bytes.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public class LocalReport
    {
        private string reportEmbeddedResource;
        private Assembly resourceAssembly;

        public string ReportEmbeddedResource
        {
            get { return reportEmbeddedResource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                reportEmbeddedResource = value;
                resourceAssembly = Assembly.GetCallingAssembly();
            }
        }

        /// <summary>
        /// Stored only: this stub loads no images by path, while LocalReport uses it to decide
        /// whether external images may be loaded.
        /// </summary>
        public bool EnableExternalImages { get; set; }

        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        /// <summary>
        /// The format is ignored, so every format gives UTF-8 plain text, where LocalReport renders
        /// the named format, such as PDF, Word, Excel or an image.
        /// </summary>
        public byte[] Render(string format)
        {
            return Encoding.UTF8.GetBytes(RenderText());
        }

        /// <summary>
        /// deviceInfo is ignored; LocalReport reads it for output settings such as page size and
        /// margins.
        /// </summary>
        public byte[] Render(string format, string deviceInfo)
        {
            return Render(format);
        }

        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            var bytes = Render(format);
            warnings = new Warning[0];
            // Calls createStream once, with a txt extension and the text/plain type whatever the
            // format, where LocalReport passes the format's own extension and MIME type.
            var stream = createStream(ReportEmbeddedResource ?? "report", "txt", Encoding.UTF8, "text/plain", true);
            stream.Write(bytes, 0, bytes.Length);
        }

        private XElement LoadDefinition()
        {
            var stream = reportEmbeddedResource == null ? null : resourceAssembly.GetManifestResourceStream(reportEmbeddedResource);
            if (stream == null)
            {
                throw new LocalProcessingException(new Exception("The report definition for report '" + reportEmbeddedResource + "' has not been specified"));
            }
            using (stream)
            {
                return XDocument.Load(stream).Root;
            }
        }

        private string RenderText()
        {
            var layout = LoadDefinition();
            var text = new StringBuilder();
            var body = layout.Descendants().First(e => e.Name.LocalName == "Body").Elements().First(e => e.Name.LocalName == "ReportItems");
            foreach (var item in body.Elements())
            {
                if (item.Name.LocalName != "Tablix")
                {
                    text.AppendLine(Value(layout, item, null));
                    continue;
                }
                var dataSet = Child(item, "DataSetName").Value;
                foreach (var row in item.Descendants().Where(e => e.Name.LocalName == "TablixRow"))
                {
                    var cells = row.Descendants().Where(e => e.Name.LocalName == "CellContents").Select(c => c.Elements().First()).ToList();
                    var rows = cells.Any(c => Expression(c).Contains("Fields!")) ? Rows(layout, dataSet).Cast<object>() : new object[] { null };
                    foreach (var data in rows)
                    {
                        text.AppendLine(string.Join(" | ", cells.Select(c => Value(layout, c, data))));
                    }
                }
            }
            return text.ToString();
        }

        private IEnumerable Rows(XElement layout, string dataSet)
        {
            var source = DataSources.FirstOrDefault(s => s.Name == dataSet);
            if (source == null)
            {
                throw new LocalProcessingException(new Exception("A data source instance has not been supplied for the data source '" + dataSet + "'."));
            }
            return source.Value as IEnumerable ?? new[] { source.Value };
        }

        private string Value(XElement layout, XElement item, object row)
        {
            var expression = Expression(item);
            var first = Regex.Match(expression, "^=First\\(Fields!(\\w+)\\.Value, \"(\\w+)\"\\)$");
            var field = Regex.Match(expression, "^=Fields!(\\w+)\\.Value$");
            object value;
            if (first.Success)
            {
                value = Field(layout, first.Groups[2].Value, first.Groups[1].Value, Rows(layout, first.Groups[2].Value).Cast<object>().FirstOrDefault());
            }
            else if (field.Success && row != null)
            {
                value = Field(layout, Child(Ancestor(item, "Tablix"), "DataSetName").Value, field.Groups[1].Value, row);
            }
            else
            {
                return expression;
            }
            var bytes = value as byte[];
            return bytes != null ? "[image " + bytes.Length + " bytes]" : Convert.ToString(value);
        }

        private static object Field(XElement layout, string dataSet, string name, object row)
        {
            var field = layout.Descendants().First(e => e.Name.LocalName == "DataSet" && (string)e.Attribute("Name") == dataSet)
                .Descendants().First(e => e.Name.LocalName == "Field" && (string)e.Attribute("Name") == name);
            var property = row?.GetType().GetProperty(Child(field, "DataField").Value);
            return property?.GetValue(row, null);
        }

        private static string Expression(XElement item)
        {
            return item.Name.LocalName == "Image" ? Child(item, "Value").Value
                : string.Concat(item.Descendants().Where(e => e.Name.LocalName == "TextRun").Select(r => Child(r, "Value").Value));
        }

        private static XElement Child(XElement element, string name) => element.Elements().First(e => e.Name.LocalName == name);

        private static XElement Ancestor(XElement element, string name) => element.Ancestors().First(e => e.Name.LocalName == name);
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

    /// <summary>
    /// Only Message is present; LocalReport's Warning also carries Code, Severity and ObjectName.
    /// </summary>
    public class Warning
    {
        public string Message { get; set; }
    }

    public class ReportViewerException : Exception
    {
        public ReportViewerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public sealed class LocalProcessingException : ReportViewerException
    {
        public LocalProcessingException(Exception innerException) : base("An error occurred during local report processing.", innerException)
        {
        }
    }
}
