using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Error class.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Gets or sets the Type of error (recoverable/not recoverable).
        /// </summary>
        [XmlAttribute]
        public string Type
        {
            // Written as text and omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the error text.
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get;
            set;
        }
    }
}
