using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// TransferStock response message.
    /// Holds a list of pack records that keep information about all charges still present in direct access autoloader BEFORE the remaining ManualOrder charges have been transferred. 
    /// </summary>
    [XmlRoot("TIOSysManTransferStockResponse")]
    public class TIOSysManTransferStockResponse : TIOSysManStockCommon
    {
        #region Constructors

        /// <summary>
        /// The pack records come in through the Packs list that TIOSysManStockCommon supplies.
        /// </summary>
        public TIOSysManTransferStockResponse()
            : base()
        {
        }

        #endregion
    }
}
