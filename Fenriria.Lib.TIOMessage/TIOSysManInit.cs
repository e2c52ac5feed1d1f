/*
 * Defines the init handshake messages. A common base carries the program name and version
 * attributes. The request adds a string-backed bool flag and a UTC timestamp string, and the
 * response has no fields beyond the base.
 */
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;
using BooleanConverter = Fenriria.Lib.TIOMessage.Core.BooleanConverter;
using System.ComponentModel;
namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManInitCommon")]
    public class TIOSysManInitCommon : TIOSysManMessage
    {
        public TIOSysManInitCommon()
        {
        }

        [XmlAttribute("ProgramName")]
        public string ProgramName { get; set; }

        [XmlAttribute("ProgramVersion")]
        public string ProgramVersion { get; set; }
    }

    [XmlRoot("TIOSysManInitRequest")]
    public class TIOSysManInitRequest : TIOSysManInitCommon
    {
        public TIOSysManInitRequest()
        {
        }

        [XmlIgnore]
        public bool TreatPacksWithErrorDuringEjectAsOutput { get; set; }

        /// <summary>
        /// XmlSerializer uses this string instead of the ignored bool; BooleanConverter in AsString
        /// mode does the conversion both ways.
        /// </summary>
        [XmlAttribute("TreatPacksWithErrorDuringEjectAsOutput")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string TreatPacksWithErrorDuringEjectAsOutputXml
        {
            get { return BooleanConverter.ToString(TreatPacksWithErrorDuringEjectAsOutput, BooleanConverter.Mode.AsString); }
            set { TreatPacksWithErrorDuringEjectAsOutput = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary>
        /// Kept as a raw string; this class does no date parsing or formatting.
        /// </summary>
        [XmlAttribute("UtcDINDateTime")]
        public string UtcDINDateTime { get; set; }
    }

    [XmlRoot("TIOSysManInitResponse")]
    public class TIOSysManInitResponse : TIOSysManInitCommon
    {
        public TIOSysManInitResponse()
        {
        }
    }
}
