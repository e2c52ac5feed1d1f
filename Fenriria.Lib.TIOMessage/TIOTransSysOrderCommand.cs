using System;
using System.Linq;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Allows to define the command type used with the order message.
    /// </summary>
    [XmlRootAttribute("TIOTransSysOrderCommon")]
    public class TIOTransSysOrderCommon : TIOTransSysCommon
    {

        #region Serializable Properties

        /// <summary>
        /// This is the output value used to decide where to send packs.<br/>
        /// TECHNICAL HINT: The value is evaluated with every TransSys based connection protocol.
        /// </summary>
        [XmlAttribute()]
        public string Output { get; set; }

        /// <summary>
        /// Defines what shuld happen with the order.
        /// "Normal" means output of the pack. If the command is not present,
        /// Normal is assumed.
        /// </summary>
        [XmlIgnore]
        public TIOTransSysOrderCommandType Command { get; set; }

        /// <summary>
        /// XML serializable proxy to encode/decode the order command type enum.
        /// </summary>
        /// <value>Internal represantation of the command type</value>
        [XmlAttribute("Command")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string CommandXml
        {
            // Command is XmlIgnore, so the "Command" attribute only exists through this proxy.
            get { return CommandConverter.ToString(Command); }
            // Whether a missing attribute gives Normal depends on the enum's default and on the
            // converter.
            set { Command = CommandConverter.ToEnum(value); }
        }

        #endregion

        #region PrivateData

        /// <summary>Proxy class for type and XML representation matching</summary>
        /// <remarks>This must be declared XmlIgnore or an XML treenode with this name is added.</remarks>
        [XmlIgnore]
        protected static Core.EnumConverter<TIOTransSysOrderCommandType> CommandConverter = new Core.EnumConverter<TIOTransSysOrderCommandType>();

        #endregion

    }

    /// <summary>
    /// Order command; whether PackDetails and the records are written depends on ProtocolMode.
    /// </summary>
    [XmlRootAttribute("TIOTransSysOrderCommand")]
    public class TIOTransSysOrderCommand : TIOTransSysOrderCommon
    {
        /// <summary>
        /// This is the protomode required for TransSys to serialize / deserialize and process 
        /// TransSys messages correctly. ProtocolMode defines which messages TransSys can 
        /// understand. TransSys is downlevel compatible. Moreover the mode of the Fenriria2Fenriria message, 
        /// defines if message extensions with TIOTransSysPackData and TIOTransSysPackDetails are present 
        /// or not. 
        /// </summary>
        /// <value>ProtocolMode read from the command and store over the lifetime of a 
        /// connection. Used in response and event messages to decide which protocol modes 
        /// are supported / not supported.</value>
        [XmlIgnore]
        public TIOTransSysProtocolMode ProtocolMode { get; set; }

        /// <summary>
        /// Depending on the ProtocolMode this defines how TransSys handles incoming pack 
        /// details. Please not that TransSys sends information about pack details if PMA 
        /// has received pack details for that order. During simulation runs TransSys does not 
        /// care about the PackDetails tag described in Fenriria2Fenriria mode 2 because packs are not 
        /// really output. PMA usually does not care about CIO downlevel extensions.
        /// </summary>
        [XmlIgnore]
        public TIOTransSysPackDetailsType PackDetails { get; set; }

        /// <summary>
        /// Internal attribute used to interface the enum property to the XML serializer
        /// </summary>
        [XmlAttribute("PackDetails")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string PackDetailsXml
        {
            // This proxy is written only when PackDetailsXmlSpecified is true.
            get { return PackDetailsConverter.ToString(PackDetails); }
            set { PackDetails = PackDetailsConverter.ToEnum(value); }
        }

        /// <summary>
        /// This is the inner list of pack details used by the message wrapper.
        /// </summary>
        [XmlElement("Record")]
        public TIOTransSysPackDataList<TIOTransSysPackData> Records
        {
            // XmlElement("Record") makes each record a direct child element with no wrapper.
            get { return m_Records; }
            // The reference is stored as is; BeforeSerialize walks this list, so a null list would
            // throw there.
            set { m_Records = value; }
        }

        #region Helper properties

        /// <summary>
        /// Helper property to detect if packmode was present in the message or not. 
        /// This is used by the serializer to decided if the pack tag should be serialized.
        /// Only applies to client side serialization. Please note that the first command 
        /// sent by downlevel PMAs is always P31. Its sent when PMA connects to TransSys.
        /// Remaining protocol exchange is done according to the specified mode.
        /// </summary>
        /// <remarks>  
        /// Client 
        ///     - Controlled by ProtocolMode
        /// Server 
        ///     - P31: True
        ///     - P32: False
        /// </remarks>
        [XmlIgnore]
        public bool PackDetailsXmlSpecified
        {
            // XmlSerializer uses this "Specified" convention: PackDetails is written only in
            // Fenriria protocol mode.
            get { return ProtocolMode == TIOTransSysProtocolMode.Fenriria; }
        }

        /// <summary>
        /// Helper property to detect if pack records were present in the message or not. 
        /// This is used by the deserializer to decide if the inner record tags should be 
        /// decoded or not.
        /// </summary>
        /// <remarks>
        /// Client
        ///     - Controlled by ProtocolMode
        /// Server
        ///     - P31: True 
        ///     - P32: False
        /// </remarks>
        [XmlIgnore]
        public bool RecordsSpecified
        {
            // Records are written only when PackDetails is written and its value is not None.
            get { return this.PackDetailsXmlSpecified && this.PackDetails != TIOTransSysPackDetailsType.None; }
        }

        /// <summary>
        /// Events used to copy the property value down to the detail records before serializing happens.
        /// </summary>
        public override void BeforeSerialize()
        {
            // The base hook runs first, and then PackDetails is pushed down, because each record's
            // WriteXml needs it to pick what to write.
            base.BeforeSerialize();
            foreach (var rec in Records)
            {
                // Without this step every record keeps its own default PackDetails, and what it
                // writes would not follow the command.
                rec.PackDetails = this.PackDetails;
            }
        }
        #endregion

        #region PrivateData

        /// <summary>
        /// Constructor of the command. 
        /// Just a safety measure to avoid null reference access.
        /// </summary>
        public TIOTransSysOrderCommand() : base() { }

        /// <summary>
        /// Proxy class for type and xml representation matching
        /// </summary>
        /// <remarks>This must be declared XmlIgnore or an XML treenode with this name is added.</remarks>
        [XmlIgnore]
        protected static Core.EnumConverter<TIOTransSysPackDetailsType> PackDetailsConverter = new Core.EnumConverter<TIOTransSysPackDetailsType>();

        /// <summary>
        /// The internal list of pack records.
        /// </summary>
        [XmlIgnore]
        protected TIOTransSysPackDataList<TIOTransSysPackData> m_Records = new TIOTransSysPackDataList<TIOTransSysPackData>();

        #endregion

    }    
}
