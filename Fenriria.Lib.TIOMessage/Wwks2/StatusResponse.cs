using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StatusResponse class.
    /// </summary>
    public class StatusResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the state of the pick on the device.
        /// </summary>
        [XmlAttribute]
        public string State
        {
            // The state attributes are omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the state description.
        /// </summary>
        [XmlAttribute]
        public string StateText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Component.
        /// </summary>
        [XmlElement]
        public Component[] Component
        {
            // Each component becomes a separate Component element.
            get;
            set;
        }
    }
}
