/*
 * Defines the XML messages exchanged for infeeds. A config request asks for settings, and a config
 * response and config message both carry a list of per-infeed settings. The input request,
 * response and message share an infeed number, an order number and an external order number. In
 * the input types, booleans and enums travel as string attributes converted by BooleanConverter or
 * a static EnumConverter, while the typed properties stay out of the XML.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using Fenriria.Lib.TIOMessage.Core;
using BooleanConverter = Fenriria.Lib.TIOMessage.Core.BooleanConverter;
using System.ComponentModel;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Base of the three infeed input types; its attributes identify the infeed and the order that
    /// an exchange belongs to.
    /// </summary>
    [XmlRoot("TIOSysManInfeedCommon")]
    public class TIOSysManInfeedCommon : TIOSysManMessage
    {
        public TIOSysManInfeedCommon()
        {
        }

        [XmlAttribute("InfeedNumber")]
        public int InfeedNumber { get; set; }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        [XmlAttribute("ExternalOrderNumber")]
        public string ExternalOrderNumber { get; set; }
    }

    /// <summary>
    /// Settings for a single infeed. When it is nested in the Infeeds list, its element name comes
    /// from that list's XmlArrayItem, not from this XmlRoot.
    /// </summary>
    [XmlRoot("TIOSysManInfeedConfig")]
    public class TIOSysManInfeedConfig : TIOSysManMessage
    {
        [XmlAttribute("Number")]
        public int Number { get; set; }

        /// <summary>
        /// Unlike the string-backed flags elsewhere in these messages, this bool is serialized
        /// directly, so XmlSerializer writes and expects its own xs:boolean forms.
        /// </summary>
        [XmlAttribute("Disabled")]
        public bool Disabled { get; set; }

        public TIOSysManInfeedConfig()
        {
        }
    }

    /// <summary>
    /// Shared body of the config response and the config message; the two differ only in root name
    /// and the response's added OrderNumber.
    /// </summary>
    [XmlRoot("TIOSysManInfeedConfigCommon")]
    public class TIOSysManInfeedConfigCommon : TIOSysManMessage
    {
        public TIOSysManInfeedConfigCommon()
        {
        }

        /// <summary>
        /// Backing list for Infeeds, created up front so a new message can be filled with Add calls
        /// without first assigning a list.
        /// </summary>
        [XmlIgnore]
        protected List<TIOSysManInfeedConfig> m_Infeeds = new List<TIOSysManInfeedConfig>();

        [XmlArray("Infeeds")]
        [XmlArrayItem("Infeed")]
        public List<TIOSysManInfeedConfig> Infeeds
        {
            get
            {
                return m_Infeeds;
            }
            set
            {
                m_Infeeds = value;
            }
        }
    }


    /// <summary>
    /// Carries only an OrderNumber and derives straight from TIOSysManMessage, so it has no Infeeds
    /// list.
    /// </summary>
    [XmlRoot("TIOSysManInfeedConfigRequest")]
    public class TIOSysManInfeedConfigRequest : TIOSysManMessage
    {
        public TIOSysManInfeedConfigRequest()
        {
        }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }
    }

    [XmlRoot("TIOSysManInfeedConfigResponse")]
    public class TIOSysManInfeedConfigResponse : TIOSysManInfeedConfigCommon
    {
        public TIOSysManInfeedConfigResponse()
        {
        }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }
    }

    [XmlRoot("TIOSysManInfeedConfigMessage")]
    public class TIOSysManInfeedConfigMessage : TIOSysManInfeedConfigCommon
    {
        public TIOSysManInfeedConfigMessage()
        {
        }
    }

    /// <summary>
    /// Adds two string-backed flags, a tenant and the Packs list to the shared infeed and order
    /// numbers.
    /// </summary>
    [XmlRoot("TIOSysManInfeedInputRequest")]
    public class TIOSysManInfeedInputRequest : TIOSysManInfeedCommon
    {
        public TIOSysManInfeedInputRequest()
        {
        }

        [XmlIgnore]
        public bool IsNewDelivery { get; set; }

        /// <summary>
        /// String form of IsNewDelivery for XmlSerializer; reading and writing both go through
        /// BooleanConverter in AsString mode.
        /// </summary>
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

    [XmlRoot("TIOSysManInfeedInputResponse")]
    public class TIOSysManInfeedInputResponse : TIOSysManInfeedCommon
    {
        public TIOSysManInfeedInputResponse()
        {
        }

        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }

        [XmlIgnore]
        public InfeedInputResponseStatus Status { get; set; }

        /// <summary>
        /// Status travels as text: the static StatusConverter maps between the enum and the
        /// attribute string in both directions.
        /// </summary>
        [XmlAttribute("Status")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StatusXml
        {
            get { return StatusConverter.ToString(Status); }
            set { Status = StatusConverter.ToEnum(value); }
        }
        /// <summary>
        /// Because this field is static, one converter instance is shared by every response object.
        /// It is created when the class is first initialized.
        /// </summary>
        [XmlIgnore]
        static protected EnumConverter<InfeedInputResponseStatus> StatusConverter = new EnumConverter<InfeedInputResponseStatus>();

        [XmlIgnore]
        public InfeedInputResponseReason Reason { get; set; }

        [XmlAttribute("Reason")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ReasonXml
        {
            get { return ReasonConverter.ToString(Reason); }
            set { Reason = ReasonConverter.ToEnum(value); }
        }
        [XmlIgnore]
        static protected EnumConverter<InfeedInputResponseReason> ReasonConverter = new EnumConverter<InfeedInputResponseReason>();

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
    }

    /// <summary>
    /// Like the response, it carries TenantID, a converted Status and ReasonText. It has no Reason
    /// enum and no Articles or Packs lists.
    /// </summary>
    [XmlRoot("TIOSysManInfeedInputMessage")]
    public class TIOSysManInfeedInputMessage : TIOSysManInfeedCommon
    {
        public TIOSysManInfeedInputMessage()
        {
        }

        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }

        [XmlIgnore]
        public InfeedInputMessageStatus Status { get; set; }

        [XmlAttribute("Status")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StatusXml
        {
            get { return StatusConverter.ToString(Status); }
            set { Status = StatusConverter.ToEnum(value); }
        }
        /// <summary>
        /// This is a separate converter from the response's StatusConverter, because it is bound to
        /// InfeedInputMessageStatus, even though both fields have the same name.
        /// </summary>
        [XmlIgnore]
        static protected EnumConverter<InfeedInputMessageStatus> StatusConverter = new EnumConverter<InfeedInputMessageStatus>();

        [XmlAttribute("ReasonText")]
        public string ReasonText { get; set; }
    }
}
