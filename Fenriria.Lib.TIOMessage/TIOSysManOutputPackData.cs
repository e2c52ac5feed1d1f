/*
 * Pack data for output. It adds output number, sub-index and label state to the basic pack fields,
 * and comes with a typed list for collecting it.
 */
namespace Fenriria.Lib.TIOMessage
{
    [System.Xml.Serialization.XmlRoot("TIOSysManOutputPackData")]
    public class TIOSysManOutputPackData : TIOSysManBasicPackData
    {
        public TIOSysManOutputPackData()
        {
        }

        [System.Xml.Serialization.XmlAttribute("OutputNumber")]
        public int OutputNumber { get; set; }

        [System.Xml.Serialization.XmlAttribute("OutputSubIndex")]
        public int OutputSubIndex { get; set; }

        [System.Xml.Serialization.XmlAttribute("LabelState")]
        public LabelState LabelState { get; set; }
    }

    /// <summary>
    /// Limits the generic list to TIOSysManOutputPackData and its subtypes that have a public
    /// parameterless constructor.
    /// </summary>
    public class TIOSysManOutputPackDataList<T> : TIOMessageItemList<T> where T : TIOSysManOutputPackData, new()
    {
        public TIOSysManOutputPackDataList() : base() { }
    }
}
