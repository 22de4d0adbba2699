/*
 * StringWriter that reports UTF-8, so an XmlWriter writing to it declares encoding="utf-8" instead
 * of the StringWriter default, UTF-16.
 */
using System.Text;
using System.IO;

namespace CALVONOR.ECRPlugin
{
    public class Utf8StringWriter: StringWriter
    {
        public Utf8StringWriter(StringBuilder sb) : base(sb)
        {
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
