/*
 * Defines the MedPort XML messages. Belts nest inside MedPorts, which nest inside a config
 * response or config message. The input request and response build on a common MedPort number and
 * order number. Booleans and enums that go on the wire through converters are exposed as hidden
 * string properties beside ignored typed ones. The response also holds PLC task and status fields
 * that are excluded from the XML and set to None in its constructor.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using Fenriria.Lib.TIOMessage.Core;
using BooleanConverter = Fenriria.Lib.TIOMessage.Core.BooleanConverter;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManMedPortCommon")]
    public class TIOSysManMedPortCommon : TIOSysManMessage
    {
        public TIOSysManMedPortCommon()
        {
        }

        [XmlAttribute("MedPortNumber")]
        public int MedPortNumber { get; set; }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }
    }

	/// <summary>
	/// CanInput and CanOutput are plain bools, so XmlSerializer writes them in its own true/false
	/// form rather than through BooleanConverter.
	/// </summary>
	[XmlRoot("TIOSysManMedPortBeltConfig")]
	public class TIOSysManMedPortBeltConfig
	{
		[XmlAttribute("BeltNumber")]
		public int BeltNumber { get; set; }

		[XmlAttribute("CanInput")]
		public bool CanInput { get; set; }

		[XmlAttribute("CanOutput")]
		public bool CanOutput { get; set; }
	}

	/// <summary>
	/// Its XmlRoot name differs from the class name. Inside a config list, the list's XmlArrayItem
	/// names the element MedPort, and its belts appear as Belt items under Belts.
	/// </summary>
	[XmlRoot("TIOSysManMedPortMedPort")]
	public class TIOSysManMedPortConfig : TIOSysManMessage
	{
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlArray("Belts")]
        [XmlArrayItem("Belt")]
        public List<TIOSysManMedPortBeltConfig> Belts
        {
            get { return m_Belts; }
            set { m_Belts = value; }
        }
        [XmlIgnore]
        protected List<TIOSysManMedPortBeltConfig> m_Belts = new List<TIOSysManMedPortBeltConfig>();
    }

    /// <summary>
    /// Shared body of the config response and the config message, holding a MedPorts list that is
    /// created empty for each instance.
    /// </summary>
    [XmlRoot("TIOSysManMedPortConfigCommon")]
    public class TIOSysManMedPortConfigCommon : TIOSysManMessage
	{
        public TIOSysManMedPortConfigCommon()
        {
		}

	    [XmlIgnore]
        protected List<TIOSysManMedPortConfig> m_MedPorts = new List<TIOSysManMedPortConfig>();

        [XmlArray("MedPorts")]
        [XmlArrayItem("MedPort")]
        public List<TIOSysManMedPortConfig> MedPorts
	    {
            get
            {
                return m_MedPorts;
            }
            set
            {
                m_MedPorts = value;
            }
        }

	}

	/// <summary>
	/// Carries only an OrderNumber. It derives straight from TIOSysManMessage, not from the config
	/// common type, so it has no MedPorts list.
	/// </summary>
	[XmlRoot("TIOSysManMedPortConfigRequest")]
	public class TIOSysManMedPortConfigRequest : TIOSysManMessage
	{
        public TIOSysManMedPortConfigRequest()
        {
        }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }
	}

	[XmlRoot("TIOSysManMedPortConfigResponse")]
	public class TIOSysManMedPortConfigResponse : TIOSysManMedPortConfigCommon
	{
        public TIOSysManMedPortConfigResponse()
        {
        }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }
	}

	[XmlRoot("TIOSysManMedPortConfigMessage")]
	public class TIOSysManMedPortConfigMessage : TIOSysManMedPortConfigCommon
	{
         public TIOSysManMedPortConfigMessage()
        {
        }
    }

	/// <summary>
	/// Adds a belt number, two string-backed flags, a tenant and the Packs list to the common
	/// MedPort and order numbers.
	/// </summary>
	[XmlRoot("TIOSysManMedPortInputRequest")]
    public class TIOSysManMedPortInputRequest : TIOSysManMedPortCommon
    {
        public TIOSysManMedPortInputRequest()
        {
        }

        [XmlAttribute("MedPortBeltNumber")]
        public int MedPortBeltNumber { get; set; }

        [XmlIgnore]
        public bool IsNewDelivery { get; set; }

        [XmlAttribute("IsNewDelivery")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string IsNewDeliveryXml
        {
            get { return BooleanConverter.ToString(IsNewDelivery, BooleanConverter.Mode.AsString); }
            set { IsNewDelivery = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        [XmlIgnore]
        public bool SetPickingIndicator { get; set; }

        [XmlAttribute("SetPickingIndicator")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string SetPickingIndicatorXml
        {
            get { return BooleanConverter.ToString(SetPickingIndicator, BooleanConverter.Mode.AsString); }
            set { SetPickingIndicator = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }

        [XmlArray("Packs")]
        [XmlArrayItem("Pack")]
        public TIOSysManPackDataList<TIOSysManPackData> Packs
        {
            get { return m_Packs; }
            set { m_Packs = value; }
        }
        [XmlIgnore]
        protected TIOSysManPackDataList<TIOSysManPackData> m_Packs = new TIOSysManPackDataList<TIOSysManPackData>();
    }

    [XmlRoot("TIOSysManMedPortResponse")]
    public class TIOSysManMedPortResponse : TIOSysManMedPortCommon
    {
        /// <summary>
        /// XmlSerializer calls this constructor before applying attributes, and the PLC-side fields
        /// are never serialized, so a response read from XML starts with both of them at None.
        /// </summary>
        public TIOSysManMedPortResponse()
        {
            StatusItSystem = MedPortStatusItSystem.None;
            StatusPlc = MedPortStatusPlc.None;
        }

		[XmlAttribute("MedPortBeltNumber")]
		public int MedPortBeltNumber { get; set; }

		[XmlAttribute("TenantID")]
		public string TenantID { get; set; }

        [XmlIgnore]
        public MedPortResponseStatus Status { get; set; }

        /// <summary>
        /// Written and read as text through the static StatusConverter; Reason below follows the
        /// same pattern with its own converter.
        /// </summary>
        [XmlAttribute("Status")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StatusXml
        {
            get { return StatusConverter.ToString(Status); }
            set { Status = StatusConverter.ToEnum(value); }
        }
        /// <summary>
        /// One instance exists per enum type, shared by this class and its derived input and output
        /// responses.
        /// </summary>
        [XmlIgnore]
        static protected EnumConverter<MedPortResponseStatus> StatusConverter = new EnumConverter<MedPortResponseStatus>();

        [XmlIgnore]
        public MedPortResponseReason Reason { get; set; }

        [XmlAttribute("Reason")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ReasonXml
        {
            get { return ReasonConverter.ToString(Reason); }
            set { Reason = ReasonConverter.ToEnum(value); }
        }
        [XmlIgnore]
        static protected EnumConverter<MedPortResponseReason> ReasonConverter = new EnumConverter<MedPortResponseReason>();

        [XmlAttribute("ReasonText")]
        public string ReasonText { get; set; }

        [XmlArray("Articles")]
        [XmlArrayItem("Article")]
        public TIOSysManArticleDataList<TIOSysManArticleData> Articles
        {
            get { return m_Articles; }
            set { m_Articles = value; }
        }
        [XmlIgnore]
        protected TIOSysManArticleDataList<TIOSysManArticleData> m_Articles = new TIOSysManArticleDataList<TIOSysManArticleData>();

        [XmlArray("Packs")]
        [XmlArrayItem("Pack")]
        public TIOSysManPackDataList<TIOSysManPackData> Packs
        {
            get { return m_Packs; }
            set { m_Packs = value; }
        }
        [XmlIgnore]
        protected TIOSysManPackDataList<TIOSysManPackData> m_Packs = new TIOSysManPackDataList<TIOSysManPackData>();

        /// <summary>
        /// PlcTaskId, StatusItSystem and StatusPlc are XmlIgnore. They travel with the object in
        /// memory but are never written to or restored from the XML.
        /// </summary>
        [XmlIgnore]
        public int PlcTaskId { get; set; }

        [XmlIgnore]
        public MedPortStatusItSystem StatusItSystem { get; set; }

        [XmlIgnore]
        public MedPortStatusPlc StatusPlc { get; set; }
    }
}
