/*
 * Base for prolog messages, with prolog and machine numbers as attributes.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManPrologCommon")]
    public class TIOSysManPrologCommon : TIOSysManMessage
    {
        public TIOSysManPrologCommon()
        {
        }

        [XmlAttribute("PrologNumber")]
        public int PrologNumber { get; set; }

        /// <summary>
        /// An XmlAttribute with no name takes the property name, MachineNumber.
        /// </summary>
        [XmlAttribute]
        public int MachineNumber { get; set; }
    }
}
