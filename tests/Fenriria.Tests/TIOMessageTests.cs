/*
 * Tests the message library: TIO, WaWi and WWKS messages written to XML and read back through
 * TIOMessage.CreateFromXML, binary telegrams built from format definitions, slot telegrams, and
 * the value converters. CreateFromXML chooses the message class from the root element and its
 * child, and one test clears the factory's static type list to check that several threads using it
 * at first use all get the right class.
 */
using System.Linq;
using Fenriria.Lib.TIOMessage;
using Fenriria.Lib.TIOMessage.Core;
using Fenriria.Lib.TIOMessage.SlotMessages;
using Fenriria.Lib.TIOMessage.Wwks2;
using Xunit;

namespace Fenriria.Tests
{
    public class TIOMessageTests
    {
        /// <summary>
        /// The exact XML of the BCmd message built in the first test, used again by the telegram
        /// and threading tests.
        /// </summary>
        private const string BCmdXml = "<WaWi><BCmd OrderNumber=\"5\" RequesterNumber=\"7\" BarCode=\"4150123\" Code=\"123\" Country=\"49\" /></WaWi>";

        [Fact]
        public void MessageIsWrittenAsXmlAndReadBack()
        {
            var message = new TIOWaWiBCmdMessage { OrderNumber = 5, RequesterNumber = 7, BarCode = "4150123", Code = 123, Country = 49 };
            // The XML is checked exactly, so attribute order and the self-closing form are part of
            // the result; FormattedXML adds line breaks.
            Assert.Equal(BCmdXml, message.XML);
            Assert.Contains("\n", message.FormattedXML);

            var back = Assert.IsType<TIOWaWiBCmdMessage>(TIOMessage.CreateFromXML(BCmdXml));
            Assert.Equal("4150123", back.BarCode);
            // The dialog letter of a BCmd message is 'B'.
            Assert.Equal('B', back.Dialog);
            var duplicate = (TIOWaWiBCmdMessage)back.Duplicate();
            Assert.Equal(BCmdXml, duplicate.XML);
            var copy = new TIOWaWiBMsgMessage();
            // TransferContent copies matching fields into a message of another type, here the
            // BMsg.
            back.TransferContent(copy);
            Assert.Equal("4150123", copy.BarCode);
            // ObjectToString lists each field as "Name: value; ".
            Assert.Contains("BarCode: 4150123; ", TIOMessageCore.ObjectToString(back));
        }

        [Fact]
        public void TioAndWwksMessagesAreReadFromXml()
        {
            var query = Assert.IsType<TIOPrologStatusQuery>(TIOMessage.CreateFromXML("<XML><TIOPrologStatusQuery ID=\"1\" PrologNumber=\"1\" MachineNumber=\"2\"/></XML>"));
            Assert.Equal(2, query.MachineNumber);
            var hello = TIOMessageCore.Deserialize<HelloRequest>("<WWKS Version=\"2.0\" TimeStamp=\"2021-05-05T10:00:00Z\"><HelloRequest Id=\"1001\"><Subscriber Id=\"100\" Type=\"IMS\" Manufacturer=\"ACME\"/></HelloRequest></WWKS>");
            Assert.Equal("ACME", hello.Subscriber.Manufacturer);
            // Malformed XML gives a plain TIOMessage instead of an exception.
            Assert.Equal(typeof(TIOMessage), TIOMessage.CreateFromXML("<broken").GetType());
        }

