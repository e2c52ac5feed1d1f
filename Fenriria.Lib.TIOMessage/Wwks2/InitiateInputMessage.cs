using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// InitiateInputMessage class.
    /// </summary>
    public class InitiateInputMessage : Wwks2RoutedMsg
    {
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
            // Each article becomes its own Article element with no wrapper, and a null array
            // writes none.
            get;
            set;
        }
    }
}
