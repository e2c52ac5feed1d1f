using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Handling class.
    /// </summary>
    public class Handling
    {
        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            // The attribute is omitted when null.
            get;
            set;
        }
    }
}
