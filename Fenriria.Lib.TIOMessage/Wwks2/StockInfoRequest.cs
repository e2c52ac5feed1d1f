using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StockInfoRequest class.
    /// </summary>
    public class StockInfoRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets a value indicating whether to include packs.
        /// </summary>
        [XmlAttribute]
        public string IncludePacks
        {
            // Flags are strings, sent verbatim and omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include article details.
        /// </summary>
        [XmlAttribute]
        public string IncludeArticleDetails
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Criteria.
        /// </summary>
        [XmlElement]
        public Criteria[] Criteria
        {
            // Repeated Criteria elements, none when null.
            get;
            set;
        }
    }
}