        [Fact]
        public void WwksArticleAndCriteriaKeepTheirContent()
        {
            var request = Assert.IsType<OutputRequest>(TIOMessage.CreateFromXML("<WWKS Version=\"2.0\" TimeStamp=\"2021-05-05T10:00:00Z\"><OutputRequest Id=\"1\" Source=\"100\" Destination=\"999\"><Details Priority=\"Normal\" OutputDestination=\"1\"/><Criteria ArticleId=\"4711\" Quantity=\"2\"><Label TemplateId=\"7\"/></Criteria></OutputRequest></WWKS>"));
            // Reading the written XML again shows that the nested Criteria and Label survive
            // writing.
            var criteria = Assert.IsType<OutputRequest>(TIOMessage.CreateFromXML(request.XML)).Criteria.Single();
            Assert.Equal("4711", criteria.ArticleId);
            Assert.Equal("2", criteria.Quantity);
            Assert.Equal("7", criteria.Label.Single().TemplateId);

            var response = Assert.IsType<InputResponse>(TIOMessage.CreateFromXML("<WWKS Version=\"2.0\" TimeStamp=\"2021-05-05T10:00:00Z\"><InputResponse Id=\"2\" Source=\"999\" Destination=\"100\"><Article Id=\"4150123\" Name=\"Aspirin\" DosageForm=\"Tablet\" PackagingUnit=\"20 St\" MaxSubItemQuantity=\"20\"/></InputResponse></WWKS>"));
            var article = Assert.IsType<InputResponse>(TIOMessage.CreateFromXML(response.XML)).Article.Single();
            Assert.Equal(new[] { "4150123", "Aspirin", "Tablet", "20 St", "20" }, new[] { article.Id, article.Name, article.DosageForm, article.PackagingUnit, article.MaxSubItemQuantity });
        }

        [Fact]
        public void TelegramOfTheDefinitionConvertsToWaWiXmlAndBack()
        {
            var parser = WwksBinaryParser.CreateFromFormat(WwksBinaryFormat.WWKS115Definition);
            var telegram = parser.ToBinary(BCmdXml);
            // Trace: the dialog letter B, then OrderNumber 5 and RequesterNumber 7 as eight digits
            // each, the barcode padded to twenty characters, then Code 123 and Country 49 as eight
            // digits each.
            Assert.Equal("B00000005000000074150123             0000012300000049", telegram);
            Assert.Equal(BCmdXml, parser.ToXML(telegram));
            // A telegram the definition does not know gives null.
            Assert.Null(parser.ToXML("#"));
        }

        [Fact]
        public void TelegramListsCarryEveryRecord()
        {
            var parser = WwksBinaryParser.CreateFromFormat(WwksBinaryFormat.WWKS114sDefinition);
            // Twelve records, each numbered by its Quantity, so a lost or reordered record would
            // change the XML.
            var records = string.Concat(Enumerable.Range(1, 12).Select(i => $"<Record Date=\"2024-05-01\" Quantity=\"{i}\" SubItemQuantity=\"0\" Size=\"1\" Stock=\"S\" />"));
            var xml = $"<WaWi><BMsg OrderNumber=\"1\" RequesterNumber=\"2\" BarCode=\"X\" Code=\"3\" Country=\"49\" Quantity=\"12\" SubItemQuantity=\"0\">{records}</BMsg></WaWi>";
            Assert.Equal(xml, parser.ToXML(parser.ToBinary(xml)));
        }

        [Fact]
        public void DialogBufferSurvivesTheTelegram()
        {
            var parser = WwksBinaryParser.CreateFromFormat(WwksBinaryFormat.MedimatDefinition);
            var xml = "<WaWi><DCmd RequesterNumber=\"7\" OrderNumber=\"5\" Mode=\"2\"><Buffer><Item a=\"1\" /></Buffer></DCmd></WaWi>";
            var back = parser.ToXML(parser.ToBinary(xml));
            Assert.Equal(xml, back);
            var message = Assert.IsType<TIOWaWiDCmdMessage>(TIOMessage.CreateFromXML(back));
            // The Buffer element's inner XML becomes the Buffer string of the message.
            Assert.Equal("<Item a=\"1\" />", message.Buffer);

            // Here Buffer is an ordinary field of the definition, so it must round-trip as a plain
            // attribute next to Tail.
            var withField = WwksBinaryParser.CreateFromString("<Def><message name=\"DMsg\" label=\"d\"><field name=\"Buffer\" type=\"VarString\" length=\"4\"/><field name=\"Tail\" type=\"String\" length=\"3\"/></message></Def>");
            var plain = "<WaWi><DMsg Buffer=\"abc\" Tail=\"xyz\" /></WaWi>";
            Assert.Equal(plain, withField.ToXML(withField.ToBinary(plain)));
        }

