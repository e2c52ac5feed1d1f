using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// SetResult class.
    /// </summary>
    public class SetResult
    {
        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        [XmlAttribute]
        public string Value
        {
            // Both attributes are strings and are omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        [XmlAttribute]
        public string Text
        {
            get;
            set;
        }
    }
}
