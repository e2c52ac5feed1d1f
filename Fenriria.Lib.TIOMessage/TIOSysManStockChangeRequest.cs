using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Lock request for a stock change; a TIOSysManStockChangeResponse with the same OrderNumber
    /// answers it.
    /// </summary>
    [XmlRoot("TIOSysManStockChangeRequest")]
    public class TIOSysManStockChangeRequest : TIOSysManMessage
    {
        /// <summary>
        /// Constructor
        /// Set all properties to initial values
        /// </summary>
        public TIOSysManStockChangeRequest()
            : base()
        {
        }

        /// <summary>
        /// Used to pair this request with the TIOSysManStockChangeResponse that carries the same
        /// number.
        /// </summary>
        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        /// <summary>
        /// The Stock data member that should be changed
        /// E.g. Quote. Must match the property of
        /// TIOSysManStockChangeMessage
        /// </summary>
        [XmlAttribute("Property")]
        public string Property { get; set; }

        /// <summary>
        /// The ID of the stock property. Must match the
        /// property of TIOSysManStockChangeMessage
        /// </summary>
        [XmlAttribute("ID")]
        public int ID { get; set; }
        
        /// <summary>
        /// The new value of the Stock property.
        /// Must match the Property type of TIOSysManStockChangeMessage
        /// </summary>
        [XmlAttribute("NewValue")]
        public string NewValue { get; set; }

    }
}
