/*
 * Converts DateTime values to and from the DIN date text used in messages, treating
 * DateTime.MinValue and Delphi.NullDate as the same empty date: outgoing MinValue is written as
 * NullDate, and incoming NullDate or MinValue is read back as MinValue.
 */
using System;
using Fenriria.Lib.Common;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Summary description for DateConverter.
    /// </summary>
    public static class DateConverter
    {
        public static string ToXml(DateTime value)
        {
            // Only the date part is compared, so MinValue with any time of day is also written as
            // NullDate.
            var v = (value.Date == DateTime.MinValue.Date)
                ? Delphi.NullDate
                : value;
            return DateTools.DateToDINDate(v);
        }


        public static DateTime FromXml(string value)
        {
            var v = DateTools.DINDateToDate(value);
            // Both empty markers are compared by date part only, so NullDate with any time of day
            // also comes back as MinValue.
            return (
                (v.Date == Delphi.NullDate.Date) 
                ||
                (v.Date == DateTime.MinValue.Date)
            )
                ? DateTime.MinValue
                : v;
        }


        public static class Delphi
        {
            public static bool IsNullDate(DateTime value)
            {
                // Unlike FromXml, this compares the full value, so NullDate plus any time of day
                // does not count as null here.
                return value == NullDate;
            }


            public static readonly DateTime NullDate = new DateTime(1899, 12, 30);
        }
    }
}
