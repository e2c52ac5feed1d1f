using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// TaskInfoRequest class.
    /// </summary>
    public class TaskInfoRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets a value indicating whether to include task details.
        /// </summary>
        [XmlAttribute]
        public string IncludeTaskDetails
        {
            // Sent verbatim and omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Task.
        /// </summary>
        [XmlElement]
        public Task[] Task
        {
            // Repeated Task elements with no wrapper, none when null.
            get;
            set;
        }
    }

    /// <summary>
    /// TaskInfoResponse class.
    /// </summary>
    public class TaskInfoResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets the set Task.
        /// </summary>
        [XmlElement]
        public Task[] Task
        {
            // Repeated Task elements with no wrapper, none when null.
            get;
            set;
        }
    }
}
