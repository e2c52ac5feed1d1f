using System;
using System.Linq;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Stock output message.
    /// Holds information about a pack that has been output.
    /// </summary>
    [XmlRoot("TIOSysManStockOutput")]
    public class TIOSysManStockOutput : TIOSysManMessage
    {
        #region Constructors

        /// <summary>
        /// Every numeric field starts at 0, which is the stated value for "not used" in PackID and
        /// OutputNumber.
        /// </summary>
        public TIOSysManStockOutput()
            : base()
        {
        }

        #endregion

        #region Serializable Properties

        /// <summary>
        /// For Origin BlisterPack only. Otherwise use zero. 
        /// ID of the pack as reported by NUMBER_PACK calculated by Open Fenriria Core features
        /// </summary>
        [XmlAttribute("PackID")]
        public int PackID { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Value on Output of component(PMA) that requested the shipment.
        /// </summary>
        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        /// <summary>
        /// Specifies how the shipment was initiated.
        /// </summary>
        [XmlIgnore]
        public StockOutputOrigin Origin { get; set; }

        /// <summary>
        /// Internal representation of the origin for serialization
        /// </summary>
        [XmlAttribute("Origin")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string OriginXml
        {
            // Origin is XmlIgnore, so only this string reaches the "Origin" attribute.
            // OriginConverter is built with an empty string argument, and that argument shapes how
            // the enum is turned into text.
            get { return OriginConverter.ToString(Origin); }
            // Incoming attribute text is turned back into the StockOutputOrigin enum here.
            set { Origin = OriginConverter.ToEnum(value); }
        }

        /// <summary>
        /// Number of the output from which the pack has been output. Otherwise, use "0".
        /// </summary>
        [XmlAttribute("OutputNumber")]
        public int OutputNumber { get; set; }

        /// <summary>
        /// If Analogoutput supports multiple Outputs then use this parameter to specify from which 
        /// Clearpath Output the pack comes from (e.g. 1 - 1L* 2 - 1R*)
        /// </summary>
        [XmlAttribute("OutputSubIndex")]
        public int OutputSubIndex { get; set; }

        /// <summary>
        /// Transaction GUID
        /// </summary>
        [XmlAttribute("GUID")]
        public string GUID { get; set; }

        /// <summary>
        /// Enum converter for the origin type
        /// </summary>
        [XmlIgnore]
        protected static Core.EnumConverter<StockOutputOrigin> OriginConverter = new Core.EnumConverter<StockOutputOrigin>("");

        #endregion
    }
}
