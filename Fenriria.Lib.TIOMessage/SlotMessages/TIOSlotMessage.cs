using System;
using System.Collections.Generic;
using System.Linq;
using Fenriria.Lib.TIOMessage.Core;
using System.Globalization;

namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    /// <summary>
    /// Base-Class für TIO-Slot-Messages
    /// </summary>
    public class TIOSlotMessage
    {
        #region private fields
        /// <summary>
        /// Formatierungsangaben für Zahlen (Decimal) und Datum
        /// </summary>
        CultureInfo m_CIFormatSettings;

        /// <inheritdoc />
        /// <summary>
        /// Text wird im Text-Property zuerst gecacht und danach übermittel
        /// </summary>
        string m_text;

        /// <summary>
        /// Command der kurz vor dem versand rekonvertiert wird für v4
        /// </summary>
        public TIOSlotCmdCommand Command;

        /// <summary>
        /// Command mit welchem der Konstruktor aufgerufen wurde - wird bei set auf den Speicher geschrieben
        /// </summary>
        readonly TIOSlotCmdCommand m_CommandDefault;
        #endregion

        #region protected and public fields
        /// <summary>
        /// Wird true, wenn ume zu der Message yemaaj einzelnen Felder geparst werden kann.
        /// Ansonsten ist das Prüfnummernfeld noch an Stelle 0 in der Message
        /// </summary>
        protected bool IsSlotMessage;
        /// <summary>
        /// Parse errors collected during SetText. It is cleared at the start of every SetText so it
        /// reflects only the last parsed telegram.
        /// </summary>
        protected readonly List<TIOSlotCmdError> m_SlotErrors = new List<TIOSlotCmdError>();
        /// <summary>
        /// Nummer des Slot auf dem Lagerfahrzeug
        /// </summary>
        public int SlotNumber;
        /// <summary>
        /// Empfangene Slot-Messages
        /// </summary>
        readonly List<string> m_Values = new List<string>();
        #endregion

        /// <param name="command">angetroffenes Command</param>
        public TIOSlotMessage(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand)
        {
            Command = command;
            // Command and m_CommandDefault both start as the passed command. Only an scCmdNone
            // defaultCommand is copied over, which clears the default, so GetText then writes the
            // live Command field.
            m_CommandDefault = command;
            if (defaultCommand == TIOSlotCmdCommand.scCmdNone) m_CommandDefault = defaultCommand;
            // The en-US copy is given a "." decimal separator so doubles are parsed and written
            // independently of the machine culture.
            var culture = new CultureInfo("en-US", false);
            m_CIFormatSettings = (CultureInfo)culture.Clone(); ;
            m_CIFormatSettings.NumberFormat.NumberDecimalSeparator = ".";
            m_CIFormatSettings.DateTimeFormat.DateSeparator = ".";
            m_CIFormatSettings.DateTimeFormat.TimeSeparator = ":";
            m_CIFormatSettings.DateTimeFormat.ShortDatePattern = "dd.mm.yyyy";
            m_CIFormatSettings.DateTimeFormat.LongDatePattern = "dd.mm.yyyy";
            m_CIFormatSettings.DateTimeFormat.ShortTimePattern = "hh:nn:ss";
            m_CIFormatSettings.DateTimeFormat.LongTimePattern = "hh:nn:ss";
        }

        #region public properties
        /// <inheritdoc />
        /// <summary>
        /// Zugriff auf das generierte Telegramm
        /// </summary>
        public string Text { get { m_text = this.GetText(); return m_text; } set { SetText(value); } }
        #endregion

        #region private methodes
        /// <summary>
        /// Liest das Command aus dem Hostsystm
        /// </summary>
        private TIOSlotCmdCommand ConvertCommand(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdCommand.scCmdNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            // Command codes outside 0..35 leave scCmdNone and record the convert error. A missing
            // field records both the missing error and, because 0 is in range, no convert error.
            if (convResult >= 0 && convResult <= 35)
            {
                result = (TIOSlotCmdCommand)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdCommand in ein Byte-Wert
        /// </summary>
        private string CmdCommandToStr(TIOSlotCmdCommand value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Ermittelt ob der übergebene String das Signal für die SlotMessages enthält
        /// </summary>
        private bool Is_SlotMessage(int index)
        {
            if (m_Values.Count > index)
            {
                // A first line shorter than four characters is no slot message.
                return m_Values[index].ToUpper().StartsWith("SLOT", StringComparison.Ordinal);
            }

            return false;
        }
        #endregion

        #region protected methodes
        /// <summary>
        /// Liest einen Integer-Wert
        /// </summary>
        /// <param name="index">gibt an an welcher Stelle die Variable in m_Values steht</param>
        /// <param name="slotMessageErrorConvert">Variable die angesprochen wird, wenn die Konvertierung nicht zu einem Int-Wert führt
        /// NULL-Value (-32768) ist hier auch ein Wert sonst gibt es keine Unterscheidungsmöglichkeit zwischen Nullvalue und Excpetion</param>
        /// <param name="slotMessageErrorMissing"></param>
        protected int ConvertInteger(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = 0;
            if (m_Values.Count > index)
            {
                // Parsing uses the current thread culture, not m_CIFormatSettings. On failure the
                // result is 0 and the convert error is recorded.
                if (!int.TryParse(m_Values[index], out result))
                    m_SlotErrors.Add(slotErrorConvert);
            }
            else
                m_SlotErrors.Add(slotErrorMissing);

            return result;
        }

        /// <summary>
        /// Liest einen Unsigned-Short-Wert
        /// </summary>
        /// <param name="index">gibt an an welcher Stelle die Variable in m_Values steht</param>
        /// <param name="slotMessageErrorConvert">Variable die angesprochen wird, wenn die Konvertierung nicht zu einem Int-Wert führt
        /// NULL-Value (-32768) ist hier auch ein Wert sonst gibt es keine Unterscheidungsmöglichkeit zwischen Nullvalue und Excpetion</param>
        /// <param name="slotMessageErrorMissing"></param>
        protected ushort ConvertUShort(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            ushort result = 0;
            if (m_Values.Count > index)
            {
                if (!ushort.TryParse(m_Values[index], out result))
                    m_SlotErrors.Add(slotErrorConvert);
            }
            else
                m_SlotErrors.Add(slotErrorMissing);

            return result;
        }

        /// <param name="index">gibt an an welcher Stelle die Variable in m_Values steht</param>
        /// <param name="slotErrorConvert">Variable die angesprochen wird, wenn die Konvertierung nicht zu einem Int-Wert führt
        /// NULL-Value (-32768) ist hier auch ein Wert sonst gibt es keine Unterscheidungsmöglichkeit zwischen Nullvalue und Excpetion</param>
        /// <param name="slotErrorMissing"></param>
        /// <returns></returns>
        protected double ConvertDouble(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = 0.0;
            if (m_Values.Count > index)
            {
                // NumberStyles.Any also accepts thousands separators, currency symbols and
                // parentheses. Here "1,234.5" reads as 1234.5 in en-US grouping.
                if (!double.TryParse(m_Values[index], NumberStyles.Any, m_CIFormatSettings, out result))
                    m_SlotErrors.Add(slotErrorConvert);
            }
            else m_SlotErrors.Add(slotErrorMissing);

            return result;
        }

        /// <summary>
        /// Liest den Slot Freien am Ende einer Message nach offset aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdSlotFree ConvertCmdSlotFree(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdSlotFree.scsfNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            // 0 to 3 are accepted, as the SlotFree fields list them, so a value outside that range
            // leaves scsfNone and records the convert error.
            if (convResult >= 0 && convResult <= 3)
            {
                result = (TIOSlotCmdSlotFree)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdSlotFree in ein Byte-Wert
        /// </summary>
        protected string CmdSlotFreeToStr(TIOSlotCmdSlotFree value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest das SlotDatenfeld der Message
        /// </summary>
        /// <param name="index">gibt an an welcher Stelle die Variable in m_Values steht</param>
        /// <param name="slotMessageErrorConvert">Variable die angesprochen wird, wenn die Konvertierung nicht zu dem Befehl führt
        /// NULL-Value (-32768) ist hier auch ein Wert sonst gibt es keine Unterscheidungsmöglichkeit zwischen Nullvalue und Excpetion</param>
        /// <param name="slotMessageErrorMissing"></param>
        protected TIOSlotDataRec ConvertCmdSlotData(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing,
            ref string ResCode1, ref string ResCode2, ref string ResCode3)
        {
            // The slot data field is a "|"-separated list:
            // CallWaWi|Fridge|OrgBarCode|Charge|Reserve... Only parts followed by a "|" are taken,
            // so "1|0|ABC|L1|" gives four parts. A missing field records sceDataMissing here,
            // regardless of the error codes passed in.
            var result = new TIOSlotDataRec(false, false, "", "", "");

            var s = ConvertString(index, TIOSlotCmdError.sceData, TIOSlotCmdError.sceDataMissing);
            if (s != "")
            {
                List<string> val = new List<string>();
                var p = s.IndexOf("|");
                while (p > -1)
                {
                    val.Add(s.Substring(0, p));
                    s = s.Remove(0, p + 1);
                    p = s.IndexOf("|");
                };
                var count = val.Count;

                if (count > 0)
                    result.CallWaWi = val[0] == "1";

                if (count > 1)
                    result.Fridge = val[1] == "1";

                if (count > 2)
                    result.OrgBarCode = val[2];

                if (count > 3)
                    result.Charge = val[3];

                if (count > 4)
                {
                    // Each reserve part beyond the first is appended with "|" and also returned
                    // through the ref codes.
                    ResCode1 = val[4];
                    result.Reserve = val[4];
                    if (count > 5)
                    {
                        ResCode2 = val[5];
                        result.Reserve += "|" + val[5];
                        if (count > 6)
                        {
                            ResCode3 = val[6];
                            result.Reserve += "|" + val[6];
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Splits on fromString and joins the parts with toString, dropping the text after the last
        /// separator. For example, ("a;b;c", ";", ",") gives "a,b". Input without the separator is
        /// returned unchanged.
        /// </summary>
        protected string ChangeFromStringToString(string sstring, string fromString, string toString)
        {
            var result = sstring;
            var val = sstring;
            List<string> res = new List<string>();
            int p = val.IndexOf(fromString);
            while (p > -1)
            {
                result = "";
                res.Add(val.Substring(0, p));
                val = val.Remove(0, p + fromString.Length);
                p = val.IndexOf(fromString);
            };
            int count = res.Count;

            if (res.Count > 0)
            {
                for (var n = 0; n < count; n++)
                {
                    result += res[n];
                    if (n < (count - 1))
                        result += toString;
                }
            }
            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdSlotData in ein Byte-Wert
        /// </summary>
        protected string CmdSlotDataToStr(TIOSlotDataRec value)
        {
            // Writes the slot data in the same "|"-separated order that ConvertCmdSlotData reads,
            // ending with a trailing "|". A null OrgBarCode, Charge or Reserve throws
            // NullReferenceException here.
            return ((value.CallWaWi ? 1 : 0)).ToString() + "|" +
                    ((value.Fridge ? 1 : 0)).ToString() + "|" +
                    (value.OrgBarCode).ToString() + "|" +
                    (value.Charge).ToString() + "|" +
                    (value.Reserve).ToString() + "|";
        }

        /// <summary>
        /// Liest den Modus-Wert am Ende einer Message aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdMode ConvertCmdMode(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdMode.scmNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            // The mode range is -1..1, with -1 meaning no value was given.
            if (convResult >= -1 && convResult <= 1)
            {
                result = (TIOSlotCmdMode)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdSlotFree in ein Byte-Wert
        /// </summary>
        protected string CmdModeToStr(TIOSlotCmdMode value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest das KS-Indicator-Wert am Ende einer Message aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdKSIndicator ConvertCmdKSIndicator(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdKSIndicator.scsksNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            if (convResult >= 0 && convResult <= 2)
            {
                result = (TIOSlotCmdKSIndicator)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdKSIndicator in ein Byte-Wert
        /// </summary>
        protected string CmdKSIndicatorToStr(TIOSlotCmdKSIndicator value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest den Status-Wert am Ende einer Message aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdState ConvertCmdState(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdState.scsNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            if (convResult >= 0 && convResult <= 19)
            {
                result = (TIOSlotCmdState)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdState in ein Byte-Wert
        /// </summary>
        protected string CmdStateToStr(TIOSlotCmdState value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest den WaWi-Wert am Ende einer Message aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdWaWi ConvertCmdWaWi(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdWaWi.scwNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            if (convResult >= 0 && convResult <= 2)
            {
                result = (TIOSlotCmdWaWi)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdWaWi in ein Byte-Wert
        /// </summary>
        protected string CmdWaWiToStr(TIOSlotCmdWaWi value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest den MachineReadyi-Wert am Ende einer Message aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdMachineReady ConvertCmdMachineReady(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            const int startVal = 0;
            // The upper bound follows the position of scmrNone in the enum, so reordering that
            // enum changes which values are accepted.
            const int endVal = (int)TIOSlotCmdMachineReady.scmrNone;
            var result = TIOSlotCmdMachineReady.scmrNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            if (convResult >= startVal && convResult <= endVal)
            {
                result = (TIOSlotCmdMachineReady)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdMachineReady in ein Byte-Wert
        /// </summary>
        protected string CmdMachineReadyToStr(TIOSlotCmdMachineReady value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest den Express-Wert am Ende einer Message aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdExpress ConvertCmdExpress(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdExpress.sceNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            if (convResult >= 0 && convResult <= 2)
            {
                result = (TIOSlotCmdExpress)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdExpress in ein Byte-Wert
        /// </summary>
        protected string CmdExpressToStr(TIOSlotCmdExpress value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest den OrderNumberAction-Wert am Ende einer Message aus m_Values aus und liefert das Enum
        /// </summary>
        protected TIOSlotCmdOrderNumberAction ConvertCmdOrderNumberAction(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            var result = TIOSlotCmdOrderNumberAction.scOrderNumberActionNone;
            var convResult = ConvertInteger(index, slotErrorConvert, slotErrorMissing);
            if (convResult >= 0 && convResult <= 4)
            {
                result = (TIOSlotCmdOrderNumberAction)convResult;
            }
            else
                m_SlotErrors.Add(slotErrorConvert);

            return result;
        }

        /// <summary>
        /// Wandelt das interee Enum-Wert von cmdOrderNumberAction in ein Byte-Wert
        /// </summary>
        protected string CmdOrderNumberActionToStr(TIOSlotCmdOrderNumberAction value)
        {
            return ((int)value).ToString();
        }

        /// <summary>
        /// Liest einen String-Wert ohne Startzeichen aus
        /// </summary>
        /// <param name="index">gibt an an welcher Stelle die Variable in m_Values steht</param>
        /// <param name="slotMessageErrorConvert">Variable die angesprochen wird, wenn die Konvertierung nicht zu einem Int-Wert führt
        /// NULL-Value (-32768) ist hier auch ein Wert sonst gibt es keine Unterscheidungsmöglichkeit zwischen Nullvalue und Excpetion</param>
        /// <param name="slotMessageErrorMissing"></param>
        protected string ConvertString(int index, TIOSlotCmdError slotErrorConvert, TIOSlotCmdError slotErrorMissing)
        {
            string result = "";
            if (m_Values.Count > index)
            {
                result = m_Values[index];
            }
            else
                m_SlotErrors.Add(slotErrorMissing);

            return result;
        }

        protected string DoubleToString(double value)
        {
            return value.ToString(m_CIFormatSettings);
        }
        #endregion

        /// <summary>
        /// Erzeugt den Text der Slot-Message
        /// </summary>
        protected virtual string GetText()
        {
            // The header is always "SLOT", the command code and the slot number, each ending in
            // CRLF. A non-None default command overrides the live Command field.
            string result = "SLOT" + "\r\n" +
                            (m_CommandDefault != TIOSlotCmdCommand.scCmdNone ? CmdCommandToStr(m_CommandDefault) : CmdCommandToStr(Command)) + "\r\n" +
                            SlotNumber.ToString() + "\r\n";
            return result;
        }

        protected string IntToString(double value)
        {
            return value.ToString(m_CIFormatSettings);
        }

        /// <summary>
        /// Schreit eine Liste in einen String
        /// </summary>
        protected string ListToString(List<string> list, string toString)
        {
            // Every element is followed by the separator, including the last one.
            string result = "";
            var count = list.Count;
            for (var n = 0; n < count; n++)
            {
                result += list[n];
                result += toString;
            }

            return result;
        }

        /// <summary>
        /// Schreibt die übermittelte Message und teilt diese in den einzenen Feldern auf
        /// </summary>
        protected virtual void SetText(string value)
        {
            string result = value;
            var val = value;
            // Both lists are cleared, so a second SetText on the same instance reads only the new
            // telegram's fields.
            m_SlotErrors.Clear();
            m_Values.Clear();

            int p = result.IndexOf("\r\n");

            while (p > -1)
            {
                var val1 = result.Substring(0, p);
                m_Values.Add(val1);
                result = result.Remove(0, p + 2);

                p = result.IndexOf("\r\n");
                // A trailing fragment without a closing CRLF is still taken as the last field. A
                // telegram with no CRLF at all adds nothing.
                if (p == -1 && result.Length > 0)
                {
                    m_Values.Add(result);
                }
            }
            // The header is parsed only with at least two lines. A one-line telegram leaves
            // Command, SlotNumber and IsSlotMessage unchanged and records no error.
            if (m_Values.Count > 1)
            {

                IsSlotMessage = this.Is_SlotMessage(0);
                this.Command = ConvertCommand(1, TIOSlotCmdError.sceCommand, TIOSlotCmdError.sceCommandMissing);
                this.SlotNumber = ConvertInteger(2, TIOSlotCmdError.sceSlotNumber, TIOSlotCmdError.sceSlotNumberMissing);
            }

            // The raw input is cached, but reading Text always rebuilds it through GetText.
            m_text = val;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotData: 0-3
    /// </summary>
    public class TIOSlotCmdData : TIOSlotMessage
    {
        /// <summary>
        /// Cleared on every parse; derived SetText overrides append their codes after the barcode.
        /// </summary>
        protected List<string> m_ScanCodes = new List<string>();
        private int m_ScanCodeIndex = -1;
        public TIOSlotCmdData(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }

        public List<string> ScanCodes { get { return this.m_ScanCodes; } set { this.m_ScanCodes = value; } }
        public int ScanCodeIndex { get { return this.m_ScanCodeIndex; } set { this.m_ScanCodeIndex = value; } }

        /// <summary>
        /// Liefert den aktuellen Bacode
        /// </summary>
        protected string CurrentScanCode()
        {
            // A negative index is clamped to 0 and written back. An empty ScanCodes list throws
            // ArgumentOutOfRangeException.
            if (this.ScanCodeIndex < 0) this.ScanCodeIndex = 0;
            return this.ScanCodes[this.ScanCodeIndex];
        }

        /// <summary>
        /// Liefert die BarCodes als Array zurück, wobei der aktuell gewählte als erster im Array auftaucht
        /// </summary>
        public String[] ScanCodesToArray()
        {
            // The current code comes first, then the others in list order. For example,
            // ["A","B","C"] with index 1 gives ["B","A","C"].
            var res = new List<string>();
            res.Add(this.CurrentScanCode());
            for (var n = 0; n < this.ScanCodes.Count; n++)
                if (n != this.ScanCodeIndex)
                    res.Add(this.ScanCodes[n]);

            return res.ToArray();
        }

        /// <summary>
        /// Setzt den Index auf den nächsten Code und liefert die ScanCode-Anzahl
        /// -1, wenn keine ScanCode mehr vorhanden
        /// </summary>
        public int SelectNextScanCode()
        {
            int result = -1;
            // Advancing stops at the last entry, after which -1 is returned. Starting from index
            // -1, the first call selects index 0.
            if (this.m_ScanCodeIndex < this.ScanCodes.Count - 1)
            {
                m_ScanCodeIndex++;
                result = this.m_ScanCodeIndex;
            }
            return result;
        }

        /// <summary>
        /// Länge des Teils
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// Höhe des Teiles
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// Tiefe des Teiles
        /// </summary>
        public int Depth { get; set; }
        /// <summary>
        /// Ordernummer, die das Bestellschema des Kunden enthält for Retrival
        /// </summary>
        public string OrderNumber { get; set; }
        /// <summary>
        /// Barcode
        /// </summary>
        /// 
        public string BarCode { get; set; }

        /// <summary>
        /// Field layout after the three header lines: 3 barcode, 4 width, 5 height, 6 depth, 7
        /// order number. Derived classes continue from index 8.
        /// </summary>
        protected override void SetText(string value)
        {
            base.SetText(value);
            BarCode = ConvertString(3, TIOSlotCmdError.sceBarCode, TIOSlotCmdError.sceBarCodeMissing); ;
            Width = ConvertInteger(4, TIOSlotCmdError.sceWidth, TIOSlotCmdError.sceWidthMissing);
            Height = ConvertInteger(5, TIOSlotCmdError.sceHeight, TIOSlotCmdError.sceHeightMissing); ;
            Depth = ConvertInteger(6, TIOSlotCmdError.sceDepth, TIOSlotCmdError.sceDepthMissing);
            OrderNumber = ConvertString(7, TIOSlotCmdError.sceOrderNumber, TIOSlotCmdError.sceOrderNumberMissing); ;
            // The telegram barcode is always the first scan code, even when it is empty.
            this.ScanCodes.Clear();
            this.ScanCodes.Add(BarCode);
        }

        protected override string GetText()
        {
            // An empty barcode is sent as a single space. A null barcode is sent as nothing,
            // giving an empty line.
            if (BarCode == "")
                BarCode = " ";

            string result = base.GetText() + BarCode + "\r\n" +
                            Width.ToString() + "\r\n" +
                            Height.ToString() + "\r\n" +
                            Depth.ToString() + "\r\n" +
                            OrderNumber + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd1234: Aufbau und Klassifizierung interner Datenstrukturen 
    /// </summary>
    public class TIOSlotCmd1234 : TIOSlotCmdData
    {
        public TIOSlotCmd1234(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }

        /// <summary>
        /// Wareneingangs-Datum
        /// </summary>
        public string InputDate { get; set; }
        /// <summary>
        /// Ablaufsdatum der Packung der erfaßt wird
        /// </summary>
        public string ExpiryDate { get; set; }

        protected override void SetText(string value)
        {
            base.SetText(value);
            // SetText reads the input date at 8 and the expiry date at 9, in the order GetText
            // writes them.
            InputDate = ConvertString(8, TIOSlotCmdError.sceDate, TIOSlotCmdError.sceDateMissing); ;
            ExpiryDate = ConvertString(9, TIOSlotCmdError.sceDate, TIOSlotCmdError.sceDateMissing); ;
        }

        protected override string GetText()
        {
            string result = base.GetText() +
                            InputDate + "\r\n" +
                            ExpiryDate + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd123: 
    /// </summary>
    public class TIOSlotCmd123 : TIOSlotCmd1234
    {
        public TIOSlotCmd123(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }

        /// <summary>
        /// Bewegungsart, mit der das Teil ins Lager gebracht wird:
        /// 0 (mit Prüfung)
        /// 1 (direkt in den Free-Slot)
        /// -1 : keine Angabe, beim Retrieve hier keine Angabe
        /// </summary>
        public TIOSlotCmdMode Mode { get; set; }
        /// <summary>
        /// Kommissionierindikator:
        /// 0: weder Flowrack noch Boxload
        /// 1: beim Flowrack-Retrieve auf das Eingabeband
        /// 2: Boxload-Retrieve auf Grundband
        /// </summary>
        public TIOSlotCmdKSIndicator KSIndicator { get; set; }
        /// <summary>
        /// Slot-Daten
        /// </summary>
        public TIOSlotDataRec Data = new TIOSlotDataRec(false, false, "", "", "");

        protected override void SetText(string value)
        {
            base.SetText(value);

            // Index 10 onward is shared with TIOSlotCmd4, which reads State and Comment from the
            // same positions.
            Mode = ConvertCmdMode(10, TIOSlotCmdError.sceMode, TIOSlotCmdError.sceModeMissing);
            KSIndicator = ConvertCmdKSIndicator(11, TIOSlotCmdError.sceKsIndicator, TIOSlotCmdError.sceKSIndicatorMissing);
            string ResCod1 = "";
            string ResCod2 = "";
            string ResCod3 = "";
            Data = ConvertCmdSlotData(12, TIOSlotCmdError.sceData, TIOSlotCmdError.sceDataMissing, ref ResCod1, ref ResCod2, ref ResCod3);
            // OrgBarCode and Charge are always added, even when empty. A reserve code is added
            // only if every earlier reserve code was non-empty.
            this.ScanCodes.Add(Data.OrgBarCode);
            this.ScanCodes.Add(Data.Charge);
            if (!String.IsNullOrEmpty(ResCod1))
            {
                this.ScanCodes.Add(ResCod1);
                if (!String.IsNullOrEmpty(ResCod2))
                {
                    this.ScanCodes.Add(ResCod2);
                    if (!String.IsNullOrEmpty(ResCod3))
                        this.ScanCodes.Add(ResCod3);
                }
            };
        }

        protected override string GetText()
        {
            string result = base.GetText() +
                            CmdModeToStr(Mode) + "\r\n" +
                            CmdKSIndicatorToStr(KSIndicator) + "\r\n" +
                            CmdSlotDataToStr(Data) + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd1: 
    /// </summary>
    public class TIOSlotCmd1 : TIOSlotCmd123
    {
        public TIOSlotCmd1(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd2: 
    /// </summary>
    public class TIOSlotCmd2 : TIOSlotCmd123
    {
        public TIOSlotCmd2(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd3: 
    /// </summary>
    public class TIOSlotCmd3 : TIOSlotCmd123
    {
        public TIOSlotCmd3(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd4: 
    /// </summary>
    public class TIOSlotCmd4 : TIOSlotCmd1234
    {
        public TIOSlotCmd4(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }

        /// <summary>
        /// State bezw. Fahrauftragstyp der GMA
        /// </summary>
        public TIOSlotCmdState State { get; set; }
        /// <summary>
        /// Kommentar, der auf Leitrechnerseite in der GUI zur Anzeige kommt, ist im weiteren Sinne eine Zusatzinformation an den Leitrechner.
        /// Longstring bei SMA; bei GMA und Sendmessage
        /// </summary>
        public string Comment { get; set; }

        protected override void SetText(string value)
        {
            base.SetText(value);
            State = ConvertCmdState(10, TIOSlotCmdError.sceState, TIOSlotCmdError.sceStateMissing);
            Comment = ConvertString(11, TIOSlotCmdError.sceComment, TIOSlotCmdError.sceCommentMissing); ;
        }

        protected override string GetText()
        {
            string result = base.GetText() +
                            CmdStateToStr(State) + "\r\n" +
                            Comment + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd20 (TIO_SlotCmdFastOut): 
    /// </summary>
    public class TIOSlotCmd20 : TIOSlotMessage
    {
        public TIOSlotCmd20(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand) { }
    }


    /// <summary>
    /// Telegramm TIO_SlotCmd21 (TIO_SlotCmdFastOutResult): 
    /// </summary>
    public class TIOSlotCmd21 : TIOSlotMessage
    {
        /// <summary>
        /// Slot frei:
        /// 0: Slot leer
        /// 1: Slot Voll
        /// 2: Ersatzteil gefunden
        /// 3: Gesuchter BarCode nicht gefunden
        /// </summary>
        public TIOSlotCmdSlotFree SlotFree;

        public TIOSlotCmd21(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand) { }

        protected override void SetText(string value)
        {
            base.SetText(value);
            // The slot-free field is read only when the first line starts with "SLOT". Otherwise
            // it keeps its previous value and no error is recorded.
            if (this.IsSlotMessage)
                this.SlotFree = ConvertCmdSlotFree(3, TIOSlotCmdError.sceSlotFree, TIOSlotCmdError.sceSlotFreeMissing);
        }

        protected override string GetText()
        {
            string result = base.GetText() + CmdSlotFreeToStr(this.SlotFree) + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd22 (TIO_SlotCmdBarCodePlanner): 
    /// </summary>
    public class TIOSlotCmd22 : TIOSlotMessage
    {
        public string BarCode;

        public TIOSlotCmd22(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand) { }

        protected override void SetText(string value)
        {
            base.SetText(value);
            this.BarCode = ConvertString(3, TIOSlotCmdError.sceBarCode, TIOSlotCmdError.sceBarCodeMissing);
        }

        protected override string GetText()
        {
            if (BarCode == "") BarCode = " ";
            string result = base.GetText() + this.BarCode + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd23: 
    /// </summary>
    public class TIOSlotCmd23 : TIOSlotMessage
    {
        public string BarCode;
        public int Quantity;

        public TIOSlotCmd23(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand) { }

        protected override void SetText(string value)
        {
            base.SetText(value);
            this.BarCode = ConvertString(3, TIOSlotCmdError.sceBarCode, TIOSlotCmdError.sceBarCodeMissing);
            this.Quantity = ConvertInteger(4, TIOSlotCmdError.sceQuantity, TIOSlotCmdError.sceQuantityMissing);
        }

        protected override string GetText()
        {
            if (BarCode == "") BarCode = " ";
            string result = base.GetText() + this.BarCode + "\r\n" +
                                             this.Quantity.ToString() + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd26 (TIO_SlotCmdInfo): 
    /// </summary>
    public class TIOSlotCmd26 : TIOSlotCmdData
    {
        public TIOSlotCmd26(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }

        /// <summary>
        /// WaWi:
        /// 0: keine Angabe
        /// 1: Call bei alternativem Teil
        /// 2: WaWi bei alternativem Teil
        /// </summary>
        public TIOSlotCmdWaWi WaWi { get; set; }
        /// <summary>
        /// Kommissionierindikator:
        /// 0: weder Flowrack noch Boxload
        /// 1: beim Flowrack-Retrieve auf das Eingabeband
        /// 2: Boxload-Retrieve auf Grundband
        /// </summary>
        public TIOSlotCmdKSIndicator KSIndicator { get; set; }
        /// <summary>
        /// Slot-Daten
        /// </summary>
        public TIOSlotDataRec Data = new TIOSlotDataRec(false, false, "", "", "");

        protected override void SetText(string value)
        {
            base.SetText(value);

            // After the shared base fields at 3..7, this telegram uses index 8 for WaWi, 9 for
            // KSIndicator and 10 for slot data.
            WaWi = ConvertCmdWaWi(8, TIOSlotCmdError.sceWaWi, TIOSlotCmdError.sceWaWiMissing);
            KSIndicator = ConvertCmdKSIndicator(9, TIOSlotCmdError.sceKsIndicator, TIOSlotCmdError.sceKSIndicatorMissing);
            string ResCod1 = "";
            string ResCod2 = "";
            string ResCod3 = "";
            Data = ConvertCmdSlotData(10, TIOSlotCmdError.sceData, TIOSlotCmdError.sceDataMissing, ref ResCod1, ref ResCod2, ref ResCod3);
            this.ScanCodes.Add(Data.OrgBarCode);
            this.ScanCodes.Add(Data.Charge);
            if (!String.IsNullOrEmpty(ResCod1))
            {
                this.ScanCodes.Add(ResCod1);
                if (!String.IsNullOrEmpty(ResCod2))
                {
                    this.ScanCodes.Add(ResCod2);
                    if (!String.IsNullOrEmpty(ResCod3))
                        this.ScanCodes.Add(ResCod3);
                }
            };
        }

        protected override string GetText()
        {
            string result = base.GetText() +
                            CmdWaWiToStr(WaWi) + "\r\n" +
                            CmdKSIndicatorToStr(KSIndicator) + "\r\n" +
                            CmdSlotDataToStr(Data) + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd27 (TIO_SlotCmdOrder): 
    /// </summary>
    public class TIOSlotCmd27 : TIOSlotCmdData
    {
        public TIOSlotCmd27(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }

        /// <summary>
        /// Kommentar
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Maschine wird für die Bestellung gebraucht:
        /// 0: noch ohne Bedeutung
        /// 1: Maschine laeuft und sollte geräumt sein
        /// 2: Determiniert die Bestellung. Alle anderen Bestellungen im Slot werden ignoriert
        /// </summary>
        public TIOSlotCmdMachineReady MachineReady { get; set; }
        /// <summary>
        /// State bezw. Fahrauftragstyp der GMA
        /// </summary>
        public TIOSlotCmdState State { get; set; }
        /// <summary>
        /// Anzahl Einheiten der Bestellung, die am eintreffenden Slot zum Retrieve kommen
        /// </summary>
        public int Quantity { get; set; }
        /// <summary>
        /// Express:
        /// 0: normal
        /// 1: express
        /// 2: extra express
        /// </summary>
        public TIOSlotCmdExpress Express { get; set; }
        /// <summary>
        /// Slot frei:
        /// 0: Slot leer
        /// 1: Slot Voll
        /// 2: Ersatzteil gefunden. Ersatzteil-BarCode in reserve !!!!!
        /// 3: Gesuchter BarCode nicht gefunden
        /// </summary>
        public TIOSlotCmdSlotFree SlotFree;

        protected override void SetText(string value)
        {
            base.SetText(value);
            // Read order is State, Comment, Quantity, MachineReady, SlotFree, Express at 8..13,
            // and GetText writes them in the same order.
            State = ConvertCmdState(8, TIOSlotCmdError.sceState, TIOSlotCmdError.sceStateMissing);
            Comment = ConvertString(9, TIOSlotCmdError.sceComment, TIOSlotCmdError.sceCommentMissing);
            Quantity = ConvertInteger(10, TIOSlotCmdError.sceQuantity, TIOSlotCmdError.sceQuantityMissing);
            MachineReady = ConvertCmdMachineReady(11, TIOSlotCmdError.sceMachineReady, TIOSlotCmdError.sceMachineReadyMissing);
            SlotFree = ConvertCmdSlotFree(12, TIOSlotCmdError.sceSlotFree, TIOSlotCmdError.sceSlotFreeMissing);
            Express = ConvertCmdExpress(13, TIOSlotCmdError.sceExpress, TIOSlotCmdError.sceExpressMissing);
        }

        protected override string GetText()
        {
            string result = base.GetText() +
                            CmdStateToStr(State) + "\r\n" +
                            Comment + "\r\n" +
                            Quantity.ToString() + "\r\n" +
                            CmdMachineReadyToStr(MachineReady) + "\r\n" +
                            CmdSlotFreeToStr(SlotFree) + "\r\n" +
                            CmdExpressToStr(Express) + "\r\n";

            return result;
        }
    }

    /// <summary>
    /// Telegramm TIO_SlotCmd28 (TIO_SlotCmdCheckOrderNumber): 
    /// </summary>
    public class TIOSlotCmd28 : TIOSlotMessage
    {
        public TIOSlotCmd28(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) : base(command, defaultCommand) { }

        /// <summary>
        /// Ordernummer, die das Bestellschema des Kunden enthält für die Bestellprüfung
        /// </summary>
        public string OrderNumber { get; set; }
        /// <summary>
        /// OrderNumberAction:
        /// 0: keine Angabe
        /// 1: Order Summary bilden
        /// 2: Bestellung ganz löschen
        /// 3: einzelne Upload-Anforderung 
        /// 4: einzelne Retrieve-Anforderung
        /// </summary>
        public TIOSlotCmdOrderNumberAction Action { get; set; }

        protected override void SetText(string value)
        {
            base.SetText(value);

            this.OrderNumber = this.ConvertString(3, TIOSlotCmdError.sceOrderNumber, TIOSlotCmdError.sceOrderNumberMissing);
            this.Action = this.ConvertCmdOrderNumberAction(4, TIOSlotCmdError.sceOrderNumberAction, TIOSlotCmdError.sceOrderNumberActionMissing);
        }

        protected override string GetText()
        {
            // Unlike the other telegrams, the action code is not followed by CRLF. A null
            // OrderNumber throws NullReferenceException here.
            string result = "" + base.GetText() + this.OrderNumber.ToString() + "\r\n" + CmdOrderNumberActionToStr(this.Action);

            return result;
        }
    }
}
