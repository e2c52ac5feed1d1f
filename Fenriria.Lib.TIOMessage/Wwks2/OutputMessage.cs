using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// OutputMessage class.
    /// </summary>
    public class OutputMessageSmallSet : Wwks2RoutedMsg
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
            // The small set carries no Box elements.
            get;
            set;
        }
    }
    /// <summary>
    /// OutputMessage class.
    /// </summary>
    public class OutputMessage : OutputMessageSmallSet
    {
        /// <summary>
        /// Gets or sets the Box.
        /// </summary>
        [XmlElement]
        public Box[] Box
        {
            // Only OutputMessage adds Box elements, each written separately.
            get;
            set;
        }
    }
}
