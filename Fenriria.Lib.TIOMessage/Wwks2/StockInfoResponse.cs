using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StockInfoResponse class.
    /// </summary>
    public class StockInfoResponseSmallSet : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the Article.
        /// </summary>
        [XmlElement]
        public Article[] Article
        {
            // Repeated Article elements. StockInfoResponse adds nothing to this set.
            get;
            set;
        }
    }

    /// <summary>
    /// StockInfoResponse class.
    /// </summary>
    public class StockInfoResponse : StockInfoResponseSmallSet
    {
    }
}
