/*
 * A StringWriter that reports UTF-8 instead of UTF-16, so that writers such as XmlWriter declare
 * utf-8 in the text they build.
 */
using System.IO;
using System.Text;

namespace WelreMex.Common
{
#pragma warning disable CA1710 //CA1710: Rename type name StringWriter to end in 'Collection'
    public class Utf8Writer : StringWriter
#pragma warning restore CA1710
    {
        public Utf8Writer(StringBuilder sb) : base(sb)
        {
        }

        public override Encoding Encoding => Encoding.UTF8;
    }
}
