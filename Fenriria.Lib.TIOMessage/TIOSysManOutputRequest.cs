/*
 * Adds nothing to TIOSysManOutputCommon beyond its own XML root name.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManOutputRequest")]
    public class TIOSysManOutputRequest : TIOSysManOutputCommon
    {
        public TIOSysManOutputRequest()
        {
        }
    }
}
