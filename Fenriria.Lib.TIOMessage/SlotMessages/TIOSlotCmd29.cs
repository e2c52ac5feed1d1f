/*
 * Reads and writes a slot message that carries four fields after the base fields: an order number,
 * an order-number action, a state and a comment, at field positions 3 to 6. SetText lets the base
 * class take in the text first, and only then do the four converters run. Each converter gets a
 * field position, an error code for a bad value and an error code for a missing field.
 */
using System;
using Fenriria.Lib.Common;

namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public class TIOSlotCmd29 : TIOSlotMessage
    {
        public TIOSlotCmd29(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand = TIOSlotCmdCommand.scCmdNone) :
            base(command, defaultCommand)
        {
        }

        public string OrderNumber { get; set; }
        public TIOSlotCmdOrderNumberAction Action { get; set; }
        public TIOSlotCmdState State { get; set; }
        public string Comment { get; set; }

        protected override void SetText(string value)
        {
            base.SetText(value);
            OrderNumber = ConvertString(3, TIOSlotCmdError.sceOrderNumber, TIOSlotCmdError.sceOrderNumberMissing);
            Action = ConvertCmdOrderNumberAction(4, TIOSlotCmdError.sceOrderNumberAction,
                TIOSlotCmdError.sceOrderNumberActionMissing);
            State = ConvertCmdState(5, TIOSlotCmdError.sceState, TIOSlotCmdError.sceStateMissing);
            Comment = ConvertString(6, TIOSlotCmdError.sceComment, TIOSlotCmdError.sceCommentMissing);
        }

        protected override string GetText()
        {
            string text = base.GetText() + OrderNumber + "\r\n";
            // The comment is written last and gets no CRLF after it, unlike the three fields
            // before it.
            text += CmdOrderNumberActionToStr(Action) + "\r\n" + CmdStateToStr(State) + "\r\n" + Comment;
            return text;
        }
    }
}
