using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// InputMessage class.
    /// </summary>
    public class InputMessage : Wwks2RoutedMsg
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
            // A list serializes like an array, as repeated Article elements, none when null.
            get;
            set;
        }
    }
}
