/*
 * Base for output messages. It holds order number, output number and sub-index, priority, external
 * order number and tenant as attributes, plus the order items.
 */
using System.Xml.Serialization;
using System.Xml;
using Fenriria.Lib.TIOMessage.Core;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManOutputCommon")]
    public class TIOSysManOutputCommon : TIOSysManMessage
    {
        public TIOSysManOutputCommon()
        { 
        }

        /// <summary>
        /// Marked XmlIgnore, so unlike OrderNumber below, RelatedOrderNumber never leaves memory.
        /// </summary>
        [XmlIgnore]
        public int RelatedOrderNumber { get; set; }

        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        [XmlAttribute("OutputNumber")]
        public int OutputNumber { get; set; }

        [XmlAttribute("OutputSubIndex")]
        public int OutputSubIndex { get; set; }

        [XmlAttribute("Priority")]
        public int Priority { get; set; }

        [XmlAttribute("ExternalOrderNumber")]
        public string ExternalOrderNumber { get; set; }

        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }

        /// <summary>
        /// XmlElement on a collection drops the wrapper: each item is written as a repeated
        /// OrderItem element directly under the message root.
        /// </summary>
        [XmlElement("OrderItem")]
        public TIOSysManOutputRequestOrderItems<TIOSysManOutputRequestOrderItem> OrderItems
        {
            get { return m_OrderItems; }
            set { m_OrderItems = value; }
        }
        [XmlIgnore]
        protected TIOSysManOutputRequestOrderItems<TIOSysManOutputRequestOrderItem> m_OrderItems = new TIOSysManOutputRequestOrderItems<TIOSysManOutputRequestOrderItem>();
    }
}
