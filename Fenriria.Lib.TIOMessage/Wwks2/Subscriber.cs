using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Subscriber class.
    /// </summary>
    public class Subscriber
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [XmlAttribute]
        public int Id
        {
            // As an int it is always written, as 0 when unset.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Type.
        /// </summary>
        [XmlAttribute]
        public SubscriberType Type
        {
            // Written by enum member name. A value with no defined member makes serialization
            // fail.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Manufacturer.
        /// </summary>
        [XmlAttribute]
        public string Manufacturer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ProductInfo.
        /// </summary>
        [XmlAttribute]
        public string ProductInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the VersionInfo.
        /// </summary>
        [XmlAttribute]
        public string VersionInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the TenantId.
        /// </summary>
        [XmlAttribute]
        public string TenantId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the capabilities.
        /// </summary>
        [XmlElement]
        public Capability[] Capability
        {
            // Repeated Capability elements without a wrapper, none when null.
            get;
            set;
        }
    }
}
