/*
 * Root of the prolog message family: it is registered for serialization inside the XML wrapper
 * element and adds an ID and a prolog number as XML attributes.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOPrologCommon")]
    [TIOMessageSerialize(TIOMessageOuterRootName.XML, RemoveEncoding = true, RemoveNamespace = true)]
    public class TIOPrologCommon : TIOMessage
    {
        [XmlAttribute("ID")]
        public int ID { get; set; }
        [XmlAttribute("PrologNumber")]
        public int PrologNumber { get; set; }
    }
}
