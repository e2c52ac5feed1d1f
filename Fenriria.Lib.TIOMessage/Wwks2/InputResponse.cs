using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// InputResponse class.
    /// </summary>
    public class InputResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the IsNewDelivery.
        /// </summary>
        [XmlAttribute]
        public string IsNewDelivery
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
            // Repeated Article elements without a wrapper, none when null.
            get;
            set;
        }
    }
}