        [Fact]
        public void PrologNameAndEmptyListsSurviveXml()
        {
            Assert.Contains("PrologName=\"Prolog 1\"", new TIOPrologStateExMessage { PrologName = "Prolog 1" }.XML);
            // Even an empty InputResponse is written with its element.
            Assert.Contains("<InputResponse", new InputResponse().XML);
        }

        [Fact]
        public void EveryPackDataRecordIsRead()
        {
            var xml = "<XML><TIOTransSysOrderCommand ID=\"1\"><Record Pack=\"1\" Height=\"1\" Width=\"1\" Depth=\"1\"></Record><Record Pack=\"2\" Height=\"1\" Width=\"1\" Depth=\"1\"></Record></TIOTransSysOrderCommand></XML>";
            var command = Assert.IsType<TIOTransSysOrderCommand>(TIOMessage.CreateFromXML(xml));
            // Both Record elements are read, in document order.
            Assert.Equal(new[] { 1, 2 }, command.Records.Select(r => r.Pack));
        }

        [Fact]
        public void SlotTelegramsAreReadAndWritten()
        {
            var slots = new TIOSlotMessages(1234, 7);
            // Setting Text parses the telegram; the second line holds the command number.
            slots.Text = "SLOT\r\n1\r\n3\r\n";
            Assert.Equal(TIOSlotCmdCommand.scCmd1, slots.Command);
            slots.Text = "SLOT\r\n2\r\n5\r\n";
            Assert.Equal(TIOSlotCmdCommand.scCmd2, slots.Command);
            // For command 2 the third line is the slot number, 5.
            Assert.Equal(5, slots.SlotNumber);

            slots.Cmd1.BarCode = "4150123";
            slots.Cmd1.InputDate = "01.05.2024";
            slots.Cmd1.ExpiryDate = "31.12.2026";
            slots.Cmd1.Data = new TIOSlotDataRec(true, false, "ORG", "L1", "R1");
            // The text written for Cmd1 is read by a new instance, so each field must round-trip.
            var cmd1 = new TIOSlotCmd1(TIOSlotCmdCommand.scCmd1, TIOSlotCmdCommand.scCmdNone) { Text = slots.Cmd1.Text };
            Assert.Equal("01.05.2024", cmd1.InputDate);
            Assert.Equal("31.12.2026", cmd1.ExpiryDate);
            Assert.Equal("R1", cmd1.Data.Reserve);
            Assert.True(cmd1.Data.CallWaWi);

            // The header "S" is accepted as well as "SLOT".
            slots.Text = "S\r\n21\r\n5\r\n";
            Assert.Equal(TIOSlotCmdCommand.scCmd21, slots.Command);
            var cmd21 = new TIOSlotCmd21(TIOSlotCmdCommand.scCmd21, TIOSlotCmdCommand.scCmdNone) { Text = "SLOT\r\n21\r\n5\r\n3\r\n" };
            // The fourth line of a command 21 telegram is read as SlotFree, 3 here, and written
            // back at the end.
            Assert.Equal(3, (int)cmd21.SlotFree);
            Assert.EndsWith("\r\n3\r\n", cmd21.Text);

            slots.Cmd35.Msg = new System.Collections.Generic.List<string> { "line1", "line2", "line3" };
            var cmd35 = new TIOSlotCmd35(TIOSlotCmdCommand.scCmd35, TIOSlotCmdCommand.scCmdNone) { Text = slots.Cmd35.Text };
            Assert.Equal(new[] { "line1", "line2", "line3" }, cmd35.Msg);

            // LCB barcodes join country, code and barcode with '|'.
            Assert.Equal("49|123|ABC", TIOSlotMessages.MakeBarCodeLCB(49, 123, "ABC"));
            TIOSlotMessages.SplitBarCodeLCB("49|123|ABC", out var country, out var code, out var barCode);
            Assert.Equal((49, 123, "ABC"), (country, code, barCode));
            Assert.True(TIOSlotMessages.IsBarcodeLCB("49|123|ABC"));
            Assert.True(TIOSlotMessages.IsBarCodePZN("4150123"));
            // An LCB barcode is not taken as a PZN.
            Assert.False(TIOSlotMessages.IsBarCodePZN("49|123|ABC"));
        }

