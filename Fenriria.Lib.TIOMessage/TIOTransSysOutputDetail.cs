/*
 * Per-output status record plus a typed list of such records, used by
 * TIOTransSysStatusCommon.OutputDetails. The Operational flag is kept as a bool and exposed to XML
 * as text through BooleanConverter in AsString mode.
 */
using System;
using System.Xml.Serialization;
using Fenriria.Lib.TIOMessage.Core;

namespace Fenriria.Lib.TIOMessage
{
    public class TIOTransSysOutputDetail : TIOMessageRecord
    {
        #region Serializable Properties

        /// <summary>
        /// Value identifying the output
        /// </summary>
        [XmlAttribute()]
        public string Output { get; set; }

        /// <summary>
        /// Describes if the output is operational or not
        /// </summary>
        [XmlIgnore]
        public bool Operational { get; set; }

        /// <summary>
        /// Internal serializable representation of the operational attribute
        /// </summary>
        [XmlAttribute("Operational")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string OperationalXml
        {
            // XmlSerializer reads and writes this string proxy under the Operational attribute;
            // code should use the bool property instead.
            get { return BooleanConverter.ToString(Operational, BooleanConverter.Mode.AsString); }
            set { Operational = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        #endregion


        public TIOTransSysOutputDetail()
        { }
    }

    /// <summary>
    /// The constraint limits items to TIOTransSysOutputDetail or derived types with a parameterless
    /// constructor, which deserialization needs in order to create each item.
    /// </summary>
    [XmlRootAttribute("TIOTransSysOutputDetailList")]
    public class TIOTransSysOutputDetailList<T> : TIOMessageItemList<T> where T : TIOTransSysOutputDetail, new()
    {
        public TIOTransSysOutputDetailList()
        { }
    }       
}
