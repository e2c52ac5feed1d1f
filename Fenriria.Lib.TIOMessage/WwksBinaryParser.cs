/*
 * Converts between a fixed-width text wire format and XML, using a definition XML document that a
 * parser loads once. Each top-level definition element gives a message name, a one-character label
 * and child field elements with name, type and length. ToXML reads the label, then BinaryToXml
 * walks the fields to build a WaWi root holding one message element. ToBinary takes such a WaWi
 * document, matches its message by name and has XmlToBinary write the fields in definition order.
 * List fields recurse through Record child elements, and DMsg/DCmd messages count the NUL
 * terminator in their VarString lengths on both sides.
 */
using Fenriria.Lib.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Fenriria.Lib.TIOMessage.Properties;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// An instance holds only the definition document; each conversion reads m_Xml without changing
    /// it and builds its own readers and documents.
    /// </summary>
    public class WwksBinaryParser
    {
        /// <summary>
        /// XML-Document.
        /// </summary>
        private XmlDocument m_Xml;

        /// <summary>
        /// Instances come only from CreateFromString, which loads the definition before returning,
        /// so m_Xml is set on every parser a caller can hold.
        /// </summary>
        private WwksBinaryParser()
        {
        }

        /// <summary>
        /// Create a WwksBinaryParser from the specified format.
        /// </summary>
        /// <param name="format">Format.</param>
        /// <returns>Parser.</returns>
        public static WwksBinaryParser CreateFromFormat(WwksBinaryFormat format)
        {
            // The default branch covers WWKS115 and any other enum value, including an undefined
            // value cast to the enum.
            switch (format)
            {
                case WwksBinaryFormat.WWKS114sDefinition:
                    return CreateFromString(Resources.WWKS114sDefinition);
                case WwksBinaryFormat.WWKS114sIntDefinition:
                    return CreateFromString(Resources.WWKS114sIntDefinition);
                case WwksBinaryFormat.Aura2009Definition:
                    return CreateFromString(Resources.AuraDefinition);
                case WwksBinaryFormat.Aura2015Definition:
                    return CreateFromString(Resources.AuraDefinition15);
                case WwksBinaryFormat.MedimatDefinition:
                    return CreateFromString(Resources.MedimatDefinition);
                default:
                    return CreateFromString(Resources.WWKS115Definition);
            }
        }

        /// <summary>
        /// Create a  WwksBinaryParser from the specified string.
        /// </summary>
        /// <param name="s">String.</param>
        /// <returns>Parser.</returns>
        public static WwksBinaryParser CreateFromString(string s)
        {
            WwksBinaryParser result = new WwksBinaryParser();
            result.LoadDefinition(s);
            return result;
        }

        /// <summary>
        /// Load the xml document defining the binary structure.
        /// </summary>
        /// <param name="s"></param>
        private void LoadDefinition(string s)
        {
            m_Xml = new XmlDocument();
            // A null resolver keeps LoadXml from fetching external DTDs or entities that the
            // definition might reference.
            m_Xml.XmlResolver = null;
            m_Xml.LoadXml(s);
        }

        /// <summary>
        /// Convert to an xml document from the specified string
        /// using the rules defined in the definition document.
        /// </summary>
        /// <param name="dest">Destination XMLElement to fill.</param>
        /// <param name="def">Definition structure.</param>
        /// <param name="sr">Reader for the binary data.</param>
        private void BinaryToXml(XmlElement dest, XmlElement def, StringReader sr)
        {
            // The cast in this foreach expects every definition child to be an element; a comment
            // or text node here would throw InvalidCastException.
            foreach (XmlElement xmlPath in def.ChildNodes)
            {
                string name = xmlPath.Attributes["name"].Value;
                string type = xmlPath.Attributes["type"].Value;
                int length = System.Convert.ToInt32(xmlPath.Attributes["length"].Value);
                string val = null;
                // An unknown type leaves val null, so no characters are consumed and the next
                // field is read from the same position.
                if ("Integer".Equals(type))
                {
                    val = RetrieveInteger(sr, length).ToString();
                }

                if ("String".Equals(type))
                {
                    val = RetrieveString(sr, length);
                }

                if ("Date".Equals(type))
                {
                    val = RetrieveDate(sr, length);
                }

                if ("VarString".Equals(type))
                {
                    // Inside a List, dest is a Record element, so nested VarStrings get addLength
                    // 0 even within a DMsg or DCmd.
                    val = RetrieveVarString(sr, length, IsDMsgOrDCmd(dest) ? 1 : 0);
                }

                if ("List".Equals(type))
                {
                    // Each Record is parsed with the list's own definition element, so the list's
                    // child fields describe one record. The loop stops early at end of input, so a
                    // count larger than the data yields fewer Records.
                    int count = RetrieveInteger(sr, length);
                    for (int i = 0; i < count && sr.Peek() >= 0; i++)
                    {
                        XmlElement record = dest.OwnerDocument.CreateElement("Record");
                        dest.AppendChild(record);
                        BinaryToXml(record, xmlPath, sr);
                    }
                }

                // Only scalar types set val, so a List field never becomes an attribute; its data
                // lives only in the Record children.
                if (val != null)
                {
                    XmlAttribute attr = dest.OwnerDocument.CreateAttribute(name);
                    attr.Value = val;
                    dest.SetAttributeNode(attr);
                }
            }
        }

        /// <summary>
        /// Get the value of the attribute with the specified name.
        /// </summary>
        /// <param name="source">XmlNode.</param>
        /// <param name="name">Attribute name.</param>
        /// <param name="s">Value.</param>
        /// <returns>If the attribute was found.</returns>
        private bool GetAttributeValue(XmlNode source, string name, out string s)
        {
            // Matching is exact and case-sensitive, and the first attribute with the name wins.
            foreach (XmlAttribute attr in source.Attributes)
            {
                if (string.Equals(name, attr.Name))
                {
                    s = attr.Value;
                    return true;
                }
            }
            s = null;
            return false;
        }

        /// <summary>
        /// Get the inner xml of the child element with the specified name.
        /// </summary>
        /// <param name="source">Parent XmlNode.</param>
        /// <param name="name">Element name.</param>
        /// <param name="s">Value.</param>
        /// <returns>If the child element was found.</returns>
        private bool GetElementValue(XmlNode source, string name, out string s)
        {
            // InnerXml returns markup, so a Buffer child element created by ReadDDialog is written
            // back as XML text.
            foreach (XmlElement child in source.ChildNodes)
            {
                if (string.Equals(name, child.Name))
                {
                    s = child.InnerXml;
                    return true;
                }
            }
            s = null;
            return false;
        }

        /// <summary>
        /// Ensure DDialogWrite content is an XML element instead of an XML string.
        /// </summary>
        /// <param name="elem">Element to analyze.</param>
        private void ReadDDialog(XmlElement elem)
        {
            // For any Mode but 0 the Buffer text is parsed as XML and moved into a Buffer child
            // element, as TIOWaWiDMessage reads it; markup that is not well-formed throws. Mode 0
            // keeps the attribute.
            if (elem.HasAttribute("Mode") && elem.HasAttribute("Buffer"))
            {
                int mode;
                // A non-numeric Mode fails TryParse and leaves the Buffer attribute in place, as
                // Mode 0 does.
                if (int.TryParse(elem.Attributes["Mode"].Value, out mode) && mode != 0)
                {
                    XmlElement buffer = elem.OwnerDocument.CreateElement("Buffer");
                    elem.AppendChild(buffer);
                    buffer.InnerXml = elem.Attributes["Buffer"].Value;
                    elem.RemoveAttribute("Buffer");
                }
            }
        }

        /// <summary>
        /// DMsg and DCmd count the NUL terminator of their VarStrings; writer and reader ask here.
        /// </summary>
        private static bool IsDMsgOrDCmd(XmlNode message)
        {
            // The comparison is case-sensitive; ToXML upper-cases the first letter of the
            // definition name, so a definition named dMsg still produces a DMsg element.
            return message.Name.Equals("DMsg") || message.Name.Equals("DCmd");
        }

        private string RetrieveDate(StringReader sr, int length)
        {
            // The field's digits are read as an integer (0 if not numeric) and passed through the
            // DateTools chain that WriteDate uses, in reverse order.
            return DateTools.DateToDINDate(DateTools.IntToDate(DateTools.ReverseDateToDate(RetrieveInteger(sr, length))));
        }

        private int RetrieveInteger(StringReader sr, int length)
        {
            int result;
            // Empty, non-numeric or out-of-range text yields 0; for example a field of three
            // spaces trims to "" and returns 0.
            result = int.TryParse(RetrieveString(sr, length), out result) ? result : 0;
            return result;
        }

        private string RetrieveString(StringReader sr, int length)
        {
            // The buffer is capped at 1024 characters, and longer fields are read in chunks; a
            // length of 0 skips the loop and returns "".
            char[] buffer = new char[System.Math.Min(length, 1024)];
            StringBuilder sb = new StringBuilder(buffer.Length);
            int remaining = length;
            while (remaining > 0)
            {
                int read = sr.Read(buffer, 0, System.Math.Min(remaining, buffer.Length));
                // Running out of input returns whatever was read so far instead of throwing.
                if (read <= 0)
                {
                    break;
                }

                sb.Append(buffer, 0, read);
                remaining -= read;
            }

            // Trimming spaces and NULs from both ends removes WriteString padding and the
            // VarString terminator, but also strips any such characters that were part of the
            // data.
            return sb.ToString().Trim(new char[] { ' ', '\0' });
        }

        private string RetrieveVarString(StringReader sr, int length, int addLength)
        {
            // Example with length 3 outside DMsg/DCmd: the input "005Hello\0" gives a count of 5,
            // so 6 characters are read and "Hello" remains after trimming. For DMsg the writer
            // emits count 6, and 6 characters are read.
            int stringLength = RetrieveInteger(sr, length);
            // The trailing NUL that WriteVarString appends is read too: a count of 0 is followed by
            // the NUL alone, and for DMsg and DCmd (addLength 1) the count already includes it.
            return RetrieveString(sr, stringLength > 0 ? stringLength + 1 - addLength : 1);
        }

        public string ToBinary(string xml)
        {
            XmlDocument src = new XmlDocument();
            src.XmlResolver = null;
            src.LoadXml(xml);
            // Documents whose root is not WaWi produce null, as does a message name with no
            // matching definition.
            if ("WaWi".Equals(src.DocumentElement.Name))
            {
                string elem = src.DocumentElement.FirstChild.Name;

                foreach (XmlElement xmlPath in m_Xml.DocumentElement.ChildNodes)
                {
                    // The name match here ignores case under the current culture, while ToXML
                    // matches labels exactly.
                    if (elem.Equals(xmlPath.Attributes["name"].Value, System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Output starts with the definition's label, which ToXML later reads back
                        // to pick the definition.
                        StringBuilder dest = new StringBuilder(xmlPath.Attributes["label"].Value);
                        XmlToBinary(dest, xmlPath, src.DocumentElement.FirstChild);
                        return dest.ToString();
                    }
                }
            }
            return null;
        }

        public string ToXML(string s)
        {
            StringReader sr = new StringReader(s);
            // An empty input makes Read return -1, which casts to U+FFFF; no label matches it, so
            // the method returns null.
            string code = ((char)sr.Read()).ToString();
            foreach (XmlElement xmlPath in m_Xml.DocumentElement.ChildNodes)
            {
                string label = xmlPath.Attributes["label"].Value;
                if (code.Equals(label))
                {
                    XmlDocument dest = new XmlDocument();
                    XmlElement root = dest.CreateElement("WaWi");
                    dest.AppendChild(root);
                    string name = xmlPath.Attributes["name"].Value;
                    // For example, the definition name "dMsg" becomes the element name "DMsg".
                    XmlElement elem = dest.CreateElement(char.ToUpper(name[0]) + name.Substring(1));
                    root.AppendChild(elem);
                    BinaryToXml(elem, xmlPath, sr);
                    // Any definition whose name starts with D in either case goes through
                    // ReadDDialog, which acts only when both Mode and Buffer are present.
                    if (name.ToUpper().StartsWith("D"))
                    {
                        ReadDDialog(elem);
                    }

                    StringBuilder strbuf = new StringBuilder();
                    // Utf8Writer makes the XmlWriter see UTF-8 instead of StringWriter's default
                    // UTF-16.
                    using (Utf8Writer writer = new Utf8Writer(strbuf))
                    {
                        using (XmlWriter xwriter = XmlWriter.Create(writer, m_XmlWriterSettings))
                        {
                            dest.Save(xwriter);
                        }
                    }

                    return strbuf.ToString();
                }
            }

            return null;
        }

        private void WriteDate(StringBuilder dest, int length, string s)
        {
            int d = DateTools.DateToInt(DateTools.DINDateToDate(s));
            // Values below 19000000 are written as all zeros. For a six-character field, only the
            // last six digits are kept, so 12345678 becomes 345678.
            if (d < 19000000)
            {
                d = 0;
            }
            else if (length == 6)
            {
                d %= 1000000;
            }

            // PadLeft only widens the value; a result longer than length is written in full.
            dest.Append(DateTools.DateToReverseDate(d).ToString().PadLeft(length, '0'));
        }

        private void WriteInteger(StringBuilder dest, int length, string s)
        {
            // Zeros are padded on the left, then WriteString keeps the leftmost length characters:
            // "7" at length 3 becomes "007", while "12345" becomes "123".
            WriteString(dest, length, s.PadLeft(length, '0'));
        }

        private void WriteString(StringBuilder dest, int length, string s)
        {
            // A null or empty value becomes length spaces; a longer value is cut to length.
            dest.Append(string.IsNullOrEmpty(s) ? new string(' ', length) : s.PadRight(length, ' ').Substring(0, length));
        }

        private void WriteVarString(StringBuilder dest, int length, string s, int addLength)
        {
            // Example: "Hello" with length 3 and addLength 1 writes "006Hello\0", and an empty
            // value writes "000\0". Both match what RetrieveVarString reads.
            WriteInteger(dest, length, string.IsNullOrEmpty(s) ? "0" : (s.Length + addLength).ToString());
            if (!string.IsNullOrEmpty(s))
            {
                dest.Append(s);
            }

            dest.Append('\0');
        }

        /// <summary>
        /// Convert the specified xml element into
        /// a binary using the rules defined in the
        /// specified definition element.
        /// </summary>
        /// <param name="dest">Destination.</param>
        /// <param name="def">Definition structure.</param>
        /// <param name="source">Source.</param>
        private void XmlToBinary(StringBuilder dest, XmlElement def, XmlNode source)
        {
            // The check is made once per call from the source node, so recursive calls for Record
            // children evaluate it as false.
            bool isDMsgOrDCmd = IsDMsgOrDCmd(source);

            foreach (XmlElement xmlPath in def.ChildNodes)
            {
                string name = xmlPath.Attributes["name"].Value;
                string type = xmlPath.Attributes["type"].Value;
                int length = System.Convert.ToInt32(xmlPath.Attributes["length"].Value);
                string s;
                // When a scalar field's attribute is absent, no characters are written for it, so
                // every later field moves left in the output.
                if ("Integer".Equals(type) && GetAttributeValue(source, name, out s))
                {
                    WriteInteger(dest, length, s);
                }

                if ("String".Equals(type) && GetAttributeValue(source, name, out s))
                {
                    WriteString(dest, length, s);
                }

                if ("Date".Equals(type) && GetAttributeValue(source, name, out s))
                {
                    WriteDate(dest, length, s);
                }

                if ("VarString".Equals(type))
                {
                    // An attribute takes precedence over a child element with the same name.
                    if (GetAttributeValue(source, name, out s) || GetElementValue(source, name, out s))
                    {
                        WriteVarString(dest, length, s, (isDMsgOrDCmd ? 1 : 0));
                    }
                }

                if ("List".Equals(type))
                {
                    // Only child elements named Record are counted and written; any other children
                    // are ignored.
                    List<XmlElement> children =
                        (from XmlElement child in source.ChildNodes
                         where "Record".Equals(child.Name)
                         select child).ToList<XmlElement>();
                    WriteInteger(dest, length, children.Count.ToString());
                    foreach (XmlElement child in children)
                    {
                        XmlToBinary(dest, xmlPath, child);
                    }
                }
            }
        }

        /// <summary>
        /// ToXML output is a single line with no XML declaration, starting directly at the WaWi
        /// element.
        /// </summary>
        private static XmlWriterSettings m_XmlWriterSettings = new XmlWriterSettings()
        {
            Encoding = Encoding.UTF8,
            Indent = false,
            NewLineHandling = NewLineHandling.None,
            OmitXmlDeclaration = true
        };

        /// <summary>
        /// The only change from StringWriter is the Encoding it reports; text still accumulates in
        /// the given StringBuilder.
        /// </summary>
        private class Utf8Writer : StringWriter
        {
            public Utf8Writer(StringBuilder sb)
              : base(sb)
            {
            }

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }
}
