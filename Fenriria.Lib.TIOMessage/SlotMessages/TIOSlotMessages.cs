/*
 * Holds one message object for each slot command listed here, together with helpers for order
 * numbers and barcodes. Dummy is the shared entry point: setting Text stores the string and hands
 * it to Dummy, and Command and SlotNumber read and write straight through to it. These properties
 * never touch the typed Cmd fields. Order numbers are handled as eight-digit zero-padded strings;
 * digits 4–5 form a high pair and digits 6–7 a low pair, and the destination accessors and the
 * swap method rewrite these pairs. A barcode with two "|" splitters is LCB, and one with none is
 * PZN.
 */
using System;
using System.Collections.Generic;

namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public enum TIOSlotCmdCold
    {
        sccNo,
        sccYes,
        sccNone
    }

    /// <summary>
    /// Values follow declaration order, so scCmdNone is 0 and each scCmdN has the integer value N.
    /// </summary>
    public enum TIOSlotCmdCommand
    {
        scCmdNone,
        scCmd1,
        scCmd2,
        scCmd3,
        scCmd4,
        scCmd5,
        scCmd6,
        scCmd7,
        scCmd8,
        scCmd9,
        scCmd10,
        scCmd11,
        scCmd12,
        scCmd13,
        scCmd14,
        scCmd15,
        scCmd16,
        scCmd17,
        scCmd18,
        scCmd19,
        scCmd20,
        scCmd21,
        scCmd22,
        scCmd23,
        scCmd24,
        scCmd25,
        scCmd26,
        scCmd27,
        scCmd28,
        scCmd29,
        scCmd30,
        scCmd31,
        scCmd32,
        scCmd33,
        scCmd34,
        scCmd35
    }

    public enum TIOPrologBeltType
    {
        pbtNone,
        pbtSinglePack,
        pbtMultiplePacks
    }

    public enum TIOPrologControlCommandType
    {
        cctNone,
        cctReset,
        cctStartStockDelivery,
        cctStartStockReturn,
        cctStop,
        cctSuspend,
        cctResume
    }

    public enum TIOPrologControlResultType
    {
        crtNone,
        crtOK,
        crtFailed
    }

    public enum TIOPrologControlStateType
    {
        cstNone,
        cstIdle,
        cstSuspended,
        cstStockReturn,
        cstStockDelivery
    }

    public enum TIOPrologPackHandlingType
    {
        phtNone,
        phtIgnore,
        phtDiscard,
        phtInput
    }

    /// <summary>
    /// A struct, so assigning or passing it copies all five fields.
    /// </summary>
    public struct TIOSlotDataRec
    {
        public bool CallWaWi;
        public bool Fridge;
        public string OrgBarCode;
        public string Charge;
        public string Reserve;

        public TIOSlotDataRec(bool callWaWi, bool fridge, string orgBarCode, string charge, string reserve)
        {
            CallWaWi = callWaWi;
            Fridge = fridge;
            OrgBarCode = orgBarCode;
            Charge = charge;
            Reserve = reserve;
        }
    }

    public class TIOSlotMessages
    {
        /// <summary>
        /// Created with scCmdNone as both commands; Text, Command and SlotNumber on this class all
        /// act on this object.
        /// </summary>
        public TIOSlotMessage Dummy = new TIOSlotMessage(TIOSlotCmdCommand.scCmdNone, TIOSlotCmdCommand.scCmdNone);
        /// <summary>
        /// Each typed message is built once with its own command and scCmdNone as default, and
        /// lives as long as this instance.
        /// </summary>
        public TIOSlotCmd1 Cmd1 = new TIOSlotCmd1(TIOSlotCmdCommand.scCmd1, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd2 Cmd2 = new TIOSlotCmd2(TIOSlotCmdCommand.scCmd2, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd3 Cmd3 = new TIOSlotCmd3(TIOSlotCmdCommand.scCmd3, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd4 Cmd4 = new TIOSlotCmd4(TIOSlotCmdCommand.scCmd4, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd20 Cmd20 = new TIOSlotCmd20(TIOSlotCmdCommand.scCmd20, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd21 Cmd21 = new TIOSlotCmd21(TIOSlotCmdCommand.scCmd21, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd22 Cmd22 = new TIOSlotCmd22(TIOSlotCmdCommand.scCmd22, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd23 Cmd23 = new TIOSlotCmd23(TIOSlotCmdCommand.scCmd23, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd26 Cmd26 = new TIOSlotCmd26(TIOSlotCmdCommand.scCmd26, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd27 Cmd27 = new TIOSlotCmd27(TIOSlotCmdCommand.scCmd27, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd28 Cmd28 = new TIOSlotCmd28(TIOSlotCmdCommand.scCmd28, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd29 Cmd29 = new TIOSlotCmd29(TIOSlotCmdCommand.scCmd29, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd30 Cmd30 = new TIOSlotCmd30(TIOSlotCmdCommand.scCmd30, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd31 Cmd31 = new TIOSlotCmd31(TIOSlotCmdCommand.scCmd31, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd32 Cmd32 = new TIOSlotCmd32(TIOSlotCmdCommand.scCmd32, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd33 Cmd33 = new TIOSlotCmd33(TIOSlotCmdCommand.scCmd33, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd34 Cmd34 = new TIOSlotCmd34(TIOSlotCmdCommand.scCmd34, TIOSlotCmdCommand.scCmdNone);
        public TIOSlotCmd35 Cmd35 = new TIOSlotCmd35(TIOSlotCmdCommand.scCmd35, TIOSlotCmdCommand.scCmdNone);

        public TIOSlotMessages(int orderNumber, int requesterNumber)
        {
            OrderNumber = orderNumber;
            RequesterNumber = requesterNumber;
            // The related number comes from orderNumber, not from requesterNumber, through the
            // digit swap in the RelatedRequesterNumber setter.
            RelatedRequesterNumber = orderNumber;
        }

        private string m_text;
        private int m_RelatedRequesterNumber;

        public int OrderNumber { get; set; }

        public int RelatedRequesterNumber
        {
            get => m_RelatedRequesterNumber;
            set
            {
                // The value is padded to eight digits, the high pair (digits 4–5) is swapped with
                // the low pair (6–7), and the result modulo 10 minus 1 is kept. That equals the
                // second high digit minus 1: 1203 becomes "00000312", 312 % 10 = 2, and the result
                // is 1. The stored value therefore ranges from -1 to 8.
                var s = "0000";
                var orderNumber = $"{value:00000000}";
                var h1 = orderNumber[4];
                var h0 = orderNumber[5];
                var l1 = orderNumber[6];
                var l0 = orderNumber[7];
                s = s + l1 + l0 + h1 + h0;
                try
                {
                    m_RelatedRequesterNumber = Convert.ToInt32(s) % 10 - 1;
                }
                catch (FormatException)
                {
                }
            }
        }

        public int RequesterNumber { get; set; }

        public TIOSlotCmdCommand Command
        {
            get => Dummy.Command;
            set => Dummy.Command = value;
        }

        public string Text
        {
            get => m_text;
            set
            {
                // m_text is stored before Dummy receives the string, so the getter returns the raw
                // text even if Dummy's setter throws.
                m_text = value;
                Dummy.Text = m_text;
            }
        }

        public int SlotNumber
        {
            get => Dummy.SlotNumber;
            set => Dummy.SlotNumber = value;
        }

        public int OrderNumberDestination
        {
            // Reads and writes only the low pair, digits 6–7, of the eight-digit OrderNumber.
            get => GetOrderNumberDestination();
            set => SetOrderNumberDestination(value);
        }

        /// <summary>
        /// Counts "|" occurrences by cutting the string after each one; the result is true only for
        /// exactly two, as in "49|123|ABC". An empty string gives false; a null value reaches
        /// IndexOf and throws NullReferenceException.
        /// </summary>
        public static bool IsBarcodeLCB(string value)
        {
            var splitterCount = 0;
            var i = -1;
            var s = value;
            if (s != "")
            {
                i = s.IndexOf(Constants.CSlotDataSplitter);
                while (i > -1)
                {
                    splitterCount += 1;
                    s = s.Remove(0, i + 1);
                    i = s.IndexOf(Constants.CSlotDataSplitter);
                }
            }

            return splitterCount == 2;
        }

        /// <summary>
        /// Uses the same count but is true only when there is no "|" at all, so an empty string
        /// also counts as PZN.
        /// </summary>
        public static bool IsBarCodePZN(string value)
        {
            var splitterCount = 0;
            var i = -1;
            var s = value;
            if (s != "")
            {
                i = s.IndexOf(Constants.CSlotDataSplitter);
                while (i > -1)
                {
                    splitterCount += 1;
                    s = s.Remove(0, i + 1);
                    i = s.IndexOf(Constants.CSlotDataSplitter);
                }
            }

            return splitterCount == 0;
        }

        /// <summary>
        /// (49, 123, "ABC") gives "49|123|ABC"; a barCode that itself holds "|" yields a string
        /// that IsBarcodeLCB rejects.
        /// </summary>
        public static string MakeBarCodeLCB(int country, int code, string barCode)
        {
            return $"{country}{Constants.CSlotDataSplitter}{code}{Constants.CSlotDataSplitter}{barCode}";
        }

        /// <summary>
        /// Zero-pads to seven digits: 1234 gives "0001234"; longer numbers are printed in full.
        /// </summary>
        public static string MakeBarCodePZN(int pzn)
        {
            return $"{pzn:0000000}";
        }

        /// <summary>
        /// Splits at every "|" and fills the outputs only when there are exactly three parts; a
        /// non-numeric country or code parses to 0, so "49|x|ABC" gives 49, 0 and "ABC". With
        /// useBarcode set, the whole value stays as barCode whenever the part count is not three.
        /// </summary>
        public static void SplitBarCodeLCB(string value, out int country, out int code, out string barCode,
            bool useBarcode = false)
        {
            country = 0;
            code = 0;
            barCode = "";
            var splitList = new List<string>();
            var s = value;
            int splitterIndex;
            if (useBarcode)
            {
                barCode = value;
            }

            splitterIndex = s.IndexOf(Constants.CSlotDataSplitter);
            while (splitterIndex > -1)
            {
                splitList.Add(s.Substring(0, splitterIndex));
                s = s.Remove(0, splitterIndex + 1);
                splitterIndex = s.IndexOf(Constants.CSlotDataSplitter);
            }

            splitList.Add(s);

            if (splitList.Count == 3)
            {
                int.TryParse(splitList[0], out country);
                int.TryParse(splitList[1], out code);
                barCode = splitList[2];
            }
        }

        /// <summary>
        /// True only when command starts with "SLOT"; a match later in the string gives false.
        /// </summary>
        public static bool _IsSlotMessage(string command)
        {
            return command.IndexOf(Constants.CSlot) == 0;
        }

        /// <summary>
        /// Takes the digit pairs 4–5 and 6–7 of the eight-digit form: 1203 gives high 12 and low 3;
        /// 123456 gives high 34 and low 56, dropping the leading digits.
        /// </summary>
        public static void SplitOrderNumber(int orderNumber, out int high, out int low)
        {
            high = 0;
            low = 0;
            var s = $"{orderNumber:00000000}";
            int.TryParse(s.Substring(4, 2), out high);
            int.TryParse(s.Substring(6, 2), out low);
        }

        /// <summary>
        /// Inverse of SplitOrderNumber for pairs in 0–99: high 12 and low 3 give 1203. A pair out
        /// of that range widens the string, and if the digits no longer fit an int, TryParse fails
        /// and orderNumber is 0.
        /// </summary>
        public static void SetOrderNumber(int high, int low, out int orderNumber)
        {
            orderNumber = 0;
            int.TryParse("0000" + $"{high:00}" + $"{low:00}", out orderNumber);
        }

        private int GetOrderNumberDestination()
        {
            var value = 0;
            int.TryParse($"{OrderNumber:00000000}".Substring(6, 2), out value);
            return value;
        }

        private void SetOrderNumberDestination(int value)
        {
            var s = $"{OrderNumber:00000000}".Substring(0, 6);
            int l;
            // A value outside 0–99 formats to more than two characters (100 becomes "100", -5
            // becomes "-05") and is replaced by "00". Example: OrderNumber 1203 with value 7 gives
            // "000012" + "07", which is 1207.
            var s1 = $"{value:00}";
            if (s1.Length != 2)
            {
                s1 = "00";
            }

            int.TryParse(s + s1, out l);
            OrderNumber = l;
        }

        /// <summary>
        /// Destination und Source tauschen.
        /// </summary>
        public void OrderNumberSwapSourceDestination()
        {
            // Digits above the high pair are dropped: 1203 becomes 312 and 12345678 becomes 7856,
            // so swapping twice restores only numbers below 10000.
            var s = "0000";
            var orderNumber = $"{OrderNumber:00000000}";
            var h1 = orderNumber[4];
            var h0 = orderNumber[5];
            var l1 = orderNumber[6];
            var l0 = orderNumber[7];
            s = s + l1 + l0 + h1 + h0;
            try
            {
                OrderNumber = Convert.ToInt32(s);
            }
            catch (FormatException)
            {
            }
        }
    }

    /// <summary>
    /// CSlotDataSplitter separates barcode parts; CInterpreterReplace is the "||" that stands in
    /// for CRLF in TIOSlotCmd35 text.
    /// </summary>
    public class Constants
    {
        public const string CSlot = "SLOT";
        public const string CrLf = "\r\n";
        public const string CLf = "\n";
        public const string CSlotDataSplitter = "|";
        public const string CInterpreterReplace = "||";
        public const string CInterpreterReplaceOne = "|";
    }
}
