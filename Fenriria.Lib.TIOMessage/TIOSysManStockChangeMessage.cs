using System;
using System.Linq;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// TIOSysManStockChangeMessage
    /// This message is used to exchange stock data
    /// A client may send this as a command or connection protocol from TIOSysMan devices
    /// (i.e ACL, CDS) to request stock data or to keep up to date using the status socket.
    ///
    /// Client Functionality
    /// 1. The client program connects to the command and (optional) status port.
    /// 2. The client program sends a TIOSysManStockChangeMessage on the command port.
    ///    This causes the host to send back a reply including a (full) list of stock items.
    ///    If the parameter Tenants is filled with valid values then only stock records of the corresponding clients are sent
    ///    If the parameter StockLocations is filled with valid values then only stock records on the corresponding stock locations are sent
    ///    The list of stock records may be empty (<Articles>).
    /// 3. If the client is connected to the status port it will be receive updates if the stock changes. It builds up its own data repository
    ///    using the messages. The status port only sends active records. A stock record is not active when the counter is 0, e.g.
    ///    A tenant is not available anymore.
    /// Host Functionality
    /// 1. The host receives the TIOSysManStockChangeMessage on the command port and extracts the optional filtering parameters.
    /// 2. The host sends a TIOSysManStockChangeMessage on the command port with all stock records. The host may send multiple TIOSysManStockChangeMessages
    ///    to split large list into chunks. If there are any stock records that match (3) and Action is not empty all stock records including those that have
    ///    a counter of 0 are returned. If Action is empty only stock records that have a valid counter (quote > 0) are sent.
    /// 3. If any change of the host's stock list occures (e.g. an article is placed on a lot) all websockets connected to the status port of the TIOSysMan
    ///    device receive a TIOSysManStockChangeMessage. Based on the filter parameters described above the host may send (a part of) its
    ///    internal stock list.
    /// Notes:
    /// 1. A host may split large lists into multiple messages. In this case only the last chunk should be sent when a stock change occurs during the transmission of the list
    /// 2. One or more communication clients (including the host) may enter the stock change simultaneously.
    ///    In this case it is necessary to synchronize the stock on all hosts and clients to a consistent state. This is achived by a simple
    ///    locking mechanism. Only one client may have stock change rights at a time. If a client needs to change the stock it requests
    ///    the lock by a TIOSysManStockChangeRequest. If this is granted the client reveices a OK/lock by TIOSysManStockChangeResponse.
    ///    If not it receives an error/rejected by TIOSysManStockChangeResponse. The client may then change the stock locally. When the work is finished
    ///    the local stock is transmitted by a TIOSysManStockChangeMessage on the status port. The lock is automatically released with the transmission of the stock.
    ///    The next TIOSysManStockChangeRequest may be granted.
    /// 3. Clients may connect to different ports on a host. You need to make sure that the communication is routed to one host only.
    /// 4. Communication between TIOSysMan devices is not really secure as only the requesting and stocking device hold the stock. This consideration is true
    ///    if only a simple local stocking controlle is present.
    ///    Any TIOSysMan device (including the host itself may make an inventory and request stock data from other devices.
    /// 5. A client is responsible for sending a TIOSysManStockChangeMessage response with the stock to the host in case it does not accept the response of the
    ///    host (e.g. if OrderNumber of Response does not match the OrderNumber in the Response. This may be the case if the client does not support
    ///    parallel (and out of order) protocol processing. 
    /// </summary>
    [XmlRoot("TIOSysManStockChangeMessage")]
    public class TIOSysManStockChangeMessage : TIOSysManStockCommon
    {
        /// <summary>
        /// Constructor
        /// Set all properties to initial values
        /// </summary>
        public TIOSysManStockChangeMessage()
            : base()
        {
        }
    }
}
