using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// TaskCancelRequest class.
    /// </summary>
    public class TaskCancelRequest : Wwks2RoutedMsg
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

    /// <summary>
    /// TaskCancelResponse class.
    /// </summary>
    public class TaskCancelResponse : Wwks2RoutedMsg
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
