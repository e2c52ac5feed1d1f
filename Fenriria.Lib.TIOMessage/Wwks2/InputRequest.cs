using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// InputRequest class.
    /// </summary>
    public class InputRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the IsNewDelivery.
        /// </summary>
        [XmlAttribute]
        public string IsNewDelivery
        {
            // Left out of the XML when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a indicator to group the following article container of equal IDs together.
        /// </summary>
        [XmlAttribute]
        public string SetPickingIndicator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Article.
        /// </summary>
        [XmlElement]
        public Article Article
        {
            // Holds a single Article, while InputResponse and InputMessage hold lists.
            get;
            set;
        }
    }
}
