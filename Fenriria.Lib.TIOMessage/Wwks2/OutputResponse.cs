using System.Linq;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// OutputResponse class.
    /// </summary>
    public class OutputResponseSmallSet : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the Details.
        /// </summary>
        [XmlElement]
        public Details Details
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Criteria.
        /// </summary>
        [XmlElement]
        public Criteria[] Criteria
        {
            // Repeated Criteria elements with no wrapper, none when null.
            get;
            set;
        }
    }
    /// <summary>
    /// OutputResponse class.
    /// </summary>
    public class OutputResponse : OutputResponseSmallSet
    {
        /// <summary>
        /// Gets or sets the target box number from the dialog.
        /// Can be used by other subscribers to signalize to
        /// continue the extended box number search.
        /// </summary>
        [XmlAttribute]
        public string BoxNumber
        {
            // Only the full response has this attribute, and it is omitted when null.
            get;
            set;
        }
    }
}
