using Fenriria.Lib.TIOMessage.Core;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Handles its own XML through IXmlSerializable, so the XmlAttribute markers on its properties
    /// are not what the serializer uses for this type.
    /// </summary>
    public class TIOTransSysPackData : TIOMessageRecord, IXmlSerializable
    {
        #region Serializable Properties

        /// <summary>
        /// Identification number. Must match the number of the previously received TIOTransSysPackData.
        /// </summary>
        [XmlAttribute()]
        public int Pack { get; set; }

        /// <summary>
        /// Height of the charge in mm
        /// </summary>
        [XmlAttribute()]
        public int Height { get; set; }

        /// <summary>
        /// The width of the charge in mm
        /// </summary>
        [XmlAttribute()]
        public int Width { get; set; }

        /// <summary>
        /// The depth of the charge in mm
        /// </summary>
        [XmlAttribute()]
        public int Depth { get; set; }

        /// <summary>
        /// True if the charge is a special container. False otherwise.
        /// </summary>
        [XmlIgnore]
        public bool Special { get; set; }

        /// <summary>
        /// Internal representation of special attribute
        /// </summary>
        [XmlAttribute("Special")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string SpecialXml
        {
            get { return BooleanConverter.ToString(Special, BooleanConverter.Mode.AsString); }
            set { Special = BooleanConverter.ToBoolean(value, BooleanConverter.Mode.AsString); }
        }

        /// <summary>
        /// Country code
        /// </summary>
        [XmlAttribute()]
        public int Country { get; set; }

        /// <summary>
        /// Codetype. e.g. PZN, GTIN.
        /// </summary>
        [XmlAttribute()]
        public int CodeType { get; set; }

        /// <summary>
        /// Unique coding of the article.
        /// </summary>
        [XmlAttribute()]
        public string ProductCode { get; set; }

        /// <summary>
        /// ATTENTION: Optional, not yet implemented attribute. Present in TIOProd programs but might not be used.
        /// Unique Autoscan value.
        /// </summary>
        [XmlAttribute()]
        public string ScanCode { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Value of OrderNumber sent in message with orders to be output
        /// </summary>
        [XmlAttribute()]
        public int OutputNumber { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Value on  application side of order causing the pack to be monted on a carrier.
        /// </summary>
        [XmlAttribute()]
        public int OrderNumber { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Value of output component (PMA) that requested the shipment.
        /// </summary>
        [XmlAttribute("ItSystemOrderNumber")]
        public string ItSystemOrderNumber { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Number of requester component (application or intelligent output, e.g. PMA)
        /// </summary>
        [XmlAttribute()]
        public int RequesterNumber { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Expiry date in YYYYMMDD format.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("Date as int?")]
        [XmlAttribute()]
        public int ExpiryDate { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Batch number of article.
        /// </summary>
        [XmlAttribute()]
        public string BatchNumber { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Article code provided by KNZ
        /// </summary>
        [XmlAttribute()]
        public string ExternalIdCode { get; set; }

        /// <summary>
        /// Optional, may be reported by PMA
        /// Serial number of article.
        /// </summary>
        [XmlAttribute()]
        public string SerialNumber { get; set; }

        #endregion

        /// <summary>
        /// Internal stuff to keep track of the outer root.
        /// Used to decide if details must be serialized or not.
        /// Not part of the interface.
        /// </summary>
        [XmlIgnore]
        internal TIOTransSysPackDetailsType PackDetails { get; set; }

        #region Special implementation instead of attribute serialization

        /// <summary>
        /// Is not used by runtime. With this method the XmlSerializer determines how to processe the XML tag. In this case the XML tag has a different name than the serialize.
        /// </summary>
        /// <returns>always null</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returning null from GetSchema is what IXmlSerializable implementations are expected
            // to do.
            return null;
        }

        /// <summary>
        /// Deserialize the XML tag
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // Only attributes are read; if an attribute is missing, its property keeps the value
            // it had before.
            while (reader.MoveToNextAttribute())
            {
                // The names match the property names exactly (nameof), so renaming a property also
                // renames the attribute it reads.
                if (reader.Name == nameof(Pack))
                {
                    // ReadContentAsInt throws when the text is not an integer, and that stops the
                    // whole read.
                    Pack = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(Height))
                {
                    Height = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(Width))
                {
                    Width = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(Depth))
                {
                    Depth = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(Special))
                {
                    // Goes through the SpecialXml setter, so the same boolean text format is used
                    // for reading and writing.
                    SpecialXml = reader.ReadContentAsString();
                }
                if (reader.Name == nameof(Country))
                {
                    Country = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(CodeType))
                {
                    CodeType = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(ProductCode))
                {
                    ProductCode = reader.ReadContentAsString();
                }
                if (reader.Name == nameof(ScanCode))
                {
                    ScanCode = reader.ReadContentAsString();
                }
                if (reader.Name == nameof(OutputNumber))
                {
                    OutputNumber = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(OrderNumber))
                {
                    OrderNumber = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(ItSystemOrderNumber))
                {
                    ItSystemOrderNumber = reader.ReadContentAsString();
                }
                if (reader.Name == nameof(RequesterNumber))
                {
                    RequesterNumber = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(ExpiryDate))
                {
                    // ExpiryDate is read as one integer, for example 20251231 for YYYYMMDD.
                    ExpiryDate = reader.ReadContentAsInt();
                }
                if (reader.Name == nameof(BatchNumber))
                {
                    BatchNumber = reader.ReadContentAsString();
                }
                if (reader.Name == nameof(ExternalIdCode))
                {
                    ExternalIdCode = reader.ReadContentAsString();
                }
                if (reader.Name == nameof(SerialNumber))
                {
                    SerialNumber = reader.ReadContentAsString();
                }
            }
            // Moves past the whole element, its end tag included, once its attributes are read. Any
            // child content is not handled here.
            reader.Skip();
        }

        /// <summary>
        /// Serialize the XML tag. Based on PackDetails this either returns pack alone or the complete pack information.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            // pack information only 
            Action<XmlWriter> writePackTag = (w) =>
            {
                // Each value is written with ToString() and no culture is given, so the current
                // culture is used.
                w.WriteAttributeString(nameof(Pack), this.Pack.ToString());
                w.WriteAttributeString(nameof(Height), this.Height.ToString());
                w.WriteAttributeString(nameof(Width), this.Width.ToString());
                w.WriteAttributeString(nameof(Depth), this.Depth.ToString());
                // Written through SpecialXml so it stays symmetric with the way ReadXml reads it.
                w.WriteAttributeString(nameof(Special), this.SpecialXml);
            };

            // full pack information
            Action<XmlWriter> writePackCompleteTag = (w) =>
            {
                w.WriteAttributeString(nameof(Country), Country.ToString());
                w.WriteAttributeString(nameof(CodeType), CodeType.ToString());
                // WriteAttributeString is handed the string as it is; string properties that were
                // never set are null here.
                w.WriteAttributeString(nameof(ProductCode), ProductCode);
                w.WriteAttributeString(nameof(ScanCode), ScanCode);
                w.WriteAttributeString(nameof(OutputNumber), OutputNumber.ToString());
                w.WriteAttributeString(nameof(OrderNumber), OrderNumber.ToString());
                w.WriteAttributeString(nameof(ItSystemOrderNumber), ItSystemOrderNumber);
                w.WriteAttributeString(nameof(RequesterNumber), RequesterNumber.ToString());
                w.WriteAttributeString(nameof(ExpiryDate), ExpiryDate.ToString());
                w.WriteAttributeString(nameof(BatchNumber), BatchNumber);
                w.WriteAttributeString(nameof(ExternalIdCode), ExternalIdCode);
                w.WriteAttributeString(nameof(SerialNumber), SerialNumber);
            };


            // Complete writes the basic pack attributes and then the full article data.
            if (PackDetails == TIOTransSysPackDetailsType.Complete)
            {
                writePackTag(writer);
                writePackCompleteTag(writer);
            }
            else if (PackDetails == TIOTransSysPackDetailsType.Basic)
            {
                // Basic writes only the pack identity, its size and Special. With any other value,
                // including None, no attributes are written at all.
                writePackTag(writer);
            }
        }

        #endregion

    }

    /// <summary>
    /// List type for the pack records used in order commands.
    /// </summary>
    [XmlRootAttribute("TIOTransSysPackDataList")]
    public class TIOTransSysPackDataList<T> : TIOMessageItemList<T> where T : TIOTransSysPackData, new()
    {
        /// <summary>
        /// An empty constructor is needed for the generic new() constraint and for XmlSerializer.
        /// </summary>
        public TIOTransSysPackDataList()
        { }
    }
}
