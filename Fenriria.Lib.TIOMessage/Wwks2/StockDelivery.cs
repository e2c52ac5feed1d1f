using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StockDelivery class.
    /// </summary>
    public class StockDelivery
    {
        /// <summary>
        /// Gets or sets the DeliveryNumber.
        /// </summary>
        [XmlAttribute]
        public string DeliveryNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Article.
        /// </summary>
        [XmlElement]
        public List<Article> Article
        {
            // Repeated Article elements inside each StockDelivery, none when null.
            get;
            set;
        }
    }
}
