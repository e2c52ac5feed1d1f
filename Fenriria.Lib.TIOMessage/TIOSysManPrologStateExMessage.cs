using System;

using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Response der Skript-Engine auf die Anfrage des aktuellen Pro-/Epilog-Status.
    /// </summary>
    [XmlRoot("TIOSysManPrologStateExMessage")]    
    public class TIOSysManPrologStateExMessage : TIOSysManPrologCommon
    {
        #region Constructors

        /// <summary>
        /// The serializer needs this parameterless constructor to create the message while reading
        /// XML.
        /// </summary>
        public TIOSysManPrologStateExMessage()
            : base()
        {
        }

        #endregion

        #region Serializable Properties

        /// <summary>
        /// Name des aktuellen Pro-/Epiloges wie er im Skript-Editor angezeigt wird.
        /// </summary>
        [XmlAttribute("PrologName")]
        public string PrologName { get; set; }

        /// <summary>
        /// Fehlercode mit dem das Skript beendet wurde.
        /// 0 - Kein Fehler
        /// </summary>
        [XmlAttribute("ErrorCode")]
        public int ErrorCode { get; set; }

        /// <summary>
        /// Fehlertext mit dem das Skript beendet wurde.
        /// </summary>
        [XmlAttribute("ErrorText")]
        public string ErrorText { get; set; }

        /// <summary>
        /// Aktueller erweiterter Status des Pro- bzw. Epilogs
        /// </summary>
        [XmlIgnore]
        public SysManPrologStateExType StateEx { get; set; }

        #endregion

        #region Properties for use with XML

        /// <summary>
        /// Enum converter instance for the extended prolog state enum type
        /// </summary>
        [XmlIgnore]
        private static readonly Core.EnumConverter<SysManPrologStateExType> m_StateExConverter = new Core.EnumConverter<SysManPrologStateExType>();

        /// <summary>
        /// Internal representation of the status.
        /// </summary>
        [XmlAttribute("StateEx")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string StateExXml
        {
            // StateEx itself is XmlIgnore, so this string proxy is the only way the state reaches
            // the XML attribute; the converter decides the text for each enum value.
            get { return m_StateExConverter.ToString(StateEx); }
            // Text coming in from XML is mapped back to the enum here, so the "StateEx" attribute
            // fills StateEx during deserialization.
            set { StateEx = m_StateExConverter.ToEnum(value); }
        }

        #endregion
    }
}
