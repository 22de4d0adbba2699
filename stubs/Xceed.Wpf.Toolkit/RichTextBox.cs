// Stands in for Xceed.Wpf.Toolkit.RichTextBox: a rich text box whose Text reads and writes the document as plain text.
using System.Windows.Documents;

namespace Xceed.Wpf.Toolkit
{
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
        public string Text
        {
            get
            {
                var text = new TextRange(Document.ContentStart, Document.ContentEnd).Text;
                return text.EndsWith("\r\n") ? text.Substring(0, text.Length - 2) : text;
            }
            set { Document = new FlowDocument(new Paragraph(new Run(value))); }
        }
    }
}
