/*
 * Empty TransSys configuration query with no fields beyond those inherited from TIOTransSysCommon.
 */
using Fenriria.Lib.TIOMessage.Core;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRootAttribute("TIOTransSysConfigQuery")]
    public class TIOTransSysConfigQuery : TIOTransSysCommon
    {
        public TIOTransSysConfigQuery()
        {
        }      
    }
}
