using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Details class.
    /// </summary>
    public class Details
    {
        /// <summary>
        /// Gets or sets the Priority.
        /// </summary>
        [XmlAttribute]
        public string Priority
        {
            // Every attribute is an optional string left out when null, so an empty Details writes
            // a bare element.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OutputDestination.
        /// </summary>
        [XmlAttribute]
        public string OutputDestination
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the OutputPoint.
        /// </summary>
        [XmlAttribute]
        public string OutputPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the InputSource.
        /// </summary>
        [XmlAttribute]
        public string InputSource
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the InputPoint.
        /// </summary>
        [XmlAttribute]
        public string InputPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        [XmlAttribute]
        public string Status
        {
            get;
            set;
        }
    }
}
