/*
 * Extends the MedPort response with a MeasuredHeight that is excluded from XML and exists only in
 * memory.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
	[XmlRoot("TIOSysManMedPortInputResponse")]
    public class TIOSysManMedPortInputResponse : TIOSysManMedPortResponse
	{
        public TIOSysManMedPortInputResponse()
        {
		}

		[XmlIgnore]
		public int MeasuredHeight { get; set; }
	}
}
