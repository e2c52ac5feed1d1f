using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// ArticleMasterSetRequest class.
    /// </summary>
    public class ArticleMasterSetRequestSmallSet : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the Article.
        /// </summary>
        [XmlElement]
        public Article[] Article
        {
            // Repeated Article elements with no wrapper, none when null.
            get;
            set;
        }
    }
    /// <summary>
    /// ArticleMasterSetRequest class.
    /// </summary>
    public class ArticleMasterSetRequest : ArticleMasterSetRequestSmallSet
    {
        /// <summary>
        /// Adds no members to the small set.
        /// </summary>
        public ArticleMasterSetRequest()
            : base()
        {
        }
    }

    /// <summary>
    /// ArticleMasterSetResponse class.
    /// </summary>
    public class ArticleMasterSetResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the SetResult.
        /// </summary>
        [XmlElement]
        public SetResult SetResult
        {
            // The SetResult element is omitted when null.
            get;
            set;
        }
    }

    /// <summary>
    /// StockDeliverySetRequest class.
    /// </summary>
    public class StockDeliverySetRequestSmallSet : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the StockDelivery.
        /// </summary>
        [XmlElement]
        public StockDelivery[] StockDelivery
        {
            // Repeated StockDelivery elements, none when null.
            get;
            set;
        }
    }
    public class StockDeliverySetRequest : StockDeliverySetRequestSmallSet
    {
        /// <summary>
        /// Adds no members to the small set.
        /// </summary>
        public StockDeliverySetRequest()
            : base()
        {
        }
    }

    /// <summary>
    /// StockDeliverySetResponse class.
    /// </summary>
    public class StockDeliverySetResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the SetResult.
        /// </summary>
        [XmlElement]
        public SetResult SetResult
        {
            // The SetResult element is omitted when null.
            get;
            set;
        }
    }
}
