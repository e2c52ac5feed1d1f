/*
 * Maps the messages of a command and reply protocol onto XML through System.Xml.Serialization.
 * Each class is bound by XmlRoot to one element name, usually as a "Cmd" and a "Msg" variant with
 * a shared base, and its properties become attributes or repeated Record child elements. Record
 * classes hold per-item data and live in generic lists inside the A, K, B and V messages. Optional
 * attributes follow the serializer's XxxSpecified convention, and dates and flags travel as text
 * through DateConverter and Core.BooleanConverter. The D and L families implement
 * IXmlSerializable, so their own ReadXml and WriteXml decide the wire shape.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Fenriria.Lib.TIOMessage
{
    #region TIOWaWiBQRecord
    /// <summary>
    /// One item line in the A and K record lists, written purely as attributes. The int attributes
    /// (Code, Country, Quantity) are always written, even when zero, because they have no Specified
    /// flag, while string attributes left null are omitted by the serializer.
    /// </summary>
    [XmlRoot("TIOWaWiBQRecord")]
    public class TIOWaWiBQRecord : TIOMessageRecord
    {

        /// <summary>
        /// By the serializer's Specified naming convention this flag pairs with Date, which is
        /// mapped to the DateInt attribute. While it is false (the default), DateInt is not
        /// written, and the serializer sets it to true when it reads a DateInt attribute. The Date
        /// attribute produced by DateAsXml is not gated by this flag.
        /// </summary>
        [XmlIgnore]
		public bool DateSpecified;
        /// <summary>
        /// Gates the SubItemQuantity attribute in the same way. The field initializer copies
        /// TIOMessageBase.UseNeatOpenedPacks once per instance, so changing that setting later does
        /// not change records that already exist.
        /// </summary>
        [XmlIgnore]
        public bool SubItemQuantitySpecified = TIOMessageBase.UseNeatOpenedPacks;


        public TIOWaWiBQRecord()
        {
        }


        [XmlAttribute("BarCode")]
        public string BarCode { get; set; }

        [XmlAttribute("BatchNumber")]
        public string BatchNumber { get; set; }

        [XmlAttribute("Code")]
        public int Code { get; set; }

        [XmlAttribute("Country")]
        public int Country { get; set; }

        /// <summary>
        /// Typed date, mapped to DateInt and only emitted when DateSpecified is true. Reading a
        /// Date attribute also overwrites this value through DateAsXml.
        /// </summary>
        [XmlAttribute("DateInt")]
        public DateTime Date { get; set; }

        /// <summary>
        /// Serializer-only text view of Date, hidden from IntelliSense. Conversion in both
        /// directions goes through DateConverter, so the format on the wire is whatever
        /// DateConverter produces and accepts.
        /// </summary>
        [XmlAttribute("Date")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DateAsXml
        {
            get { return DateConverter.ToXml(Date); }
            set { Date = DateConverter.FromXml(value); }
        }

        [XmlAttribute("ExternalIdCode")]
        public string ExternalIdCode { get; set; }

        [XmlAttribute("OrgBarCode")]
        public string OrgBarCode { get; set; }

        [XmlAttribute("Quantity")]
        public int Quantity { get; set; }

        [XmlAttribute("SubItemQuantity")]
        public int SubItemQuantity { get; set; }
    }
    #endregion

    #region TIOWaWiBQFRecord
    /// <summary>
    /// BQ record with an extra Flag attribute, used in the ACmd record list. Its constructor adds
    /// nothing beyond the base constructor.
    /// </summary>
    [XmlRoot("TIOWaWiBQFRecord")]
    public class TIOWaWiBQFRecord : TIOWaWiBQRecord
    {
        public TIOWaWiBQFRecord() : base()
        {
        }

        [XmlAttribute("Flag")]
        public int Flag { get; set; }
    }
    #endregion

    #region TIOWaWiSSQDRecord
    /// <summary>
    /// Item line of the BMsg record list, with Size and a Stock text alongside quantity and date.
    /// </summary>
    [XmlRoot("TIOWaWiSSQDRecord")]
    public class TIOWaWiSSQDRecord : TIOMessageRecord
    {
        /// <summary>
        /// Uses the same Specified gating for DateInt and SubItemQuantity as TIOWaWiBQRecord,
        /// including the per-instance copy of UseNeatOpenedPacks.
        /// </summary>
        [XmlIgnore]
		public bool DateSpecified;
        [XmlIgnore]
        public bool SubItemQuantitySpecified = TIOMessageBase.UseNeatOpenedPacks;

        public TIOWaWiSSQDRecord()
            : base()
        {
        }

        [XmlAttribute("DateInt")]
        public DateTime Date { get; set; }

        [XmlAttribute("Date")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DateAsXml
        {
            get { return DateConverter.ToXml(Date); }
            set { Date = DateConverter.FromXml(value); }
        }

        [XmlAttribute("Quantity")]
        public int Quantity { get; set; }

        [XmlAttribute("SubItemQuantity")]
        public int SubItemQuantity { get; set; }

        [XmlAttribute("Size")]
        public int Size { get; set; }

        [XmlAttribute("Stock")]
        public string Stock { get; set; }
    }
    #endregion

    #region TIOWaWiVRecord
    /// <summary>
    /// Item line of VMsg: item identification plus Depth, Height and Width as ints, which are
    /// always written, and a Special flag.
    /// </summary>
    [XmlRoot("TIOWaWiVRecord")]
    public class TIOWaWiVRecord : TIOMessageRecord
    {
        [XmlIgnore]
		public bool DateSpecified;
        [XmlIgnore]
        public bool SubItemQuantitySpecified = TIOMessageBase.UseNeatOpenedPacks;

        #region attributes

        [XmlAttribute("Code")]
        public int Code { get; set; }

        [XmlAttribute("BarCode")]
        public string BarCode { get; set; }

        [XmlAttribute("BatchNumber")]
        public string BatchNumber { get; set; }

        [XmlAttribute("ExternalIdCode")]
        public string ExternalIdCode { get; set; }

        [XmlAttribute("DateInt")]
        public DateTime Date { get; set; }

        [XmlAttribute("Date")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DateAsXml
        {
            get { return DateConverter.ToXml(Date); }
            set { Date = DateConverter.FromXml(value); }
        }

        [XmlAttribute("Depth")]
        public int Depth { get; set; }

        [XmlAttribute("Height")]
        public int Height { get; set; }

        [XmlAttribute("Width")]
        public int Width { get; set; }

        /// <summary>
        /// In-memory flag kept out of direct serialization; it reaches the XML only through
        /// SpecialXml.
        /// </summary>
        [XmlIgnore]
        public bool Special { get; set; }
        /// <summary>
        /// Text form of Special, carried on the Special attribute and converted in both directions
        /// by Core.BooleanConverter in its AsInt mode. Both calls must use the same mode so that a
        /// written value reads back unchanged.
        /// </summary>
        [XmlAttribute("Special")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string SpecialXml
        {
            get { return Core.BooleanConverter.ToString(Special, Core.BooleanConverter.Mode.AsInt); }
            set { Special = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsInt); }
        }

        [XmlAttribute("SubItemQuantity")]
        public int SubItemQuantity { get; set; }

        #endregion

    }
    #endregion

    #region TIOWaWiBQRecords
    /// <summary>
    /// Typed list of BQ records or subclasses that have a parameterless constructor. It adds only
    /// an XmlRoot name to TIOMessageItemList.
    /// </summary>
    [XmlRoot("TIOWaWiBQRecords")]
    public class TIOWaWiBQRecords<T> : TIOMessageItemList<T> where T : TIOWaWiBQRecord, new ()
    {

    }
    #endregion

    #region TIOWaWiBQFRecords
    /// <summary>
    /// Same as TIOWaWiBQRecords, restricted to BQF records so that each entry carries a Flag.
    /// </summary>
    [XmlRoot("TIOWaWiBQFRecords")]
    public class TIOWaWiBQFRecords<T> : TIOMessageItemList<T> where T : TIOWaWiBQFRecord, new()
    {

    }
    #endregion

    #region TIOWaWiSSQDRecords
    [XmlRoot("TIOWaWiSSQDRecords")]
    public class TIOWaWiSSQDRecords<T> : TIOMessageItemList<T> where T : TIOWaWiSSQDRecord, new ()
    {
    }
    #endregion

    #region TIOWaWiVRecords
    [XmlRoot("TIOWaWiVRecords")]
    public class TIOWaWiVRecords<T> : TIOMessageItemList<T> where T : TIOWaWiVRecord, new()
    {
    }
    #endregion

    #region TIOWaWiAMessage
    /// <summary>
    /// Shared base of ACmd, AMsg and AAux, holding the order-related numbers of the A exchange.
    /// </summary>
    public class TIOWaWiAMessage : TIOWaWiMessage
    {
        /// <summary>
        /// Kept only in memory. XmlIgnore means it is neither written nor read, so a value set here
        /// does not survive a serialize and deserialize round trip.
        /// </summary>
        [XmlIgnore]
        public int RelatedOrderNumber { get; set; }

        [XmlAttribute("OrgOrderNumber")]
        public int OrgOrderNumber { get; set; }

        [XmlAttribute("OutputNumber")]
        public int OutputNumber { get; set; }

        public TIOWaWiAMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiACmdMessage
    /// <summary>
    /// Command carrying a Priority and a list of BQF records.
    /// </summary>
    [XmlRoot("ACmd")]
    public class TIOWaWiACmdMessage : TIOWaWiAMessage
    {
        [XmlAttribute("Priority")]
        public int Priority { get; set; }

        /// <summary>
        /// Exposed to the serializer under the element name Record. The backing list starts empty,
        /// so callers can add entries to Records on a new message without creating a list, but
        /// assigning null through the setter removes that guarantee.
        /// </summary>
        [XmlElement("Record")]
        public TIOWaWiBQFRecords<TIOWaWiBQFRecord> Records
        {
            get { return m_Records; }
            set { m_Records = value; }
        }

        [XmlIgnore]
        protected TIOWaWiBQFRecords<TIOWaWiBQFRecord> m_Records = new TIOWaWiBQFRecords<TIOWaWiBQFRecord>();


        public TIOWaWiACmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiAMsgMessage
    /// <summary>
    /// Reply in the A exchange with an OrderState and plain BQ records, which lack the Flag that
    /// ACmd records have.
    /// </summary>
    [XmlRoot("AMsg")]
    public class TIOWaWiAMsgMessage : TIOWaWiAMessage
    {
        [XmlAttribute("OrderState")]
        public int OrderState { get; set; }

        [XmlElement("Record")]
        public TIOWaWiBQRecords<TIOWaWiBQRecord> Records
        {
            get { return m_Records; }
            set { m_Records = value; }
        }

        [XmlIgnore]
        protected TIOWaWiBQRecords<TIOWaWiBQRecord> m_Records = new TIOWaWiBQRecords<TIOWaWiBQRecord>();


        public TIOWaWiAMsgMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiAAuxMessage
    /// <summary>
    /// Same content as AMsg, serialized under the root AAux.
    /// </summary>
    [XmlRoot("AAux")]
    public class TIOWaWiAAuxMessage : TIOWaWiAMsgMessage
    {
        public TIOWaWiAAuxMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiBCmdMessage
    [XmlRoot("BCmd")]
    public class TIOWaWiBCmdMessage : TIOWaWiMessage
    {
        public TIOWaWiBCmdMessage()
        {
        }

        [XmlAttribute("BarCode")]
        public string BarCode { get; set; }

        [XmlAttribute("Code")]
        public int Code { get; set; }

        [XmlAttribute("Country")]
        public int Country { get; set; }
    }
    #endregion

    #region TIOWaWiBMsgMessage
    /// <summary>
    /// Reply to BCmd that adds Quantity, SubItemQuantity and a list of SSQD records.
    /// </summary>
    [XmlRoot("BMsg")]
    public class TIOWaWiBMsgMessage : TIOWaWiBCmdMessage
    {
        /// <summary>
        /// Same per-instance copy of UseNeatOpenedPacks as in the records, here gating this
        /// message's own SubItemQuantity attribute.
        /// </summary>
        [XmlIgnore]
        public bool SubItemQuantitySpecified = TIOMessageBase.UseNeatOpenedPacks;
        [XmlIgnore]
        protected TIOWaWiSSQDRecords<TIOWaWiSSQDRecord> m_Records = new TIOWaWiSSQDRecords<TIOWaWiSSQDRecord>();


        public TIOWaWiBMsgMessage()
        {
        }

        [XmlAttribute("Quantity")]
        public int Quantity { get; set; }

        [XmlAttribute("SubItemQuantity")]
        public int SubItemQuantity { get; set; }

        [XmlElement("Record")]
        public TIOWaWiSSQDRecords<TIOWaWiSSQDRecord> Records
        {
            get { return m_Records; }
            set { m_Records = value; }
        }
    }
    #endregion

    #region TIOWaWiCCmdMessage
    /// <summary>
    /// Carries a Command text and, unlike TIOWaWiAMessage, a RelatedOrderNumber that is serialized.
    /// CMsg reuses it unchanged under its own root.
    /// </summary>
    [XmlRoot("CCmd")]
    public class TIOWaWiCCmdMessage : TIOWaWiMessage
    {
        public TIOWaWiCCmdMessage()
        {
        }

        [XmlAttribute("RelatedOrderNumber")]
        public int RelatedOrderNumber { get; set; }

        [XmlAttribute("Command")]
        public string Command { get; set; }
    }
    #endregion

    #region TIOWaWiCMsgMessage
    [XmlRoot("CMsg")]
    public class TIOWaWiCMsgMessage : TIOWaWiCCmdMessage
    {
        public TIOWaWiCMsgMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiDMessage
    /// <summary>
    /// Handles its own XML through IXmlSerializable, so the serializer does not use the
    /// XmlAttribute markings on Mode and Buffer. Mode decides how Buffer travels: as an escaped
    /// attribute when Mode is 0, or as raw XML inside a Buffer child element for any other value.
    /// </summary>
    [XmlRoot("TIOWaWiDMessage")]
    public class TIOWaWiDMessage : TIOWaWiMessage, IXmlSerializable
    {
        public TIOWaWiDMessage()
        {
        }

        [XmlAttribute("Mode")]
        public int Mode { get; set; }

        [XmlAttribute("Buffer")]
        public string Buffer { get; set; }

        #region IXmlSerializable Members

        /// <summary>
        /// Returns null and supplies no schema, as IXmlSerializable implementations usually do.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the four known attributes in any order and skips unknown ones. RequesterNumber and
        /// OrderNumber are members of the base class. ReadContentAsInt throws FormatException when
        /// a numeric attribute is not an integer.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // read all attributes
            while (reader.MoveToNextAttribute())
            {
                if (reader.Name == "RequesterNumber")
                {
                    RequesterNumber = reader.ReadContentAsInt();
                }
                if (reader.Name == "OrderNumber")
                {
                    OrderNumber = reader.ReadContentAsInt();
                }
                if (reader.Name == "Mode")
                {
                    Mode = reader.ReadContentAsInt();
                }
                if (reader.Name == "Buffer")
                {
                    Buffer = reader.ReadContentAsString();
                }
            }

            // This check waits until every attribute has been read, because Mode may come after
            // Buffer in the element. When Mode is non-zero, the child element's content replaces
            // any Buffer attribute value.
            if (Mode != 0)
            {
                // read inner xml of element 
                if (reader.IsStartElement() || reader.MoveToContent() == XmlNodeType.Element)
                {
                    // Read steps into the element's content and MoveToContent skips whitespace,
                    // landing on the Buffer child. ReadInnerXml then returns that child's content
                    // as text. For example, <DCmd Mode="1"><Buffer><X/></Buffer></DCmd> gives
                    // Buffer "<X/>".
                    reader.Read();
                    reader.MoveToContent();
                    Buffer = reader.ReadInnerXml();
                }
            }
        }

        /// <summary>
        /// Writes only RequesterNumber, OrderNumber, Mode and Buffer; the serializer opens and
        /// closes the root element around this call. Numbers are written with ToString, which is
        /// the form ReadContentAsInt parses back.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("RequesterNumber", RequesterNumber.ToString());
            writer.WriteAttributeString("OrderNumber", OrderNumber.ToString());
            writer.WriteAttributeString("Mode", Mode.ToString());
            // With Mode 0 the buffer goes out as an attribute, so the writer escapes markup
            // characters. It comes back through the attribute branch of ReadXml.
            if (Mode == 0)
            {
                writer.WriteAttributeString("Buffer", Buffer);
            }
            else
            {
                // Otherwise Buffer is written unescaped, so it must be well-formed XML content for
                // ReadXml to recover it. For example, Mode 1 with Buffer "<X/>" produces
                // <Buffer><X/></Buffer>.
                writer.WriteStartElement("Buffer");
                writer.WriteRaw(Buffer);
                writer.WriteEndElement();
            }
        }

        #endregion
    }
    #endregion

    #region TIOWaWiDCmdMessage
    [XmlRoot("DCmd")]
    public class TIOWaWiDCmdMessage : TIOWaWiDMessage
    {
        public TIOWaWiDCmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiDMsgMessage
    /// <summary>
    /// Same wire form as TIOWaWiDMessage, under the root DMsg. TenantId never appears in it,
    /// because the inherited ReadXml and WriteXml do not touch it.
    /// </summary>
    [XmlRoot("DMsg")]
    public class TIOWaWiDMsgMessage : TIOWaWiDMessage
    {
        public TIOWaWiDMsgMessage()
        {
        }

        [XmlIgnore]
        public int TenantId { get; set; }
    }
    #endregion

    #region TIOWaWiIMessage
    /// <summary>
    /// Adds item details to the BCmd identity. TenantID, StockLocationID, SerialNumber and GUID
    /// each have a Specified flag that defaults to false, so they are omitted on write until the
    /// caller sets the matching flag. The ints Field1 to Field6 are always written.
    /// </summary>
    [XmlRoot("TIOWaWiIMessage")]
    public class TIOWaWiIMessage : TIOWaWiBCmdMessage
    {
        [XmlIgnore]
		public bool DateSpecified;
        [XmlIgnore]
		public bool TenantIDSpecified;
        [XmlIgnore]
		public bool StockLocationIDSpecified;
        [XmlIgnore]
		public bool SerialNumberSpecified;
        [XmlIgnore]
		public bool GUIDSpecified;
        [XmlIgnore]
        public bool SubItemQuantitySpecified = TIOMessageBase.UseNeatOpenedPacks;

        public TIOWaWiIMessage()
        {
        }

        [XmlAttribute("DateInt")]
        public DateTime Date { get; set; }

        [XmlAttribute("Date")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DateAsXml
        {
            get { return DateConverter.ToXml(Date); }
            set { Date = DateConverter.FromXml(value); }
        }

        [XmlAttribute("Quantity")]
        public int Quantity { get; set; }

        [XmlAttribute("SubItemQuantity")]
        public int SubItemQuantity { get; set; }

        [XmlAttribute("State")]
        public int State { get; set; }

        [XmlAttribute("Text")]
        public string Text { get; set; }

        [XmlAttribute("BatchNumber")]
        public string BatchNumber { get; set; }

        [XmlAttribute("ExternalIdCode")]
        public string ExternalIdCode { get; set; }

        [XmlAttribute("OrgBarCode")]
        public string OrgBarCode { get; set; }

        [XmlAttribute("DeliveryNumber")]
        public string DeliveryNumber { get; set; }

        [XmlAttribute("Field1")]
        public int Field1 { get; set; }

        [XmlAttribute("Field2")]
        public int Field2 { get; set; }

        [XmlAttribute("Field3")]
        public int Field3 { get; set; }

        [XmlAttribute("Field4")]
        public int Field4 { get; set; }

        [XmlAttribute("Field5")]
        public int Field5 { get; set; }

        [XmlAttribute("Field6")]
        public int Field6 { get; set; }

        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }

        [XmlAttribute("StockLocationID")]
        public string StockLocationID { get; set; }

        [XmlAttribute("SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlAttribute("GUID")]
        public string GUID { get; set; }

    }
    #endregion

    #region TIOWaWiICmdMessage
    [XmlRoot("ICmd")]
    public class TIOWaWiICmdMessage : TIOWaWiIMessage
    {
        public TIOWaWiICmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiIMsgMessage
    [XmlRoot("IMsg")]
    public class TIOWaWiIMsgMessage : TIOWaWiIMessage
    {
        public TIOWaWiIMsgMessage()
        {
        }

        [XmlAttribute("EAN")]
        public string EAN { get; set; }

    }
    #endregion

    #region TIOWaWiKMessage
    /// <summary>
    /// Start position (bar code, code and country) shared by KCmd and KMsg.
    /// </summary>
    [XmlRoot("TIOWaWiKMessage")]
    public class TIOWaWiKMessage : TIOWaWiMessage
    {
        public TIOWaWiKMessage()
        {
        }

        [XmlAttribute("StartBarCode")]
        public string StartBarCode { get; set; }

        [XmlAttribute("StartCode")]
        public int StartCode { get; set; }

        [XmlAttribute("StartCountry")]
        public int StartCountry { get; set; }
    }
    #endregion

    #region TIOWaWiKCmdMessage
    /// <summary>
    /// Adds a Count attribute to the start position.
    /// </summary>
    [XmlRoot("KCmd")]
    public class TIOWaWiKCmdMessage : TIOWaWiKMessage
    {
        public TIOWaWiKCmdMessage()
        {
        }

        [XmlAttribute("Count")]
        public int Count { get; set; }
    }
    #endregion

    #region TIOWaWiKMsgMessage
    /// <summary>
    /// Returns BQ records in a list that starts empty, as in AMsg.
    /// </summary>
    [XmlRoot("KMsg")]
    public class TIOWaWiKMsgMessage : TIOWaWiKMessage
    {
        public TIOWaWiKMsgMessage()
        {
        }

        [XmlElement("Record")]
        public TIOWaWiBQRecords<TIOWaWiBQRecord> Records
        {
            get { return m_Records; }
            set { m_Records = value; }
        }

        [XmlIgnore]
        protected TIOWaWiBQRecords<TIOWaWiBQRecord> m_Records = new TIOWaWiBQRecords<TIOWaWiBQRecord>();
    }
    #endregion

    #region TIOWaWiLMessage
    /// <summary>
    /// Pass-through message with no named properties. It keeps every attribute in a dictionary and
    /// the element content as an unparsed string, and writes both back out.
    /// </summary>
    [XmlRoot("TIOWaWiLMessage")]
    public class TIOWaWiLMessage : TIOWaWiMessage, IXmlSerializable
    {
        /// <summary>
        /// Both members start non-null and empty, so ReadXml can add to Attributes and WriteXml can
        /// write XmlRaw on a fresh instance.
        /// </summary>
        public TIOWaWiLMessage()
            : base()
        {
            Attributes = new Dictionary<string, string>();
            XmlRaw = "";
        }

        [XmlIgnore]
        public Dictionary<string, string> Attributes { get; set; }

        [XmlIgnore]
        public string XmlRaw { get; set; }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Copies each attribute into Attributes, namespace declarations included, then takes the
        /// element's whole content as text, which also moves the reader past the end tag.
        /// Dictionary.Add throws on a key that already exists, so reading into an instance that
        /// already holds one of the incoming names fails. Use a fresh instance for each read.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // If Attributes was set to null, incoming attributes are skipped but the content is
            // still read.
            if (Attributes != null)
            {
                if (reader.MoveToFirstAttribute())
                {
                    do
                    {
                        Attributes.Add(reader.Name, reader.Value);
                    } while (reader.MoveToNextAttribute());
                }
            }

            // This step is required because ReadInnerXml on an attribute node returns only that
            // attribute's value instead of the element's content.
            reader.MoveToElement();
            XmlRaw = reader.ReadInnerXml();
        }

        /// <summary>
        /// Writes each stored pair as an attribute, then writes XmlRaw unescaped, so XmlRaw must be
        /// well-formed content. For example, Attributes {A=1} with XmlRaw "&lt;B/&gt;" under LCmd
        /// gives &lt;LCmd A="1"&gt;&lt;B/&gt;&lt;/LCmd&gt;.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (Attributes!= null)
            {
                foreach (KeyValuePair<string, string> curPair in Attributes)
                {
                    writer.WriteAttributeString(curPair.Key, curPair.Value);
                }
            }

            writer.WriteRaw(XmlRaw);
        }

        #endregion

    }
    #endregion

    #region TIOWaWiLCmdMessage
    [XmlRoot("LCmd")]
    public class TIOWaWiLCmdMessage : TIOWaWiLMessage
    {
        public TIOWaWiLCmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiLMsgMessage
    [XmlRoot("LMsg")]
    public class TIOWaWiLMsgMessage : TIOWaWiLMessage
    {
        public TIOWaWiLMsgMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiOCmdMessage
    /// <summary>
    /// Adds no members to TIOWaWiMessage; the inherited members alone form the command.
    /// </summary>
    [XmlRoot("OCmd")]
    public class TIOWaWiOCmdMessage : TIOWaWiMessage
    {
        public TIOWaWiOCmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiOMsgMessage
    /// <summary>
    /// Reply to OCmd carrying a State code and a Text.
    /// </summary>
    [XmlRoot("OMsg")]
    public class TIOWaWiOMsgMessage : TIOWaWiOCmdMessage
    {
        public TIOWaWiOMsgMessage()
        {
        }

        [XmlAttribute("State")]
        public int State { get; set; }

        [XmlAttribute("Text")]
        public string Text { get; set; }
    }
    #endregion

    #region TIOWaWiPMsgMessage
    /// <summary>
    /// Identifies an item by BarCode, Code and Country, plus an optional TenantID. PCmd derives
    /// from this reply type and adds item details.
    /// </summary>
    [XmlRoot("PMsg")]
    public class TIOWaWiPMsgMessage : TIOWaWiMessage
    {
        /// <summary>
        /// False by default, so TenantID is only written once the caller sets this flag.
        /// </summary>
        [XmlIgnore]
		public bool TenantIDSpecified;

        public TIOWaWiPMsgMessage()
        {
        }

        [XmlAttribute("BarCode")]
        public string BarCode { get; set; }

        [XmlAttribute("Code")]
        public int Code { get; set; }

        [XmlAttribute("Country")]
        public int Country { get; set; }

        [XmlAttribute("TenantID")]
        public string TenantID { get; set; }
    }
    #endregion

    #region TIOWaWiPCmdMessage
    [XmlRoot("PCmd")]
    public class TIOWaWiPCmdMessage : TIOWaWiPMsgMessage
    {
        /// <summary>
        /// Gates the DateInt attribute in the same way as in the records. The Date attribute from
        /// DateAsXml is always written.
        /// </summary>
        [XmlIgnore]
		public bool DateSpecified;
        public TIOWaWiPCmdMessage()
        {
        }

        [XmlAttribute("DateInt")]
        public DateTime Date { get; set; }


        [XmlAttribute("Date")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DateAsXml
        {
            get { return DateConverter.ToXml(Date); }
            set { Date = DateConverter.FromXml(value); }
        }

        [XmlAttribute("ItemName")]
        public string ItemName { get; set; }

        [XmlAttribute("ItemTyp")]
        public string ItemTyp { get; set; }

        [XmlAttribute("ItemUnit")]
        public string ItemUnit { get; set; }
    }
    #endregion

    #region TIOWaWiQMessage
    /// <summary>
    /// Base of QCmd and QMsg, holding only the inherited BCmd identity.
    /// </summary>
    [XmlRoot("TIOWaWiQMessage")]
    public class TIOWaWiQMessage : TIOWaWiBCmdMessage
    {
        public TIOWaWiQMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiQCmdMessage
    [XmlRoot("QCmd")]
    public class TIOWaWiQCmdMessage : TIOWaWiQMessage
    {
        public TIOWaWiQCmdMessage()
        {
        }

        [XmlAttribute("OutputNumber")]
        public int OutputNumber { get; set; }
    }
    #endregion

    #region TIOWaWiQMsgMessage
    /// <summary>
    /// Reply with quantities, counts, state and dimensions. Date and SubItemQuantity follow the
    /// same Specified gating as the records, and all the other ints are always written.
    /// </summary>
    [XmlRoot("QMsg")]
    public class TIOWaWiQMsgMessage : TIOWaWiQMessage
    {
        [XmlIgnore]
		public bool DateSpecified;
        [XmlIgnore]
		public bool SubItemQuantitySpecified = TIOMessageBase.UseNeatOpenedPacks;

        public TIOWaWiQMsgMessage()
        {
        }

        [XmlAttribute("DateInt")]
        public DateTime Date { get; set; }

        [XmlAttribute("Date")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string DateAsXml
        {
            get { return DateConverter.ToXml(Date); }
            set { Date = DateConverter.FromXml(value); }
        }

        [XmlAttribute("Quantity")]
        public int Quantity { get; set; }

        [XmlAttribute("SubItemQuantity")]
        public int SubItemQuantity { get; set; }

        [XmlAttribute("Count")]
        public int Count { get; set; }

        [XmlAttribute("SpeedCount")]
        public int SpeedCount { get; set; }

        [XmlAttribute("State")]
        public int State { get; set; }

        [XmlAttribute("Height")]
        public int Height { get; set; }

        [XmlAttribute("Width")]
        public int Width { get; set; }

        [XmlAttribute("Depth")]
        public int Depth { get; set; }
    }
    #endregion

    #region TIOWaWiRMessage
    /// <summary>
    /// Shared base of RCmd and RMsg with Dialogs text and a Protocol number. Neither subclass adds
    /// members.
    /// </summary>
    [XmlRoot("TIOWaWiRMessage")]
    public class TIOWaWiRMessage : TIOWaWiMessage
    {
        public TIOWaWiRMessage()
        {
        }

        [XmlAttribute("Dialogs")]
        public string Dialogs { get; set; }

        [XmlAttribute("Protocol")]
        public int Protocol { get; set; }
    }
    #endregion

    #region TIOWaWiRCmdMessage
    [XmlRoot("RCmd")]
    public class TIOWaWiRCmdMessage : TIOWaWiRMessage
    {
        public TIOWaWiRCmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiRMsgMessage
    [XmlRoot("RMsg")]
    public class TIOWaWiRMsgMessage : TIOWaWiRMessage
    {
        public TIOWaWiRMsgMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiSCmdMessage
    [XmlRoot("SCmd")]
    public class TIOWaWiSCmdMessage : TIOWaWiMessage
    {
        public TIOWaWiSCmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiSMsgMessage
    /// <summary>
    /// Reply with a State code and Text. It derives from TIOWaWiMessage directly, not from SCmd.
    /// </summary>
    [XmlRoot("SMsg")]
    public class TIOWaWiSMsgMessage : TIOWaWiMessage
    {
        public TIOWaWiSMsgMessage()
        {
        }

        [XmlAttribute("State")]
        public int State { get; set; }

        [XmlAttribute("Text")]
        public string Text { get; set; }
    }
    #endregion

    #region TIOWaWiTMessage 
    /// <summary>
    /// Shared base of TCmd and TMsg. Buffer here is an ordinary attribute, so unlike the D messages
    /// it is always written as escaped text, and BufferLen is a separate value the serializer does
    /// not check against it.
    /// </summary>
    [XmlRoot("TIOWaWiTMessage")]
    public class TIOWaWiTMessage : TIOWaWiMessage
    {
        public TIOWaWiTMessage()
        {
        }

        [XmlAttribute("Id")]
        public int Id { get; set; }

        [XmlAttribute("Message")]
        public string Message { get; set; }

        [XmlAttribute("Nr")]
        public int Nr { get; set; }

        [XmlAttribute("NrMax")]
        public int NrMax { get; set; }

        [XmlAttribute("BufferLen")]
        public int BufferLen { get; set; }

        [XmlAttribute("Buffer")]
        public string Buffer { get; set; }
    }
    #endregion

    #region TIOWaWiTCmdMessage
    [XmlRoot("TCmd")]
    public class TIOWaWiTCmdMessage : TIOWaWiTMessage
    {
        public TIOWaWiTCmdMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiTMsgMessage
    [XmlRoot("TMsg")]
    public class TIOWaWiTMsgMessage : TIOWaWiTMessage
    {
        public TIOWaWiTMsgMessage()
        {
        }
    }
    #endregion

    #region TIOWaWiVCmdMessage
    /// <summary>
    /// Identifies an item by Code, BarCode, BatchNumber and ExternalIdCode. It does not derive from
    /// BCmd, so it has no Country attribute.
    /// </summary>
    [XmlRoot("VCmd")]
    public class TIOWaWiVCmdMessage : TIOWaWiMessage
    {
        public TIOWaWiVCmdMessage()
        {
        }

        [XmlAttribute("Code")]
        public int Code { get; set; }

        [XmlAttribute("BarCode")]
        public string BarCode { get; set; }

        [XmlAttribute("BatchNumber")]
        public string BatchNumber { get; set; }

        [XmlAttribute("ExternalIdCode")]
        public string ExternalIdCode { get; set; }
    }
    #endregion

    #region TIOWaWiVMsgMessage
    /// <summary>
    /// Holds V records, which carry dimensions and the Special flag. The list starts empty, as in
    /// the other record-carrying messages.
    /// </summary>
    [XmlRoot("VMsg")]
    public class TIOWaWiVMsgMessage : TIOWaWiMessage
    {
        public TIOWaWiVMsgMessage()
        {
        }

        [XmlElement("Record")]
        public TIOWaWiVRecords<TIOWaWiVRecord> Records
        {
            get { return m_Records; }
            set { m_Records = value; }
        }

        [XmlIgnore]
        protected TIOWaWiVRecords<TIOWaWiVRecord> m_Records = new TIOWaWiVRecords<TIOWaWiVRecord>();
    }
    #endregion
}
