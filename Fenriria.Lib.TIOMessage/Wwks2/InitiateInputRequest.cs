using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// InitiateInputRequest class.
    /// </summary>
    public class InitiateInputRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the IsNewDelivery.
        /// </summary>
        [XmlAttribute]
        public string IsNewDelivery
        {
            // String attributes are written verbatim and left out when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets asks if for grouping.
        /// </summary>
        [XmlAttribute]
        public string SetPickingIndicator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Details.
        /// </summary>
        [XmlElement]
        public Details Details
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
            // Holds a single Article, while the response and the message hold arrays.
            get;
            set;
        }
    }
}
