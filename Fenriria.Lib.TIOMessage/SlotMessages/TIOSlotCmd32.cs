/*
 * Slot message type that adds no fields and passes both commands to its base.
 */
namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public class TIOSlotCmd32 : TIOSlotMessage
    {
        public TIOSlotCmd32(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand)
        {
        }
    }
}
