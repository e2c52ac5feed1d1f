/*
 * Carries a minimum and a maximum size, each made of a width, height and depth, in a slot message.
 * SetText reads the minimum from fields 3 to 5 and the maximum from fields 6 to 8. Both halves use
 * the same error codes, so an error code alone does not tell which bound failed. GetText writes
 * the six values back in that order, each on its own CRLF-terminated line.
 */
namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public class TFenririaSlotCmd31WidhtHeightDeep
    {
        public TFenririaSlotCmd31WidhtHeightDeep()
        {
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public double Depth { get; set; }
    }

    public class TIOSlotCmd31 : TIOSlotMessage
    {
        public TIOSlotCmd31(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand)
        {
        }

        /// <summary>
        /// FMin and FMax are created once, and SetText only overwrites their properties; an object
        /// assigned from outside is the one later parses fill.
        /// </summary>
        public TFenririaSlotCmd31WidhtHeightDeep FMin = new TFenririaSlotCmd31WidhtHeightDeep();
        public TFenririaSlotCmd31WidhtHeightDeep FMax = new TFenririaSlotCmd31WidhtHeightDeep();

        protected override void SetText(string value)
        {
            base.SetText(value);
            FMin.Width = ConvertDouble(3, TIOSlotCmdError.sceWidth, TIOSlotCmdError.sceWidthMissing);
            FMin.Height = ConvertDouble(4, TIOSlotCmdError.sceHeight, TIOSlotCmdError.sceHeightMissing);
            FMin.Depth = ConvertDouble(5, TIOSlotCmdError.sceDepth, TIOSlotCmdError.sceDepthMissing);
            FMax.Width = ConvertDouble(6, TIOSlotCmdError.sceWidth, TIOSlotCmdError.sceWidthMissing);
            FMax.Height = ConvertDouble(7, TIOSlotCmdError.sceHeight, TIOSlotCmdError.sceHeightMissing);
            FMax.Depth = ConvertDouble(8, TIOSlotCmdError.sceDepth, TIOSlotCmdError.sceDepthMissing);
        }

        protected override string GetText()
        {
            string text = base.GetText() + DoubleToString(FMin.Width) + "\r\n";
            text += DoubleToString(FMin.Height) + "\r\n";
            text += DoubleToString(FMin.Depth) + "\r\n";
            text += DoubleToString(FMax.Width) + "\r\n";
            text += DoubleToString(FMax.Height) + "\r\n";
            text += DoubleToString(FMax.Depth) + "\r\n";
            return text;
        }
    }
}
