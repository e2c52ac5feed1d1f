using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Component class.
    /// </summary>
    public class Component
    {
        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        [XmlAttribute]
        public string Type
        {
            // All four attributes are strings, each written verbatim and omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Desription.
        /// </summary>
        [XmlAttribute]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        [XmlAttribute]
        public string State
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the StateText.
        /// </summary>
        [XmlAttribute]
        public string StateText
        {
            get;
            set;
        }
    }
}
