/*
 * Extends the MedPort response with an OutputLinkId written as an XML attribute; all other fields
 * come from the base response.
 */
using System.Xml.Serialization;
using System.Xml;
using Fenriria.Lib.TIOMessage.Core;

namespace Fenriria.Lib.TIOMessage
{
	[XmlRoot("TIOSysManMedPortOutputResponse")]
    public class TIOSysManMedPortOutputResponse : TIOSysManMedPortResponse
	{
        public TIOSysManMedPortOutputResponse()
        {
		}

        [XmlAttribute("OutputLinkId")]
        public int OutputLinkId { get; set; }
	}
}
