using Fenriria.Lib.TIOMessage.Core;
using System.Linq;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Shared base for status response and status message; OutputDetails starts as an empty list.
    /// </summary>
    [XmlRootAttribute("TIOTransSysStatusCommon")]
    public class TIOTransSysStatusCommon : TIOTransSysCommon
    {
        /// <summary>
        /// Describes all outputs / Chutes in the system
        /// </summary>
        [XmlIgnore]
        protected TIOTransSysOutputDetailList<TIOTransSysOutputDetail> m_OutputDetails = new TIOTransSysOutputDetailList<TIOTransSysOutputDetail>();

        /// <summary>
        /// Identifies the output related to the message. Empty if Overall Status
        /// </summary>
        [XmlAttribute("SelectedOutput")]
        public string SelectedOutput { get; set; }

        /// <summary>
        /// Reflects the overall status of TransSys. False if at least one 
        /// output is blocked.
        /// </summary>
        [XmlIgnore]
        public bool Operational { get; set; }

        /// <summary>
        /// Internal representation of the overall attribute
        /// </summary>
        [XmlAttribute("Operational")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string OperationalXml
        {
            // Booleans are written as text in AsString mode, like the other status flags.
            get { return BooleanConverter.ToString(Operational, BooleanConverter.Mode.AsString); }
            // Reads back using the same AsString mode.
            set { Operational = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary>
        /// This value contains a list of all outputs in the system and their 
        /// operating state.
        /// </summary>
        [XmlElement("OutputDetail")]
        public TIOTransSysOutputDetailList<TIOTransSysOutputDetail> OutputDetails
        {
            // OutputDetails is XmlElement, so the output details appear as repeated "OutputDetail"
            // children.
            get { return m_OutputDetails; }
            // The given reference is stored; null is not replaced.
            set { m_OutputDetails = value; }
        }

        /// <summary>
        /// True if TransSys is ready to accept orders (false when switching 
        /// mode from extract to store, false when extract/store not permitted 
        /// by safety (no container in loading/unloading area of Fenriria) 
        /// false under any other conditions (i.e. one container in between 
        /// loading/unloading area, simulation not started, program not ready).
        /// </summary>
        [XmlIgnore]
        public bool Ready { get; set; }

        /// <summary>
        /// Internal representation of the ready attribute for serialization
        /// </summary>
        [XmlAttribute("Ready")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string ReadyXml
        {
            // Ready is written through BooleanConverter in AsString mode.
            get { return BooleanConverter.ToString(Ready, BooleanConverter.Mode.AsString); }
            // Reads back using the same mode that the getter uses.
            set { Ready = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary>
        /// This value is set if there is no complete pack in a free position and PMA must wait until 
        /// TransSys becomes Ready again.
        /// </summary>
        /// <remarks>1.1.0.38884: New in TransSys and PMA</remarks>
        [XmlAttribute("BusyForOutput")]
        public string BusyForOutput { get; set; }

    }
}
