using System;
using System.Linq;
using System.Xml.Serialization;


namespace Fenriria.Lib.TIOMessage
{    
    /// <summary>
    /// Transaction common message
    /// Holds root tag, header and counter.
    /// All Transaction message types (always starting with T are derived from TIOTransSysCommon)
    /// </summary>
    /// <remarks>
    /// This message format is required for FENRIRIA2FENRIRIA_MODE_P31 and FENRIRIA2FENRIRIA_MODE_P32 of TIOTransSys
    /// </remarks>
    [TIOMessageSerialize(TIOMessageOuterRootName.XML, RemoveEncoding = true, RemoveNamespace = true)]
    [XmlRootAttribute("TIOTransSysCommon")]
    public class TIOTransSysCommon : TIOMessage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TIOTransSysCommon class.
        /// </summary>
        public TIOTransSysCommon() { }

        #endregion

        #region Serializable Properties

        /// <summary>
        /// Internal message counter. Used to pair TIOTransSysCommon based responses with 
        /// incoming TIOTransSysCommon based commands.
        /// </summary>
        /// <value>A number that identifies a specific command / reply pair or event type. If 
        /// any transactions based event (like related to a command) is sent then it should 
        /// be sent with the counter of the related command.</value>
        [XmlAttributeAttribute("ID")]
        public int ID { get; set; }

        /// <summary>
        /// Identifies the transfer point that sent the message.
        /// </summary>
        /// <value>The name of the transfer point used by the inter instance communication</value>
        [XmlAttributeAttribute("TransferPoint")]
        public string TransferPoint { get; set; }

        #endregion

    }
}
