using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StockInfoMessage class.
    /// </summary>
    public class StockInfoMessageSmallSet : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the Article.
        /// </summary>
        [XmlElement]
        public Article[] Article
        {
            // Repeated Article elements. StockInfoMessage adds nothing to this set.
            get;
            set;
        }
    }

    /// <summary>
    /// StockInfoMessage class.
    /// </summary>
    public class StockInfoMessage : StockInfoMessageSmallSet
    {

    }
}
