/*
 * Defines the XML message and record classes that the SysMan exchange between WaWi and the DB
 * server uses, all serialized through XmlSerializer. TIOSysManMessage is the base for the
 * output-control and conveyor-config messages and carries the attribute that sets the outer root
 * name and drops the encoding and namespace. The records for tenants, stock locations, articles
 * and packs derive from TIOMessageRecord, and each has a thin generic list wrapper. Bool, date and
 * enum values are held in XmlIgnore properties and reach the XML through string shadow properties
 * that convert with BooleanConverter, DateConverter or an EnumConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;
using BooleanConverter = Fenriria.Lib.TIOMessage.Core.BooleanConverter;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// SysMan class for interaction WaWi with Fenriria.Rx200.Main (DB-Server). Finite automaton sysman.dia
    /// </summary>
    [TIOMessageSerialize(TIOMessageOuterRootName.WaWi, RemoveEncoding = true, RemoveNamespace = true)]
    [XmlRoot("TIOSysManMessage")]
    public class TIOSysManMessage : TIOMessage
    { }

    /// <summary>
    /// xml format.
    /// </summary>
    [XmlRoot("TIOSysManTenantData")]
    public class TIOSysManTenantData : TIOMessageRecord
    {
        /// <summary>
        /// Reads and writes the XML attribute "ID" as a string, while the article and pack records
        /// use an int ID.
        /// </summary>
        [XmlAttribute("ID")]
        public string ExternalId { get; set; }

        [XmlAttribute("Description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// xml format.
    /// </summary>
    [XmlRoot("TIOSysManStockLocationData")]
    public class TIOSysManStockLocationData : TIOMessageRecord
    {
        /// <summary>
        /// Written as the "ID" attribute in string form, as in TIOSysManTenantData.
        /// </summary>
        [XmlAttribute("ID")]
        public string ExternalId { get; set; }

        [XmlAttribute("Description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// xml format.
    /// </summary>
    [XmlRoot("TIOSysManArticleData")]
    public class TIOSysManArticleData : TIOMessageRecord
    {
        [XmlAttribute("ID")]
        public int ID { get; set; }

        [XmlAttribute("Code")]
        public string Code { get; set; }

        [XmlAttribute("CodeType")]
        public int CodeType { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The XML attribute name is "Typ", so any sender or parser must use that exact spelling.
        /// </summary>
        [XmlAttribute("Typ")]
        public string Typ { get; set; }

        [XmlAttribute("Unit")]
        public string Unit { get; set; }

        /// <summary>
        /// Holds the real value; XmlIgnore keeps it out of the XML, which sees only IsFridgeXml.
        /// </summary>
        [XmlIgnore]
        public bool IsFridge { get; set; }

        /// <summary>
        /// A string shadow property that XmlSerializer reads and writes in place of the bool.
        /// EditorBrowsable Never hides it from IntelliSense, but it stays public because
        /// XmlSerializer needs a public property.
        /// </summary>
        [XmlAttribute("IsFridge")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string IsFridgeXml
        {
            // The text written for true or false is whatever BooleanConverter produces in
            // Mode.AsString.
            get { return BooleanConverter.ToString(IsFridge, BooleanConverter.Mode.AsString); }
            // On read, the attribute text is parsed back into IsFridge, so the bool is set only
            // through this setter during deserialization.
            set { IsFridge = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        [XmlIgnore]
        public bool SinglePackHandling { get; set; }

        [XmlAttribute("SinglePackHandling")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string SinglePackHandlingXml
        {
            // Uses the same bool-to-text mapping as IsFridgeXml, so both flags look alike in the
            // XML.
            get { return BooleanConverter.ToString(SinglePackHandling, BooleanConverter.Mode.AsString); }
            set { SinglePackHandling = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        [XmlAttribute("WeightClass")]
        public int WeightClass { get; set; }
    }

    /// <summary>
    /// xml format.
    /// </summary>
    public class TIOSysManBasicPackData : TIOMessageRecord
    {
        /// <summary>
        /// Under XmlSerializer's convention for a bool member named after another member plus
        /// "Specified", this field decides whether ExpiryDate is written as the ExpiryDateInt
        /// attribute, and it is set when that attribute is read. It stays false by default, so
        /// ExpiryDateInt is left out unless a caller sets it. It has no effect on ExpiryDateAsXml.
        /// </summary>
        [XmlIgnore]
        public bool ExpiryDateSpecified;
        [XmlIgnore]
        public bool StockInDateSpecified;

        [XmlAttribute("ID")]
        public int ID { get; set; }

        [XmlAttribute("ArticleID")]
        public int ArticleID { get; set; }

        [XmlAttribute("BatchNumber")]
        public string BatchNumber { get; set; }

        [XmlAttribute("Delivery")]
        public string Delivery { get; set; }

        // xml serializer cannot serialize read-only property
        [XmlAttribute("ExpiryDateInt")]
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Both this attribute and ExpiryDateInt map onto the one ExpiryDate property. This one
        /// goes through DateConverter text, the other through XmlSerializer's own DateTime format.
        /// </summary>
        [XmlAttribute("ExpiryDate")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ExpiryDateAsXml
        {
            // The date text format is set by DateConverter.ToXml, not by XmlSerializer.
            get { return DateConverter.ToXml(ExpiryDate); }
            set { ExpiryDate = DateConverter.FromXml(value); }
        }

        [XmlAttribute("ExternalIdCode")]
        public string ExternalIdCode { get; set; }

        [XmlIgnore]
        public bool IsFridge { get; set; }

        [XmlAttribute("IsFridge")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string IsFridgeXml
        {
            get { return BooleanConverter.ToString(IsFridge, BooleanConverter.Mode.AsString); }
            set { IsFridge = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        [XmlIgnore]
        public bool IsSpecial { get; set; }

        [XmlAttribute("IsSpecial")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string IsSpecialXml
        {
            get { return BooleanConverter.ToString(IsSpecial, BooleanConverter.Mode.AsString); }
            set { IsSpecial = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        [XmlAttribute("OpenedPacksQuantity")]
        public int OpenedPacksQuantity { get; set; }

        [XmlAttribute("ScanCode")]
        public string ScanCode { get; set; }

        [XmlAttribute("SerialNumber")]
        public string SerialNumber { get; set; }

        // xml serializer cannot serialize read-only property
        [XmlAttribute("StockInDateInt")]
        public DateTime StockInDate { get; set; }

        /// <summary>
        /// Works like ExpiryDateAsXml: StockInDate and StockInDateInt share the StockInDate
        /// property, and StockInDateSpecified controls only StockInDateInt.
        /// </summary>
        [XmlAttribute("StockInDate")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StockInDateAsXml
        {
            get { return DateConverter.ToXml(StockInDate); }
            set { StockInDate = DateConverter.FromXml(value); }
        }

        [XmlAttribute("Depth")]
        public int Depth { get; set; }

        [XmlAttribute("Height")]
        public int Height { get; set; }

        [XmlAttribute("Width")]
        public int Width { get; set; }

        /// <summary>
        /// One static converter serves every pack record and its subclasses for the Origin text
        /// mapping.
        /// </summary>
        [XmlIgnore]
        protected static EnumConverter<StorageOrigin> OriginConverter = new EnumConverter<StorageOrigin>("");

        /// <summary>
        /// An alias over Origin with no storage of its own, so setting either property changes
        /// both.
        /// </summary>
        [XmlIgnore]
        public StorageOrigin OriginType
        {
            get { return Origin; }
            set { Origin = value; }
        }
        [XmlIgnore]
        public StorageOrigin Origin { get; set; }
        /// <summary>
        /// The Origin attribute text is produced and parsed only through OriginConverter.
        /// </summary>
        [XmlAttribute("Origin")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string OriginXml
        {
            get { return OriginConverter.ToString(Origin); }
            set { Origin = OriginConverter.ToEnum(value); }
        }

        /// <summary>
        /// Never serialized. Nothing in this class keeps it in step with the string
        /// StockLocationID, so callers must fill it themselves.
        /// </summary>
        [XmlIgnore]
        public int StockLocationInt { get; set; }

        [XmlAttribute("StockLocationID")]
        public string StockLocationID { get; set; }

        /// <summary>
        /// Like StockLocationInt, this int is separate from the serialized string TenantID and is
        /// not derived from it.
        /// </summary>
        [XmlIgnore]
        public int TenantInt { get; set; }

        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }

        /// <summary>
        /// Carried as plain text. Nothing here parses or checks it as a Guid.
        /// </summary>
        [XmlAttribute("GUID")]
        public string GUID { get; set; }
    }

    /// <summary>
    /// xml format.
    /// </summary>
    [XmlRoot("TIOSysManPackData")]
    public class TIOSysManPackData : TIOSysManBasicPackData
    {
        /// <summary>
        /// Built with the parameterless constructor, while the other EnumConverter fields in this
        /// file pass an argument.
        /// </summary>
        [XmlIgnore]
        protected static EnumConverter<PackState> StateConverter = new EnumConverter<PackState>();
        /// <summary>
        /// Reads and writes State directly, so StateType and State always hold the same value.
        /// </summary>
        [XmlIgnore]
        public PackState StateType
        {
            get { return State; }
            set { State = value; }
        }
        [XmlIgnore]
        public PackState State { get; set; }
        /// <summary>
        /// The State attribute text goes through StateConverter in both directions.
        /// </summary>
        [XmlAttribute("State")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StateXml
        {
            get { return StateConverter.ToString(State); }
            set { State = StateConverter.ToEnum(value); }
        }
    }

    /// <summary>
    /// List of product for tenant for sysman.
    /// </summary>
    public class TIOSysManTenantDataList<T> : TIOMessageItemList<T> where T : TIOSysManTenantData, new()
    {}

    /// <summary>
    /// List of product for StockLocation for sysman.
    /// </summary>
    public class TIOSysManStockLocationDataList<T> : TIOMessageItemList<T> where T : TIOSysManStockLocationData, new()
    {}

    /// <summary>
    /// List of product for sysman.
    /// </summary>
    public class TIOSysManArticleDataList<T> : TIOMessageItemList<T> where T : TIOSysManArticleData, new()
    {}

    /// <summary>
    /// List of pack for sysman.
    /// </summary>
    public class TIOSysManPackDataList<T> : TIOMessageItemList<T> where T : TIOSysManPackData, new()
    {}

    /// <summary>
    /// SysMan class for interaction WaWi with Fenriria.Rx200.Main (DB-Server). Finite automaton sysman.dia
    /// </summary>
    [XmlRoot("TIOSysManOutputControlCommon")]
    public class TIOSysManOutputControlCommon : TIOSysManMessage
    {
        /// <summary> Command. </summary>
        [XmlIgnore]
        public TIOSysManOutputControlCommand CommandType
        {
            // An alias over Command with no separate storage.
            get { return Command; }
            set { Command = value; }
        }

        /// <summary> Command. </summary>
        [XmlIgnore]
        public TIOSysManOutputControlCommand Command { get; set; }

        /// <summary> Command. </summary>
        [XmlAttribute("Command")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string CommandXml
        {
            // Uses the static CommandConverter declared further down. Static field initializers
            // run during type initialization, before any instance exists, so it is ready when this
            // getter runs.
            get { return CommandConverter.ToString(Command); }
            set { Command = CommandConverter.ToEnum(value); }
        }

        /// <summary> OrderNumber. </summary>
        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        /// <summary> TenantID. </summary>
        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }

        /// <summary>
        /// One converter is shared by the request and response subclasses for the Command text
        /// mapping.
        /// </summary>
        [XmlIgnore]
        protected static EnumConverter<TIOSysManOutputControlCommand> CommandConverter = new EnumConverter<TIOSysManOutputControlCommand>("");
    }

    /// <summary>
    /// SysMan class for interaction WaWi with Fenriria.Rx200.Main (DB-Server). Finite automaton sysman.dia
    /// </summary>
    [XmlRoot("TIOSysManOutputControlRequest")]
    public class TIOSysManOutputControlRequest : TIOSysManOutputControlCommon
    {}

    /// <summary>
    /// SysMan class for interaction WaWi with Fenriria.Rx200.Main (DB-Server). Finite automaton sysman.dia
    /// </summary>
    [XmlRoot("TIOSysManOutputControlResponse")]
    public class TIOSysManOutputControlResponse : TIOSysManOutputControlCommon
    {
        /// <summary> Status. </summary>
        [XmlIgnore]
        public TIOSysManOutputControlStatus StatusType
        {
            // An alias over Status, so both names always read the same value.
            get { return Status; }
            set { Status = value; }
        }
        
        /// <summary> Status. </summary>
        [XmlIgnore]
        public TIOSysManOutputControlStatus Status { get; set; }

        /// <summary> Status. </summary>
        [XmlAttribute("Status")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StatusXml
        {
            // The Status attribute text is converted only through StatusConverter, which sits on
            // the response class and not on the common base.
            get { return StatusConverter.ToString(Status); }
            set { Status = StatusConverter.ToEnum(value); }
        }

        [XmlIgnore]
        protected static EnumConverter<TIOSysManOutputControlStatus> StatusConverter = new EnumConverter<TIOSysManOutputControlStatus>("");
    }

    /// <summary>
    /// SysMan class for interaction WaWi with Fenriria.Rx200.Main (DB-Server). Finite automaton sysman.dia
    /// </summary>
    [XmlRoot("TIOSysManConveyorConfigCommon")]
    public class TIOSysManConveyorConfigCommon : TIOSysManMessage
    {
        /// <summary> OrderNumber. </summary>
        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }
    }

    /// <summary>
    /// SysMan class for interaction WaWi with Fenriria.Rx200.Main (DB-Server). Finite automaton sysman.dia
    /// </summary>
    [XmlRoot("TIOSysManConveyorConfigRequest")]
    public class TIOSysManConveyorConfigRequest : TIOSysManConveyorConfigCommon
    {}

    /// <summary>
    /// SysMan class for interaction WaWi with Fenriria.Rx200.Main (DB-Server). Finite automaton sysman.dia
    /// </summary>
    [XmlRoot("TIOSysManConveyorConfigResponse")]
    public class TIOSysManConveyorConfigResponse : TIOSysManConveyorConfigCommon
    {
        /// <summary> ConveyorSystems. </summary>
        [XmlArray("ConveyorSystems")]
        [XmlArrayItem("ConveyorSystem")]
        public List<TIOSysManConveyorSystemConfig> ConveyorSystems
        {
            // Returns the stored list as is, with no copy. After a caller assigns null through the
            // setter, this getter returns null.
            get { return m_ConveyorSystems; }
            set { m_ConveyorSystems = value; }
        }

        /// <summary>
        /// Starts as an empty list so a new response can take conveyor systems through Add without
        /// a null check.
        /// </summary>
        [XmlIgnore]
        protected List<TIOSysManConveyorSystemConfig> m_ConveyorSystems = new List<TIOSysManConveyorSystemConfig>();
    }

    /// <summary>
    /// ConveyorOutputConfig for TIOSysManConveyorSystemConfig.
    /// </summary>
    public class TIOSysManConveyorOutputConfig
    {
        /// <summary> Name. </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary> Number. </summary>
        [XmlAttribute("Number")]
        public int Number { get; set; }

        /// <summary> Disabled. </summary>
        [XmlIgnore]
        public bool Disabled { get; set; }

        /// <summary> Disabled. </summary>
        [XmlAttribute("Disabled")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DisabledXml
        {
            // Disabled uses the same BooleanConverter text mode as the other flags in this file.
            get { return BooleanConverter.ToString(Disabled, BooleanConverter.Mode.AsString); }
            set { Disabled = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary> Description. </summary>
        [XmlAttribute("Description")]
        public string Description { get; set; }

        /// <summary>
        /// An int attribute beside Number. The XML carries both fields and this class does not
        /// relate them.
        /// </summary>
        [XmlAttribute("NumberInConveyorSystem")]
        public int NumberInConveyorSystem { get; set; }

        /// <summary> ExternalIdentifier. </summary>
        [XmlAttribute("ExternalIdentifier")]
        public string ExternalIdentifier { get; set; }

        /// <summary> Trash. </summary>
        [XmlIgnore]
        public bool Trash { get; set; }

        /// <summary> Trash. </summary>
        [XmlAttribute("Trash")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string TrashXml
        {
            // The Trash flag reaches the XML only through this string property.
            get { return BooleanConverter.ToString(Trash, BooleanConverter.Mode.AsString); }
            set { Trash = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary> SpecialPacksAllowed. </summary>
        [XmlIgnore]
        public bool SpecialPacksAllowed { get; set; }

        /// <summary> SpecialPacksAllowed. </summary>
        [XmlAttribute("SpecialPacksAllowed")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string SpecialPacksAllowedXml
        {
            // The text for SpecialPacksAllowed comes from BooleanConverter in Mode.AsString, as
            // for the other flags here.
            get { return BooleanConverter.ToString(SpecialPacksAllowed, BooleanConverter.Mode.AsString); }
            set { SpecialPacksAllowed = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }
    }

    /// <summary>
    /// ConveyorHandoverPointConfig for TIOSysManConveyorSystemConfig.
    /// </summary>
    public class TIOSysManConveyorHandoverPointConfig
    {
    }
}
