/*
 * Status reply that reuses TIOTransSysStatusCommon's fields under its own XML root name.
 */
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRootAttribute("TIOTransSysStatusResponse")]
    public class TIOTransSysStatusResponse : TIOTransSysStatusCommon
    {        
        
    }
}
