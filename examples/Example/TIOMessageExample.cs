using System;
using Fenriria.Lib.TIOMessage;

namespace Example
{
    /// <summary>
    /// Reads an XML message or a WaWi telegram, prints the message parsed and written back.
    /// </summary>
    static class TIOMessageExample
    {
        public static void Run(string[] args)
        {
            var parser = WwksBinaryParser.CreateFromFormat(WwksBinaryFormat.WWKS115Definition);
            var xml = args[0].StartsWith("<") ? args[0] : parser.ToXML(args[0]);
            var message = TIOMessage.CreateFromXML(xml);
            Console.WriteLine($"message:  {message.GetType().Name}");
            Console.WriteLine(message.FormattedXML);
            if (message is TIOWaWiMessage)
                Console.WriteLine($"telegram: [{parser.ToBinary(message.XML)}]");
        }
    }
}
