/*
 * Reply to a stock change request. It carries OrderNumber, Result and Reason as plain XML
 * attributes under the TIOSysManStockChangeResponse root.
 */
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManStockChangeResponse")]
    public class TIOSysManStockChangeResponse : TIOSysManMessage
    {        
        /// <summary>
        /// Constructor
        /// Set all properties to initial values
        /// </summary>
        public TIOSysManStockChangeResponse()
            : base()
        {
        }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        /// <summary>
        /// XmlSerializer writes this enum directly as its member name; unlike other enums in this
        /// library, it does not go through an EnumConverter proxy.
        /// </summary>
        [XmlAttribute("Result")]
        public IOSysManStockChangeResult Result { get; set; }

        [XmlAttribute("Reason")]
        public string Reason { get; set; }
    }
}
