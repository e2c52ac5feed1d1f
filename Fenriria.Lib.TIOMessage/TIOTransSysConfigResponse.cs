using Fenriria.Lib.TIOMessage.Core;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// TIOTransSysConfigMessage reuses this class with only a different root name.
    /// </summary>
    [XmlRootAttribute("TIOTransSysConfigResponse")]
    public class TIOTransSysConfigResponse : TIOTransSysCommon
    {
        /// <summary>
        /// Name of the program that sends the configuration.
        /// </summary>
        [XmlAttribute("ProgramName")]
        public string ProgramName { get; set; }

        /// <summary>
        /// Version of the sending program, stored as text.
        /// </summary>
        [XmlAttribute("ProgramVersion")]
        public string ProgramVersion { get; set; }

        /// <summary>
        /// Length of the containers in mm
        /// </summary>
        [XmlAttribute()]
        public int ContainerLength { get; set; }

        /// <summary>
        /// Diameter of the containers in mm
        /// </summary>
        [XmlAttribute()]
        public int ContainerDiameter { get; set; }

        /// <summary>
        /// True if packs are output one at a time. False otherwise.
        /// </summary>
        [XmlAttribute()]
        public bool OutputSinglePack { get; set; }

        /// <summary>
        /// This describes how the system handles packs. Before TransSys will deliver 
        /// PMA must receive and save some server specific data. In combination with 
        /// the pack details type this defines what the message must contain.
        /// </summary>
        [XmlIgnore]
        public TIOTransSysPackHandlingType PackHandling { get; set; }

        /// <summary>
        /// Internal representation of the pack handling type enum. Used to make data 
        /// serializable.
        /// </summary>
        [XmlAttribute("PackHandling")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string PackHandlingXml
        {
            // PackHandling is XmlIgnore, so this proxy is what carries it to and from the
            // "PackHandling" attribute.
            get { return PackHandlingConverter.ToString(PackHandling); }
            // Incoming text is turned into the enum by the shared static converter.
            set { PackHandling = PackHandlingConverter.ToEnum(value); }
        }

        /// <summary>
        /// PMA calls PrepareOutput to prepare an order for output. The interface specifies 
        /// whether PMA needs to enter detail information or not, If the protocolmode parameter 
        /// in the _ini file is set to CIO then this must match. If its set to Fenriria than the 
        /// PackHandling property determines whether this needs to be set or not. The next time 
        /// TransSys connects to PMA it will send information about the expected details together with 
        /// details about packs that PMA sends in an output message.
        /// </summary>
        [XmlIgnore]
        public TIOTransSysPackDetailsType PackDetails { get; set; }

        /// <summary>
        /// Internal representation of the pack details type. Used to make data serializable.
        /// </summary>
        [XmlAttribute("PackDetails")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string PackDetailsXml
        {
            // PackDetails is written and read through this proxy to the "PackDetails" attribute.
            get { return PackDetailsConverter.ToString(PackDetails); }
            // Incoming text is mapped back to TIOTransSysPackDetailsType.
            set { PackDetails = PackDetailsConverter.ToEnum(value); }
        }

        /// <summary>
        /// List of Outputs / Chutes
        /// </summary>
        [XmlElement("Output")]
        public TIOMessageItemList<TIOTransSysOutputData> Outputs { get; set; } = new TIOMessageItemList<TIOTransSysOutputData>();

        /// <summary>
        /// A converter class for pack handling type enum.
        /// </summary>
        [XmlIgnore]
        private static readonly Core.EnumConverter<TIOTransSysPackHandlingType> PackHandlingConverter = new EnumConverter<TIOTransSysPackHandlingType>();

        /// <summary>
        /// A converter class for pack details type enum.
        /// </summary>
        [XmlIgnore]
        private static readonly Core.EnumConverter<TIOTransSysPackDetailsType> PackDetailsConverter = new EnumConverter<TIOTransSysPackDetailsType>();
    }

    /// <summary>
    /// Same content as the config response, but sent as its own message under a different root
    /// name.
    /// </summary>
    [XmlRootAttribute("TIOTransSysConfigMessage")]
    public class TIOTransSysConfigMessage : TIOTransSysConfigResponse
    {        
        /// <summary>
        /// Adds nothing to the response fields.
        /// </summary>
        public TIOTransSysConfigMessage() : base() { }
    }   
}
