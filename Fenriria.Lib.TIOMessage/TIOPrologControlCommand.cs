/*
 * A control command for one machine, carrying a tenant, a stock location, a delivery number and a
 * round-pack flag as XML attributes. The Command enum itself is kept out of the XML; its text form
 * travels in the Command attribute through CommandXml, which converts in both directions with one
 * shared EnumConverter.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOPrologControlCommand")]
    public class TIOPrologControlCommand : TIOPrologMachineCommon
    {
        [XmlAttribute("TenantID")]
        public int TenantID { get; set; }

        [XmlAttribute("StockLocationID")]
        public int StockLocationID { get; set; }

        [XmlIgnore]
        public TIOPrologControlCommandType Command
        {
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer reads this property when writing and sets it when reading, so Command
        /// stays in sync with the XML; EditorBrowsable hides it from code completion.
        /// </summary>
        [XmlAttribute("Command")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string CommandXml
        {
            get => m_CommandConverter.ToString(Command);
            set => Command = m_CommandConverter.ToEnum(value);
        }

        [XmlAttribute("StockDeliveryNumber")]
        public string StockDeliveryNumber { get; set; }

        [XmlAttribute("EnableRoundPacks")]
        public bool EnableRoundPacks { get; set; }

        /// <summary>
        /// One converter is shared by all instances; being static, it is not serialized.
        /// </summary>
        [XmlIgnore]
        private static readonly EnumConverter<TIOPrologControlCommandType> m_CommandConverter =
            new EnumConverter<TIOPrologControlCommandType>();
    }
}