        [Fact]
        public void ConvertersReadAndWriteTheirTexts()
        {
            Assert.Equal("2024-05-01", DateConverter.ToXml(new System.DateTime(2024, 5, 1)));
            // DateTime.MinValue survives writing and reading.
            Assert.Equal(System.DateTime.MinValue, DateConverter.FromXml(DateConverter.ToXml(System.DateTime.MinValue)));
            Assert.Equal("1", BooleanConverter.ToString(true, BooleanConverter.Mode.AsInt));
            Assert.True(BooleanConverter.ToBoolean("True"));
            // The "sc" prefix is left out when writing and is not needed when reading, in any
            // case: "cmd35" gives scCmd35.
            var levels = new EnumConverter<TIOSlotCmdCommand>("sc");
            Assert.Equal("Cmd35", levels.ToString(TIOSlotCmdCommand.scCmd35));
            Assert.Equal(TIOSlotCmdCommand.scCmd35, levels.ToEnum("cmd35"));

            var errors = new System.Collections.Generic.List<string>();
            Fenriria.Lib.Common.Log.OnError = (sender, text) => errors.Add(text);
            try
            {
                Assert.Equal(Door.In, new EnumConverter<Door>(AutoDetection.Yes).ToEnum("in"));
                // With automatic detection "put" is resolved to Input, while "in" above matches In
                // exactly.
                Assert.Equal(Door.Input, new EnumConverter<Door>(AutoDetection.Yes).ToEnum("put"));
                // An unknown name gives Input and logs one error; only that error appears in the
                // list checked below.
                Assert.Equal(Door.Input, new EnumConverter<Door>().ToEnum("Window"));
            }
            finally { Fenriria.Lib.Common.Log.RemoveHandler(); }
            Assert.Equal(new[] { "Window is no member of Door" }, errors);
        }

        /// <summary>
        /// Input comes first and In is a prefix of it, so lookups must tell an exact match from a
        /// partial one.
        /// </summary>
        private enum Door { Input, In }

        [Fact]
        public void MessagesReadOnSeveralThreadsAtFirstUseAllFindTheirClass()
        {
            // Reads the factory's private static list by reflection so that it can be cleared
            // before each round.
            var list = typeof(TIOMessageSerializeFactory).GetField("m_List", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            for (int round = 0; round < 5; round++)
            {
                // Clearing the list makes every round start as a first use of the factory.
                list.SetValue(null, null);
                var types = new System.Collections.Concurrent.ConcurrentBag<System.Type>();
                // Four threads read the same XML at once; an exception is stored as its type so it
                // fails the check below instead of being lost on the thread.
                var threads = Enumerable.Range(0, 4).Select(i => new System.Threading.Thread(() => { try { types.Add(TIOMessage.CreateFromXML(BCmdXml).GetType()); } catch (System.Exception ex) { types.Add(ex.GetType()); } })).ToList();
                threads.ForEach(t => t.Start());
                threads.ForEach(t => t.Join());
                Assert.All(types, t => Assert.Equal(typeof(TIOWaWiBCmdMessage), t));
            }
        }
    }
}
