/*
 * One order item of an output message. It identifies stock by item, pack, barcode, batch, serial
 * number and location, and carries an optional minimum expiry date and its own Pack elements. A
 * generic list type collects these items.
 */
using System.Xml.Serialization;
using System;
using System.Xml;
using System.ComponentModel;

namespace Fenriria.Lib.TIOMessage
{
    [XmlRoot("TIOSysManOutputRequestOrderItem")]
    public class TIOSysManOutputRequestOrderItem : TIOMessageRecord
    {
        public TIOSysManOutputRequestOrderItem()
        { 
        }

		[XmlAttribute("ItemId")]
		public int ItemId { get; set; }

		[XmlAttribute("PackId")]
		public int PackId { get; set; }

		[XmlAttribute("BarCode")]
        public string BarCode { get; set; }

        [XmlAttribute("BatchNumber")]
        public string BatchNumber { get; set; }

        [XmlAttribute("ExternalIdCode")]
        public string ExternalIdCode { get; set; }

        [XmlAttribute("SerialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Follows XmlSerializer's Specified pattern for MinExpiryDate: while this is false, which
        /// is its default, the MinExpiryDateInt attribute is not written.
        /// </summary>
        [XmlIgnore]
        public bool MinExpiryDateSpecified;

        [XmlAttribute("MinExpiryDateInt")]
		public DateTime MinExpiryDate { get; set; }

		/// <summary>
		/// The same DateTime also goes out as the MinExpiryDate attribute, converted by
		/// DateConverter; MinExpiryDateSpecified does not govern this string form.
		/// </summary>
		[XmlAttribute("MinExpiryDate")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string MinExpiryDateAsXml
		{
			get { return DateConverter.ToXml(MinExpiryDate); }
		    set { MinExpiryDate = DateConverter.FromXml(value); }
		}

		[XmlAttribute("Quantity")]
        public int Quantity { get; set; }

        [XmlAttribute("OpenedPacksQuantity")]
        public int OpenedPacksQuantity { get; set; }

        [XmlAttribute("Position")]
        public string Position { get; set; }

        [XmlAttribute("StockLocationID")]
        public string StockLocationID { get; set; }

        /// <summary>
        /// Each pack is a repeated Pack element directly inside the item, with no wrapper element.
        /// </summary>
        [XmlElement("Pack")]
        public TIOSysManOutputPackDataList<TIOSysManOutputPackData> Packs
        {
            get { return m_Packs; }
            set { m_Packs = value; }
        }
        [XmlIgnore]
        protected TIOSysManOutputPackDataList<TIOSysManOutputPackData> m_Packs = new TIOSysManOutputPackDataList<TIOSysManOutputPackData>();
    }

    /// <summary>
    /// Limits the generic list to TIOSysManOutputRequestOrderItem and its subtypes that have a
    /// public parameterless constructor.
    /// </summary>
    public class TIOSysManOutputRequestOrderItems<T> : TIOMessageItemList<T> where T : TIOSysManOutputRequestOrderItem, new()
    {
        public TIOSysManOutputRequestOrderItems() : base() { }
    }
}
