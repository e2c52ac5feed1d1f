using System;
using Fenriria.Lib.Common;

namespace Example
{
    /// <summary>
    /// Converts a date given as yyyyMMdd, e.g. 20230405, with DateTools.
    /// </summary>
    static class CommonExample
    {
        public static void Run(string[] args)
        {
            var date = args[0].ToIntDef().IntToDate();
            Console.WriteLine($"DIN date:     {date.DateToDINDate()}");
            Console.WriteLine($"reverse date: {date.DateToInt().DateToReverseDate()}");
            Console.WriteLine($"day of week:  {date.DayOfWeek}");
        }
    }
}
