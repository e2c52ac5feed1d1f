/*
 * Carries one free-text command at field 3 of a slot message and writes it back after the base
 * text with no trailing CRLF.
 */
namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public class TIOSlotCmd34 : TIOSlotMessage
    {
        public TIOSlotCmd34(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) :
            base(command, defaultCommand)
        {
        }

        public string FCmd;

        protected override void SetText(string value)
        {
            base.SetText(value);
            FCmd = ConvertString(3, TIOSlotCmdError.sceInterpreter, TIOSlotCmdError.sceInterpreterMissing);
        }

        protected override string GetText()
        {
            return base.GetText() + FCmd;
        }
    }
}
