using System.Linq;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// TransferStock request message.
    /// This is used by clients to request the transfer of remaining ManualOrder stock from a StockLocation into the manual magazine.
    /// The request is processed by all target program instances when the message is received via the status socket.
    /// Target program instances need to respond with a TransferStock response message.
    /// </summary>
    [XmlRoot("TIOSysManTransferStockRequest")]
    public class TIOSysManTransferStockRequest : TIOSysManMessage
    {
        #region Constructors

        /// <summary>
        /// This message carries no fields of its own, so the root tag name alone marks the request.
        /// </summary>
        public TIOSysManTransferStockRequest()
            : base()
        {
        }

        #endregion
    }
}
