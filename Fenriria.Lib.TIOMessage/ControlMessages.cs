/*
 * Message classes mapped to XML with XmlSerializer attributes, one class per root element. Each
 * bool or enum is kept as an XmlIgnore typed property and written through a public string twin
 * that converts with Core.BooleanConverter or Core.EnumConverter, hidden from IntelliSense.
 * Repeated records go into TIOMessageItemList subclasses, serialized as sibling elements with no
 * wrapper. TIOPrologPackItSystemQuery also keeps a cursor over its scan codes. FixIt cleans and
 * reorders the list, and CurrentScanCode, SelectNextScanCode and ScanCodesToArray read or move the
 * cursor, which FixIt never resets.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Fenriria.Lib.TIOMessage
{

    /// <summary>
    /// Carries a prolog name and an extended state. The state goes on the wire as the text
    /// StateExConverter gives for the enum.
    /// </summary>
    [XmlRoot("TIOPrologStateExMessage")]
    public class TIOPrologStateExMessage : TIOPrologControlCommon
    {
        /// <summary>
        /// The attribute the serializer writes. Reading the misspelt ProLogName attribute also
        /// lands here, through the alias below.
        /// </summary>
        [XmlAttribute("PrologName")]
        public string PrologName {get; set;}

        /// <summary>
        /// Read-only alias for a misspelt attribute. Its getter returns null, so serialization
        /// never writes ProLogName, while reading either spelling fills PrologName. If both
        /// attributes arrive, whichever the reader sets last wins. An empty value, which is what
        /// ReplaceNullStrings gives every null string, leaves PrologName as it is.
        /// </summary>
        [XmlAttribute("ProLogName")]
        public string ProLogNameXML	// Das wäre besser gewesen, wurde aber versehentlich falsch implementiert => alias
        { 
            get {return null;}
            set
            {
                // Only the empty string is filtered out. A null value passes this check and sets
                // PrologName to null.
                if (value != string.Empty)
                    PrologName = value;
            }
        }

        /// <summary>
        /// Typed state for code use. XmlIgnore keeps the serializer off it, so StateExXml alone
        /// decides what the attribute holds.
        /// </summary>
        [XmlIgnore]
        public TIOPrologControlStateExType StateEx { get; set; }

        /// <summary>
        /// Public only because XmlSerializer handles public members only. EditorBrowsable Never
        /// keeps it out of IntelliSense, and code should use StateEx instead.
        /// </summary>
        [XmlAttribute("StateEx")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StateExXml 
        { 
            get {return m_StateExConverter.ToString(this.StateEx);} 
            set {this.StateEx = m_StateExConverter.ToEnum(value);}
        }
        /// <summary>
        /// One static converter shared by every instance, used in both directions of StateExXml.
        /// </summary>
        static readonly Core.EnumConverter<TIOPrologControlStateExType> m_StateExConverter = new Core.EnumConverter<TIOPrologControlStateExType>();  

    }

    /// <summary>
    /// Control message with a mail flag and a state, both written as attributes through string
    /// twins.
    /// </summary>
    [XmlRoot("TIOPrologControlMessage")]
    public class TIOPrologControlMessage : TIOPrologControlCommon
    {
        [XmlIgnore] 
        public bool EMail { get; set; }
        /// <summary>
        /// The XML attribute is named "Email", cased differently from the property. A rename must
        /// keep the attribute string.
        /// </summary>
        [XmlAttribute("Email")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string EMailXml { 
            // The text form comes from Core.BooleanConverter in Mode.AsString. Every other Xml
            // twin in this file uses the same call, except StockDeliveryActiveXml.
            get {return Core.BooleanConverter.ToString(this.EMail, Core.BooleanConverter.Mode.AsString);} 
            set {this.EMail = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }

		/// <summary>
		/// Alias of State with no storage of its own, so setting either changes both. Both are
		/// XmlIgnore, so the value is written once, through StateXml.
		/// </summary>
		[XmlIgnore] 
        public TIOPrologControlStateType StateType { 
            get {return State ;} 
            set {State = value;} }
        [XmlIgnore] 
        public TIOPrologControlStateType State { 
            get; 
            set; }

        /// <summary>
        /// Serialized form of State. Reading parses through m_StateConverter, so unknown text is
        /// handled however that converter handles it.
        /// </summary>
        [XmlAttribute("State")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string StateXml 
        { 
            get {return m_StateConverter.ToString(this.State);} 
            set {this.State = m_StateConverter.ToEnum(value);}
         }
        static readonly Core.EnumConverter<TIOPrologControlStateType> m_StateConverter = new Core.EnumConverter<TIOPrologControlStateType>();  

    }


    /// <summary>
    /// Keep-alive query and response add no fields and differ only in their root element name.
    /// </summary>
    [XmlRoot("TIOPrologKeepAliveQuery")]
    public class TIOPrologKeepAliveQuery : TIOPrologMachineCommon {}
    [XmlRoot("TIOPrologKeepAliveResponse")]
    public class TIOPrologKeepAliveResponse : TIOPrologMachineCommon {}

    /// <summary>
    /// Has no XmlRoot of its own. It supplies PrologPackID, VmaxPackID and GUID to every pack
    /// command and response below.
    /// </summary>
    public class TIOPrologOcrCommand : TIOPrologMachineCommon 
    {
        [XmlAttribute("PrologPackID")] public int PrologPackID { get; set; }
        [XmlAttribute("VmaxPackID")] public int VmaxPackID { get; set; }
        [XmlAttribute("GUID")] public string GUID { get; set; }
    }

    /// <summary>
    /// Response form of the pack commands: it inherits their identifiers and adds only the
    /// Acknowledged flag.
    /// </summary>
    public class TIOPrologOcrResponse : TIOPrologOcrCommand 
    {
        [XmlIgnore] 
        public bool Acknowledged { get; set; }
        [XmlAttribute("Acknowledged")]	
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string AcknowledgedXml { 
            get {return Core.BooleanConverter.ToString(this.Acknowledged, Core.BooleanConverter.Mode.AsString);} 
            set {this.Acknowledged = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
    }


    /// <summary>
    /// The root is given as a type through XmlRootSecure, not as a name string. The same pattern is
    /// used by each command and response pair below.
    /// </summary>
    [XmlRootSecure(typeof(TIOPrologPackDataChangeCommand))]
    public class TIOPrologPackDataChangeCommand : TIOPrologOcrCommand 
    {
        [XmlIgnore] 
        public bool SetExpiryDate { get; set; }
        [XmlAttribute("SetExpiryDate")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string SetExpiryDateXml { 
            get {return Core.BooleanConverter.ToString(this.SetExpiryDate, Core.BooleanConverter.Mode.AsString);} 
            set {this.SetExpiryDate = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        /// <summary>
        /// DataType "date" writes only the date part as xs:date (yyyy-MM-dd) and drops the time.
        /// DateTime has no Specified companion here, so the attribute is written even when
        /// SetExpiryDate is false; an unset value appears as 0001-01-01.
        /// </summary>
        [XmlAttribute("ExpiryDate", DataType="date")] 
        public System.DateTime ExpiryDate { get; set; }
    }

    [XmlRootSecure(typeof(TIOPrologPackDataChangeResponse))]
    public class TIOPrologPackDataChangeResponse : TIOPrologOcrResponse {}

    [XmlRootSecure(typeof(TIOPrologPackOutputCommand))]
    public class TIOPrologPackOutputCommand : TIOPrologOcrCommand {}

    [XmlRootSecure(typeof(TIOPrologPackOutputResponse))]
    public class TIOPrologPackOutputResponse : TIOPrologOcrResponse {}

    [XmlRootSecure(typeof(TIOPrologPackNotifyOutputCommand))]
    public class TIOPrologPackNotifyOutputCommand : TIOPrologOcrCommand {}

    [XmlRootSecure(typeof(TIOPrologPackNotifyOutputResponse))]
    public class TIOPrologPackNotifyOutputResponse : TIOPrologOcrResponse {}

    /// <summary>
    /// Query with a LockBelt flag, written as an attribute through LockBeltXml.
    /// </summary>
    [XmlRoot("TIOPrologDataQuery")]
    public class TIOPrologDataQuery : TIOPrologMachineCommon 
    {
        [XmlIgnore] 
        public bool LockBelt { get; set; }
        [XmlAttribute("LockBelt")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string LockBeltXml { 
            get {return Core.BooleanConverter.ToString(this.LockBelt, Core.BooleanConverter.Mode.AsString);} 
            set {this.LockBelt = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
    }

    [XmlRoot("TIOPrologAcknowledgePackCommand")]
    public class TIOPrologAcknowledgePackCommand : TIOPrologMachinePackCommon
    {
        /// <summary>
        /// Both flags start false. Unless they are set, a serialized command carries false for
        /// ReleaseBelt and for PickError.
        /// </summary>
        public TIOPrologAcknowledgePackCommand()
        {
            ReleaseBelt = false;
            PickError = false;
        }
        [XmlIgnore] 
        public bool ReleaseBelt { get; set; }
        [XmlAttribute("ReleaseBelt")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string ReleaseBeltXml { 
            get {return Core.BooleanConverter.ToString(this.ReleaseBelt, Core.BooleanConverter.Mode.AsString);} 
            set {this.ReleaseBelt = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }

        [XmlIgnore] 
        public bool PickError { get; set; }
        [XmlAttribute("PickError")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string PickErrorXml { 
            get {return Core.BooleanConverter.ToString(this.PickError, Core.BooleanConverter.Mode.AsString);} 
            set {this.PickError = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }

        [XmlAttribute("ProductCode")] public string ProductCode { get; set; }
        [XmlAttribute("VmaxPackID")] public int VmaxPackID { get; set; }
        [XmlAttribute("ProductName")] public string ProductName { get; set; }
        /// <summary>
        /// Written as a date only. Like the ExpiryDate above, it is always serialized, whatever the
        /// flags say.
        /// </summary>
        [XmlAttribute("ExpiryDate", DataType="date")] public System.DateTime ExpiryDate { get; set; }
    }

    [XmlRoot("TIOPrologPackNotifyCommand")]
    public class TIOPrologPackNotifyCommand : TIOPrologMachinePackCommon
    {
        [XmlAttribute("VmaxPackID")] public int VmaxPackID { get; set; }
    }

    /// <summary>
    /// One pack record, sent as a Pack element of TIOPrologDataResponse. IsValid decides whether
    /// ContainsPrologPackID counts the record.
    /// </summary>
    public class TIOPrologPackData : TIOMessageRecord
    {
        public TIOPrologPackData() {}
        [XmlAttribute("PrologID")] public int PrologID { get; set; }
        [XmlAttribute("GUID")] public string GUID { get; set; }
        [XmlAttribute("Height")] public int Height { get; set; }
        [XmlAttribute("Width")] public int Width { get; set; }
        [XmlAttribute("Depth")] public int Depth { get; set; }
        [XmlIgnore] 
        public bool Round { get; set; }
        [XmlAttribute("Round")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string RoundXml { 
            get {return Core.BooleanConverter.ToString(this.Round, Core.BooleanConverter.Mode.AsString);} 
            set {this.Round = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        [XmlIgnore] 
        public bool Refrigerated { get; set; }
        [XmlAttribute("Refrigerated")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string RefrigeratedXml { 
            get {return Core.BooleanConverter.ToString(this.Refrigerated, Core.BooleanConverter.Mode.AsString);} 
            set {this.Refrigerated = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        [XmlAttribute("ScanCode")] public string ScanCode { get; set; }
        [XmlAttribute("ProductCode")] public string ProductCode { get; set; }
        [XmlAttribute("OpenedPackQuantity")] public int OpenedPackQuantity { get; set; }
        [XmlAttribute("PositionOnBelt")] public int PositionOnBelt { get; set; }
        [XmlAttribute("DistanceToEdge")] public int DistanceToEdge { get; set; }
        /// <summary>
        /// Alias of SupposedHandling with no storage of its own. Only SupposedHandlingXml reaches
        /// the XML.
        /// </summary>
        [XmlIgnore] 
        public TIOPrologPackHandlingType SupposedHandlingType { get {return SupposedHandling;} set {SupposedHandling = value;} }
        [XmlIgnore] 
        public TIOPrologPackHandlingType SupposedHandling { get; set; }

        [XmlAttribute("SupposedHandling")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string SupposedHandlingXml 
        { 
            get {return TIOPrologPackData.SupposedHandlingConverter.ToString(this.SupposedHandling);} 
            set {this.SupposedHandling = SupposedHandlingConverter.ToEnum(value);}
        }
        /// <summary>
        /// Protected static, so it is shared by all instances and can be used by subclasses.
        /// </summary>
        protected static Core.EnumConverter<TIOPrologPackHandlingType> SupposedHandlingConverter = new Core.EnumConverter<TIOPrologPackHandlingType>();

        /// <summary>
        /// Checks only the identifier and the three dimensions; the flags and codes are not
        /// checked. For example PrologID 5 with Height 10, Width 20 and Depth 0 gives false.
        /// </summary>
        public bool IsValid() 
        { 
            return ((PrologID > 0) && (Height > 0) && (Width > 0) && (Depth > 0));
        }
    }

    public class TIOPrologPackDataList<T> : TIOMessageItemList<T> where T : TIOPrologPackData, new() 
    {
        public TIOPrologPackDataList() : base() {}
        /// <summary>
        /// Linear search that stops at the first hit and skips records failing IsValid. For example
        /// an entry with PrologID 7 and Width 0 makes ContainsPrologPackID(7) return false. An
        /// empty list returns false.
        /// </summary>
        public bool ContainsPrologPackID(int prologPackID)
        {
            bool found = false;
            for (int i=0; i< this.Count; i++)
            {
                if ((this[i].IsValid()) && (this[i].PrologID == prologPackID))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
    }

    [XmlRoot("TIOPrologDataResponse")]
    public class TIOPrologDataResponse : TIOPrologMachineCommon
    {
        [XmlIgnore] 
        public bool BeltLocked { get; set; }
        [XmlAttribute("BeltLocked")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string BeltLockedXml { 
            get {return Core.BooleanConverter.ToString(this.BeltLocked, Core.BooleanConverter.Mode.AsString);} 
            set {this.BeltLocked = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }

        /// <summary>
        /// XmlElement on a list writes each pack as its own Pack element straight under the root,
        /// with no wrapping element. Reading appends to the list the getter returns.
        /// </summary>
        [XmlElement("Pack")] 
        public TIOPrologPackDataList<TIOPrologPackData> Packs
        {
            get{ return m_Packs;}
            set{ m_Packs = value;}
        }
        /// <summary>
        /// Starts as an empty list, so Packs is non-null after construction. The setter can still
        /// replace it.
        /// </summary>
        protected TIOPrologPackDataList<TIOPrologPackData> m_Packs = new TIOPrologPackDataList<TIOPrologPackData>();
    }
    [XmlRoot("TIOPrologPackInputMessage")]
    public class TIOPrologPackInputMessage : TIOPrologMachineCommon {}

    /// <summary>
    /// A single scan code; its text is held in the Data attribute.
    /// </summary>
    public class TIOPrologScanCode : TIOMessageRecord 
    {
        [XmlAttribute("Data")] public string Data { get; set; }
    }

    public class TIOPrologScanCodeList<T> : TIOMessageItemList<T> where T : TIOPrologScanCode, new() {}

    /// <summary>
    /// Query carrying several scan codes plus stock delivery fields. The scan code list is walked
    /// by a cursor held in ScanCodeIndex.
    /// </summary>
    [XmlRoot("TIOPrologPackItSystemQuery")]
    public class TIOPrologPackItSystemQuery : TIOPrologMachinePackCommon
    {	
		/// <summary>
		/// Each scan code becomes its own ScanCode element directly under the root, as with Packs
		/// above.
		/// </summary>
		[XmlElement("ScanCode")] 
        public TIOPrologScanCodeList<TIOPrologScanCode> ScanCodes
        {
            get{return m_ScanCodes;}
            set{m_ScanCodes = value;}
        }
        protected TIOPrologScanCodeList<TIOPrologScanCode> m_ScanCodes = new TIOPrologScanCodeList<TIOPrologScanCode>();

        [XmlIgnore]
        public bool StockDeliveryActive { get; set; } = false;
        /// <summary>
        /// Unlike the other flags, this one writes bool.ToString(), which gives "True" or "False".
        /// Convert.ToBoolean accepts true or false in any case and around whitespace, maps null to
        /// false, and throws FormatException on other text.
        /// </summary>
        [XmlAttribute("StockDeliveryActive")]
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string StockDeliveryActiveXml { get => StockDeliveryActive.ToString(); set => StockDeliveryActive = Convert.ToBoolean(value); }

        [XmlAttribute("StockDeliveryNumber")] public string StockDeliveryNumber { get; set; }
        /// <summary>
        /// Cursor into ScanCodes. It is a protected field, so XmlSerializer ignores it, and it
        /// starts at 0 on a new object.
        /// </summary>
        protected int ScanCodeIndex;

        /// <summary>
        /// Resets a negative cursor to 0 and then reads the item under it. The list must hold an
        /// item at that position, so it cannot be empty.
        /// </summary>
        public string CurrentScanCode()
        {
            if (ScanCodeIndex < 0)
            {
                ScanCodeIndex = 0;
            }
            return this.ScanCodes[ScanCodeIndex].Data;
        }

        /// <summary>
        /// Rebuilds ScanCodes without null or empty entries, each cleaned by
        /// RemoveInvalidCharacters, longest first. For example "12345", "", "ABC", "XYZ12" become
        /// "12345", "XYZ12", "ABC", since "XYZ12" is not longer than "12345" but is longer than
        /// "ABC". Duplicates are kept.
        /// </summary>
        public void FixIt()
        {
            TIOPrologScanCodeList<TIOPrologScanCode> fixedScanCodes = new TIOPrologScanCodeList<TIOPrologScanCode>();
            foreach (TIOPrologScanCode scanCode in this.ScanCodes)
            {
                if (!string.IsNullOrEmpty(scanCode.Data))
                {
                    // The empty check runs on the raw Data, not on this cleaned result.
                    string scanCodeFixed = Core.LibExtentions.RemoveInvalidCharacters(scanCode.Data);
                    bool added = false;
                    for (int scanCodeIndex = 0; scanCodeIndex < fixedScanCodes.Count; scanCodeIndex++)
                    {
                        // Strictly greater, so a code of equal length goes after the ones already
                        // there. Codes of equal length keep their arrival order.
                        if (scanCodeFixed.Length > fixedScanCodes[scanCodeIndex].Data.Length)
                        {
                            fixedScanCodes.Insert(scanCodeIndex, new TIOPrologScanCode { Data = scanCodeFixed });
                            added = true;
                            break;
                        }
                    }
                    if (!added)
                    {
                        fixedScanCodes.Add(new TIOPrologScanCode { Data = scanCodeFixed });
                    }
                }
            }
            // Clear and AddRange refill the same list object instead of assigning a new one, so
            // any holder of the old ScanCodes reference sees the new contents.
            this.ScanCodes.Clear();
            this.ScanCodes.AddRange(fixedScanCodes);
        }

        /// <summary>
        /// Returns the current code first, then the others in list order. For example codes A, B, C
        /// with cursor 1 give B, A, C.
        /// </summary>
        public string[] ScanCodesToArray()
        {
            List<string> scanCodes = new List<string>();
            // Must come before the loop: CurrentScanCode may reset a negative cursor to 0, and the
            // skip test below relies on that updated value.
            scanCodes.Add(this.CurrentScanCode());
            for (int scanCodeIndex = 0; scanCodeIndex < this.ScanCodes.Count; scanCodeIndex++)
            {
                if (scanCodeIndex != this.ScanCodeIndex)
                {
                    scanCodes.Add(ScanCodes[scanCodeIndex].Data);
                }
            }
            return scanCodes.ToArray();
        }
        
        /// <summary>
        /// Moves the cursor one step while it is before the last item. With three codes, cursor 0
        /// goes to 1 (true), then 2 (true), and the next call returns false and leaves it at 2. An
        /// empty list returns false.
        /// </summary>
        public bool SelectNextScanCode()
        {
            bool selected = this.ScanCodeIndex < this.ScanCodes.Count-1;
            if (selected)
            {
                ScanCodeIndex++;
            }
            return selected;
        }
    }

    /// <summary>
    /// Reply to the IT-system query: scan code, product code, opened pack quantity, refrigerated
    /// flag and a free text.
    /// </summary>
    [XmlRoot("TIOPrologPackItSystemResponse")]
    public class TIOPrologPackItSystemResponse : TIOPrologPackHandlingCommon
    {
        [XmlAttribute("ScanCode")] public string ScanCode { get; set; }
        [XmlAttribute("ProductCode")] public string ProductCode { get; set; }
        [XmlAttribute("OpenedPackQuantity")] public int OpenedPackQuantity { get; set; }
        [XmlIgnore] 
        public bool Refrigerated { get; set; }
        [XmlAttribute("Refrigerated")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string RefrigeratedXml { 
            get {return Core.BooleanConverter.ToString(this.Refrigerated, Core.BooleanConverter.Mode.AsString);} 
            set {this.Refrigerated = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        [XmlAttribute("ItSystemText")] public string ItSystemText { get; set; }
    }

    /// <summary>
    /// Storage query carrying the pack's dimensions, product code, opened pack quantity and the
    /// round and refrigerated flags.
    /// </summary>
    [XmlRoot("TIOPrologPackStorageQuery")]
    public class TIOPrologPackStorageQuery : TIOPrologMachinePackCommon
    {
        [XmlAttribute("Height")] public int Height { get; set; }
        [XmlAttribute("Width")] public int Width { get; set; }
        [XmlAttribute("Depth")] public int Depth { get; set; }
        [XmlAttribute("ProductCode")] public string ProductCode { get; set; }
        [XmlAttribute("OpenedPackQuantity")] public int OpenedPackQuantity { get; set; }
        [XmlIgnore] 
        public bool Round { get; set; }
        [XmlAttribute("Round")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string RoundXml { 
            get {return Core.BooleanConverter.ToString(this.Round, Core.BooleanConverter.Mode.AsString);} 
            set {this.Round = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        [XmlIgnore] 
        public bool Refrigerated { get; set; }
        [XmlAttribute("Refrigerated")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string RefrigeratedXml { 
            get {return Core.BooleanConverter.ToString(this.Refrigerated, Core.BooleanConverter.Mode.AsString);} 
            set {this.Refrigerated = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
    }

    /// <summary>
    /// Storage reply that adds only AmountInStock.
    /// </summary>
    [XmlRoot("TIOPrologPackStorageResponse")]
    public class TIOPrologPackStorageResponse : TIOPrologPackHandlingCommon
    {
        [XmlAttribute("AmountInStock")] public int AmountInStock { get; set; }
    }

    /// <summary>
    /// Parameter set: belt type and length, pick-error handling, the minimum pack with height
    /// ratio, model, notify and OCR flags, round-pack support and a version string.
    /// </summary>
    [XmlRoot("TIOPrologParamsQuery")]
    public class TIOPrologParamsQuery : TIOPrologMachineCommon 	
    {
        /// <summary>
        /// Alias of BeltType with no storage of its own. Only BeltTypeXml is written.
        /// </summary>
        [XmlIgnore] 
        public TIOPrologBeltType BeltTypeType { get {return BeltType;} set {BeltType = value;} }
        [XmlIgnore] 
        public TIOPrologBeltType BeltType { get; set; }
        [XmlAttribute("BeltType")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string BeltTypeXml 
        { 
            get {return m_BeltTypeConverter.ToString(this.BeltType);} 
            set {this.BeltType = m_BeltTypeConverter.ToEnum(value);} }
        static readonly Core.EnumConverter<TIOPrologBeltType> m_BeltTypeConverter = new Core.EnumConverter<TIOPrologBeltType>();  

        /// <summary>
        /// An XmlAttribute with no name uses the property name, "BeltLength", as the attribute
        /// name.
        /// </summary>
        [XmlAttribute] 
        public int BeltLength { get; set; }
        
        [XmlIgnore] 
        public bool DisposeOnPickError { get; set; }
        [XmlAttribute("DisposeOnPickError")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string DisposeOnPickErrorXml { 
            get {return Core.BooleanConverter.ToString(this.DisposeOnPickError, Core.BooleanConverter.Mode.AsString);} 
            set {this.DisposeOnPickError = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        
        /// <summary>
        /// Named after the property as well, so renaming the property renames the attribute on the
        /// wire.
        /// </summary>
        [XmlAttribute] 
        public int MinPackWithHeightRatio { get; set; }
        
        [XmlIgnore] 
        public TIOPrologModel Model { get; set; }
        [XmlAttribute("Model")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string ModelXml 
        { 
            get {return m_ModelConverter.ToString(this.Model);} 
            set {this.Model = m_ModelConverter.ToEnum(value);} }
        static readonly Core.EnumConverter<TIOPrologModel> m_ModelConverter = new Core.EnumConverter<TIOPrologModel>();  

        [XmlIgnore] 
        public bool NotifySignal { get; set; }
        [XmlAttribute("NotifySignal")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string NotifySignalXml { 
            get {return Core.BooleanConverter.ToString(this.NotifySignal, Core.BooleanConverter.Mode.AsString);} 
            set {this.NotifySignal = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        
        [XmlIgnore] 
        public bool Ocr { get; set; }
        [XmlAttribute("Ocr")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string OcrXml { 
            get {return Core.BooleanConverter.ToString(this.Ocr, Core.BooleanConverter.Mode.AsString);} 
            set {this.Ocr = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        
        [XmlIgnore] 
        public bool RoundPacksSupported { get; set; }
        [XmlAttribute("RoundPacksSupported")] 
        [EditorBrowsable(EditorBrowsableState.Never)] 
        public string RoundPacksSupportedXml { 
            get {return Core.BooleanConverter.ToString(this.RoundPacksSupported, Core.BooleanConverter.Mode.AsString);} 
            set {this.RoundPacksSupported = Core.BooleanConverter.ToBoolean(value, Core.BooleanConverter.Mode.AsString);} }
        
        /// <summary>
        /// Written as the "Version" attribute; null strings are left out by the serializer.
        /// </summary>
        [XmlAttribute] 
        public string Version { get; set; }

    }

    /// <summary>
    /// Tenant record with an ID and a Description. It declares its own XmlRoot, so it can also be
    /// serialized on its own.
    /// </summary>
    [XmlRoot("TIOPrologTenantData")]
    public class TIOPrologTenantData : TIOMessageRecord
    {
        public TIOPrologTenantData() {}
        [XmlAttribute("ID")] public int ID { get; set; }
        [XmlAttribute("Description")] public string Description { get; set; }
    }

    /// <summary>
    /// The new() constraint lets the list create items of T, which must be TIOPrologTenantData or a
    /// subclass.
    /// </summary>
    public class TIOPrologTenantDataList<T> : TIOMessageItemList<T> where T : TIOPrologTenantData, new() 
    {
        public TIOPrologTenantDataList() : base() {}
    }

    /// <summary>
    /// Stock location record with the same ID and Description shape as the tenant record.
    /// </summary>
    [XmlRoot("TIOPrologStockLocationData")]
    public class TIOPrologStockLocationData : TIOMessageRecord
    {
        public TIOPrologStockLocationData() {}
        [XmlAttribute("ID")] public int ID { get; set; }
        [XmlAttribute("Description")] public string Description { get; set; }
    }

    /// <summary>
    /// Typed list of stock location records, constrained in the same way as the tenant list.
    /// </summary>
    public class TIOPrologStockLocationDataList<T> : TIOMessageItemList<T> where T : TIOPrologStockLocationData, new() 
    {
        public TIOPrologStockLocationDataList() : base() {}
    }
}
