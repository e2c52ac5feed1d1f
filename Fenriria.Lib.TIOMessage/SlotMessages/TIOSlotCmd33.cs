/*
 * Carries a date and time in a slot message as six numeric fields, year through second, at
 * positions 3 to 8. SetText parses them and builds FDateTime only when no slot error has been
 * recorded; otherwise FDateTime keeps the current local time. GetText writes the six parts back,
 * each on its own CRLF-terminated line.
 */
using System;
using Fenriria.Lib.Common;

namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public class TIOSlotCmd33 : TIOSlotMessage
    {
        public TIOSlotCmd33(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command,
            defaultCommand)
        {
        }

        public DateTime FDateTime;

        protected override void SetText(string value)
        {
            base.SetText(value);

            ushort Year = ConvertUShort(3, TIOSlotCmdError.sceYear, TIOSlotCmdError.sceYearMissing);
            ushort Month = ConvertUShort(4, TIOSlotCmdError.sceMonth, TIOSlotCmdError.sceMonthMissing);
            ushort Day = ConvertUShort(5, TIOSlotCmdError.sceDay, TIOSlotCmdError.sceDayMissing);
            ushort Hour = ConvertUShort(6, TIOSlotCmdError.sceHour, TIOSlotCmdError.sceHourMissing);
            ushort Minute = ConvertUShort(7, TIOSlotCmdError.sceMinute, TIOSlotCmdError.sceMinuteMissing);
            ushort Second = ConvertUShort(8, TIOSlotCmdError.sceSecond, TIOSlotCmdError.sceSecondMissing);

            // FDateTime is set before the check, so a field error or an impossible date leaves the
            // current time in place instead of the previous value.
            FDateTime = DateTime.Now;
            if (m_SlotErrors.Count == 0)
            {
                try
                {
                    // An impossible combination such as month 2, day 30 makes this constructor
                    // throw ArgumentOutOfRangeException; the exception is logged and swallowed,
                    // and FDateTime keeps the current time.
                    FDateTime = new DateTime(Year, Month, Day, Hour, Minute, Second);
                }
                catch (Exception e)
                {
                    Log.HandleException(this, e);
                }
            }
        }

        protected override string GetText()
        {
            string text = base.GetText();
            // If any conversion throws, the exception is logged and the text built up to that
            // point is returned.
            try
            {
                text += IntToString(FDateTime.Year);
                text += "\r\n";
                text += IntToString(FDateTime.Month);
                text += "\r\n";
                text += IntToString(FDateTime.Day);
                text += "\r\n";
                text += IntToString(FDateTime.Hour);
                text += "\r\n";
                text += IntToString(FDateTime.Minute);
                text += "\r\n";
                text += IntToString(FDateTime.Second);
                text += "\r\n";
            }
            catch (Exception e)
            {
                Log.HandleException(this, e);
            }
            return text;
        }
    }
}
