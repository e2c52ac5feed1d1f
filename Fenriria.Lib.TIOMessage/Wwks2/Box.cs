using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Box class.
    /// </summary>
    public class Box
    {
        /// <summary>
        /// Gets or sets the Number.
        /// </summary>
        [XmlAttribute]
        public string Number
        {
            // Kept as text, so leading zeros survive, and null omits the attribute.
            get;
            set;
        }
    }
}
