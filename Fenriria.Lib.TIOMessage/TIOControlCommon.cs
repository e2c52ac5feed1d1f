/*
 * Adds an error code and an error text, both written as XML attributes, to the machine-level
 * prolog message.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOPrologControlCommon")]
    public class TIOPrologControlCommon : TIOPrologMachineCommon
    {
        [XmlAttribute("ErrorCode")]
        public int ErrorCode { get; set; }
        [XmlAttribute("ErrorText")]
        public string ErrorText { get; set; }
    }
}
