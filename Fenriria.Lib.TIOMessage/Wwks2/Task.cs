using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Task class.
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            // The string attributes are omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        [XmlAttribute]
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        [XmlAttribute]
        public string Status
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
            // Article and Box repeat independently with no wrapper, and null arrays write nothing.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Box.
        /// </summary>
        [XmlElement]
        public Box[] Box
        {
            get;
            set;
        }
    }
}
