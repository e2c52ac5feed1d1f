using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StockLocationInfoRequest class.
    /// </summary>
    public class StockLocationInfoRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Carries only the routing and base attributes.
        /// </summary>
        public StockLocationInfoRequest()
        {
        }
    }

    /// <summary>
    /// StockLocationInfoResponse class.
    /// </summary>
    public class StockLocationInfoResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the Stock Location.
        /// </summary>
        [XmlElement]
        public StockLocation[] StockLocation
        {
            // Each location becomes a separate StockLocation element, none when null.
            get;
            set;
        }
    }
}
