/*
 * Pack-level message that states the expected handling of a pack. SupposedHandlingType and
 * SupposedHandling share one stored value, and only its text form, produced by SupposedHandlingXml
 * with one shared EnumConverter, appears in the XML.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOPrologPackHandlingCommon")]
    public class TIOPrologPackHandlingCommon : TIOPrologMachinePackCommon
    {
        /// <summary>
        /// Another name for SupposedHandling; both read and write the same stored value.
        /// </summary>
        [XmlIgnore]
        public TIOPrologPackHandlingType SupposedHandlingType
        {
            get => SupposedHandling;
            set => SupposedHandling = value;
        }

        [XmlIgnore]
        public TIOPrologPackHandlingType SupposedHandling { get; set; }

        /// <summary>
        /// The XML attribute shares its name with the enum property, which is XmlIgnore, so the two
        /// do not clash in the output.
        /// </summary>
        [XmlAttribute("SupposedHandling")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string SupposedHandlingXml
        {
            get => m_SupposedHandlingConverter.ToString(SupposedHandling);
            set => SupposedHandling = m_SupposedHandlingConverter.ToEnum(value);
        }

        [XmlIgnore]
        private static readonly EnumConverter<TIOPrologPackHandlingType> m_SupposedHandlingConverter =
            new EnumConverter<TIOPrologPackHandlingType>();
    }
}
