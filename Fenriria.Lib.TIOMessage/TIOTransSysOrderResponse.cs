using System.Linq;
using System.Xml.Serialization;


namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Answer to an order command; it carries Output and Command from TIOTransSysOrderCommon.
    /// </summary>
    [XmlRootAttribute("TIOTransSysOrderResponse")]
    public class TIOTransSysOrderResponse : TIOTransSysOrderCommon
    {
        
        /// <summary>
        /// Result status of the request
        /// </summary>
        [XmlIgnore]
        public TIOTransSysOrderStatusType Status { get; set; }

        /// <summary>
        /// XML serializable proxy to encode/decode the order command status enum.
        /// </summary>
        /// <value>Internal represantation of the status</value>
        [XmlAttribute("Status")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string StatusXml
        {
            // Status is XmlIgnore; this proxy holds it on the "Status" attribute.
            get { return StatusConverter.ToString(Status); }
            // Incoming text is mapped to TIOTransSysOrderStatusType by the shared converter.
            set { Status = StatusConverter.ToEnum(value); }
        }

        /// <summary>
        /// Error code if error occured 
        /// </summary>
        /// <value>0 on successfull operation, ErrorCode not empty</value>
        [XmlAttribute("ErrorCode")]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Error message if error occured 
        /// </summary>
        /// <value>Empty on success, not empty on error</value>
        [XmlAttribute("ErrorText")]
        public string ErrorText { get; set; }

        #region private data and methods
        /// <summary>Proxy class for type and XML represantation matching</summary>
        /// <remarks>This must be declared XmlIgnore or an XML treenode with this name is added.</remarks>
        [XmlIgnore]
        protected static Core.EnumConverter<TIOTransSysOrderStatusType> StatusConverter = new Core.EnumConverter<TIOTransSysOrderStatusType>();
        
        #endregion
    }


    /// <summary>
    /// This message is used as a response to extracted trays from the output area.
    /// How this is initiated depends on the extractmode parameter in the TransSys.ini
    /// </summary>
    public class TIOTransSysOrderComplete : TIOTransSysCommon
    {
        /// <summary>
        /// Number of the order that has been completed.
        /// </summary>
        [XmlAttribute()]
        public int OrderNumber { get; set; }

        /// <summary>
        /// The output the tray was taken from.
        /// </summary>
        [XmlAttribute()]
        public string Output { get; set; }

        /// <summary>
        /// This value is optional and used to keep logging information from receiving PMAs.<br/>
        /// Description from TECHNICAL INTERFACE MODEL BETWEEN TransSypPMA AND TransSys, version 2.00<br/>
        /// <i>ExternalOrderNumber [PMA]:   
        /// If PMA supports complex tasks, it will send a notification into this attribute after the pack has been taken out of the output area. 
        /// This information will be used by TransSys for interface user information only.
        /// It will not be further notified nor processed!  PMA might also re-use the attribute provided through
        /// PrepareOutput as well, for example the pick-id from the order data.
        /// <b>CAUTION:</b>  
        ///     If the responsibility of PMA is to do setting the pack out of the output area (i.e. onto the PMA's transfer belt).
        ///     Then PMA should send that information with the command CmdMessageType == 292 instead. 
        /// </i>
        /// </summary>
        [XmlAttribute()]
        public string ExternalOrderNumber { get; set; }
    } 

    /// <summary>
    /// A manual order command; OrderNumber is an int, so "blank" in practice means it defaults to
    /// 0.
    /// </summary>
    public class TIOTransSysManualOrderCommand : TIOTransSysOrderCommon
    {
        /// <summary>
        /// This field must be empty for client based devices. PMAs must leave the order number blank.
        /// This parameter is part of response messages with TransSys.
        /// </summary>
        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

    }
}
