using Fenriria.Lib.TIOMessage.Core;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Same content as the status response, sent under its own root name.
    /// </summary>
    [XmlRootAttribute("TIOTransSysStatusMessage")]
    public class TIOTransSysStatusMessage : TIOTransSysStatusCommon
    {

    }

    /// <summary>
    /// Reports emergency operation for a single transfer point.
    /// </summary>
    [XmlRootAttribute("TIOTransSysTransferPointStatusMessage")]
    public class TIOTransSysTransferPointStatusMessage : TIOTransSysCommon
    {

        /// <summary>
        /// True if the TransSys transfer point is switched into emergency operation
        /// </summary>
        [XmlIgnore]
        public bool EmergencyOperation { get; set; }

        /// <summary>
        /// Internal representation of the EmergencyOperation attribute for serialization
        /// </summary>
        [XmlAttribute("EmergencyOperation")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string EmergencyOperationXml
        {
            // The flag is written as text in AsString mode.
            get { return BooleanConverter.ToString(EmergencyOperation, BooleanConverter.Mode.AsString); }
            // Reads back using the same mode.
            set { EmergencyOperation = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

    }
}
