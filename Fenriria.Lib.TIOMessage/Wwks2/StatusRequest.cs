using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StatusRequest class.
    /// </summary>
    public class StatusRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets a value indicating whether to include details.
        /// </summary>
        [XmlAttribute]
        public string IncludeDetails
        {
            // Kept as a string, so any text is sent as is, and null leaves the attribute out.
            get;
            set;
        }
    }
}
