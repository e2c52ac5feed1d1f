/*
 * Maps an output response to and from XML. Status and ErrorDuringEject are typed properties the
 * serializer skips, and each has a string attribute property that converts on every get and set.
 * Code therefore works with the typed values, while only the strings appear in the XML.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using Fenriria.Lib.TIOMessage.Core;
using BooleanConverter = Fenriria.Lib.TIOMessage.Core.BooleanConverter;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManOutputResponse")]
    public class TIOSysManOutputResponse : TIOSysManOutputCommon
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public TIOSysManOutputResponse()
        {
        }

        /// <summary>
        /// StatusType is only an alias of Status; both read and write the same value, and only
        /// Status is serialized.
        /// </summary>
        [XmlIgnore]
        public OutputResponseStatus StatusType 
        { 
            get { return Status; }
            set { Status = value; }
        }

        [XmlIgnore]
        public OutputResponseStatus Status { get; set; }

        /// <summary>
        /// The serializer reads and writes the Status attribute through this string, converting
        /// with the shared StatusConverter each time.
        /// </summary>
        [XmlAttribute("Status")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StatusXml
        {
            get { return StatusConverter.ToString(Status); }
            set { Status = StatusConverter.ToEnum(value); }
        }
        /// <summary>
        /// One static converter instance serves every response.
        /// </summary>
        [XmlIgnore]
        static protected EnumConverter<OutputResponseStatus> StatusConverter = new EnumConverter<OutputResponseStatus>();

        /// <summary>
        /// Written through BooleanConverter string mode as the ErrorDuringEject attribute.
        /// </summary>
        [XmlIgnore]
        public bool ErrorDuringEject { get; set; }

        [XmlAttribute("ErrorDuringEject")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ErrorDuringEjectXml
        {
            get { return BooleanConverter.ToString(ErrorDuringEject, BooleanConverter.Mode.AsString); }
            set { ErrorDuringEject = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

    }
}
