/*
 * Slot message type that adds no fields and passes both commands to its base.
 */
namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public class TIOSlotCmd30 : TIOSlotMessage
    {
        public TIOSlotCmd30(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand)
        {
        }
    }
}
