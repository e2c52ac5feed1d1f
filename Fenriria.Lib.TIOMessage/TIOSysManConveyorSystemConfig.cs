/*
 * Describes one conveyor system's configuration as an XML element. Scalar settings become
 * attributes, and the Disabled flag is written through a string shadow property. Outputs and
 * handover points are serialized as wrapped child lists. Both lists are created empty, so a newly
 * built instance has no null list.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using Fenriria.Lib.TIOMessage.Core;
using BooleanConverter = Fenriria.Lib.TIOMessage.Core.BooleanConverter;

namespace Fenriria.Lib.TIOMessage
{
    public class TIOSysManConveyorSystemConfig
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlIgnore]
        public bool Disabled { get; set; }

        /// <summary>
        /// XmlSerializer reads and writes this string instead of the ignored bool, and
        /// BooleanConverter in AsString mode converts in both directions. It is hidden from
        /// IntelliSense, which leaves Disabled as the member to use in code.
        /// </summary>
        [XmlAttribute("Disabled")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DisabledXml
        {
            get { return BooleanConverter.ToString(Disabled, BooleanConverter.Mode.AsString); }
            set { Disabled = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        [XmlAttribute("IpAddress")]
        public string IpAddress { get; set; }

        [XmlAttribute("TransportTimeout")]
        public int TransportTimeout { get; set; }

	    [XmlAttribute("TubeSystem")]
		public string TubeSystem { get; set; }

        [XmlArray("Outputs")]
        [XmlArrayItem("Output")]
        public System.Collections.Generic.List<TIOSysManConveyorOutputConfig> Outputs
        {
            get { return m_Outputs; }
            set { m_Outputs = value; }
        }
        [XmlIgnore]
        protected System.Collections.Generic.List<TIOSysManConveyorOutputConfig> m_Outputs = new System.Collections.Generic.List<TIOSysManConveyorOutputConfig>();

        [XmlArray("HandoverPoints")]
        [XmlArrayItem("HandoverPoint")]
        public System.Collections.Generic.List<TIOSysManConveyorHandoverPointConfig> HandoverPoints
        {
            get { return m_HandoverPoints; }
            set { m_HandoverPoints = value; }
        }
        [XmlIgnore]
        protected System.Collections.Generic.List<TIOSysManConveyorHandoverPointConfig> m_HandoverPoints = new System.Collections.Generic.List<TIOSysManConveyorHandoverPointConfig>();
    }
}
