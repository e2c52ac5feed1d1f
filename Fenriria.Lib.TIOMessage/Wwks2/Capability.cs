using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Capability class.
    /// </summary>
    public class Capability
    {
        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            // The attribute is omitted when null.
            get;
            set;
        }
    }
}
