using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// HelloRequest class.
    /// </summary>
    public class HelloRequest : Wwks2MsgBase
    {
        /// <summary>
        /// Gets or sets the Subscriber.
        /// </summary>
        [XmlElement]
        public Subscriber Subscriber
        {
            // The unrouted base gives this message no Source or Destination.
            get;
            set;
        }
    }
}
