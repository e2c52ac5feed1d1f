using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Wwks2 routed message with source and destination fields.
    /// </summary>
    public class Wwks2RoutedMsg : Wwks2MsgBase
    {
        /// <summary>
        /// Gets or sets the Source.
        /// </summary>
        [XmlAttribute]
        public int Source
        {
            // As value types, Source and Destination are always written, as 0 when unset.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Destination.
        /// </summary>
        [XmlAttribute]
        public int Destination
        {
            get;
            set;
        }
    }
}
