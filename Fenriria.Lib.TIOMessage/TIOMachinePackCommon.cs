/*
 * Extends the machine-level prolog message with a pack ID and a GUID string, both serialized as
 * XML attributes.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOPrologMachinePackCommon")]
    public class TIOPrologMachinePackCommon : TIOPrologMachineCommon
    {
        [XmlAttribute]
        public int PrologPackID { get; set; }

        [XmlAttribute("GUID")]
        public string GUID { get; set; }
    }
}
