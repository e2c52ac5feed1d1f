using System;
using Fenriria.Lib.Log;

namespace Example
{
    /// <summary>
    /// Lists the log levels of the logging contract, or the one named.
    /// </summary>
    static class LogExample
    {
        public static void Run(string[] args)
        {
            foreach (LogLevel level in args.Length > 0 ? new[] { (LogLevel)Enum.Parse(typeof(LogLevel), args[0], true) } : (LogLevel[])Enum.GetValues(typeof(LogLevel)))
                Console.WriteLine($"{level} = 0x{(int)level:X}");
        }
    }
}
