/*
 * Empty TransSys status query, adding nothing to TIOTransSysCommon's fields.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRootAttribute("TIOTransSysStatusQuery")]
    public class TIOTransSysStatusQuery : TIOTransSysCommon
    {
        public TIOTransSysStatusQuery()
        {
        }        
    }
}
