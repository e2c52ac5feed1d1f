namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// KeepAliveRequest class.
    /// </summary>
    public class KeepAliveRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Carries only the routing and base attributes.
        /// </summary>
        public KeepAliveRequest()
        {
        }
    }

    /// <summary>
    /// KeepAliveResponse class.
    /// </summary>
    public class KeepAliveResponse : Wwks2RoutedMsg
    {
        public KeepAliveResponse()
        {
        }
    }
}
