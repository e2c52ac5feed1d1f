using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Message with stock data supplied by clients (i.e. PT101, OCS, CIV)
    /// </summary>
    [XmlRoot("TIOSysManStockInput")]
    public class TIOSysManStockInput : TIOSysManStockCommon
    {
        #region Constructors

        /// <summary>
        /// Adds no fields, so its content is only the four lists from TIOSysManStockCommon.
        /// </summary>
        public TIOSysManStockInput()
            : base()
        {
        }

        #endregion
    }
}
