using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// InitiateInputResponse class.
    /// </summary>
    public class InitiateInputResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the IsNewDelivery.
        /// </summary>
        [XmlAttribute]
        public string IsNewDelivery
        {
            // Written verbatim and left out when null, as in the request.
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
        public Article[] Article
        {
            // One Article element per entry with no wrapper, and a null array writes none.
            get;
            set;
        }
    }
}
