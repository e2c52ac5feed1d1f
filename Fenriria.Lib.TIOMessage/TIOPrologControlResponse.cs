/*
 * A control reply that adds a result to the error code and text; Result reaches the XML only as
 * text, through ResultXml and one shared EnumConverter.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOPrologControlResponse")]
    public class TIOPrologControlResponse : TIOPrologControlCommon
    {
        /// <summary>
        /// Another name for Result; both read and write the same stored value.
        /// </summary>
        [XmlIgnore]
        public TIOPrologControlResultType ResultType
        {
            get => Result;
            set => Result = value;
        }

        [XmlIgnore]
        public TIOPrologControlResultType Result { get; set; }

        /// <summary>
        /// The Result attribute is written from and read into the Result enum, which is itself
        /// XmlIgnore.
        /// </summary>
        [XmlAttribute("Result")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ResultXml
        {
            get => m_ResultConverter.ToString(Result);
            set => Result = m_ResultConverter.ToEnum(value);
        }

        [XmlIgnore]
        private static readonly EnumConverter<TIOPrologControlResultType> m_ResultConverter =
            new EnumConverter<TIOPrologControlResultType>();
    }
}
