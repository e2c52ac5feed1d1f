/*
 * Adds the machine number, written as an XML attribute, to prolog messages.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOPrologMachineCommon")]
    public class TIOPrologMachineCommon : TIOPrologCommon
    {
        [XmlAttribute]
        public int MachineNumber { get; set; }
    }
}
