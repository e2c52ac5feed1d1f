/*
 * Carries a list of text lines in a slot message, packed into field 3 with "||" standing for each
 * line break. SetText passes the field to ChangeFromStringToString with "||" and CRLF, then splits
 * the result into m_msglist at each CRLF. GetText passes the list and "||" to ListToString and
 * appends the result only when it ends in "||".
 */
using System.Collections.Generic;

namespace Fenriria.Lib.TIOMessage.SlotMessages
{
    public class TIOSlotCmd35 : TIOSlotMessage
    {
        private List<string> m_msglist = new List<string>();

        public TIOSlotCmd35(TIOSlotCmdCommand command, TIOSlotCmdCommand defaultCommand) : base(command, defaultCommand)
        {
            Msg = new List<string>();
        }

        public List<string> Msg
        {
            get { return m_msglist; }
            // The setter copies the items into the existing list, so a reference taken from the
            // getter stays live; a null value throws in the foreach.
            set
            {
                m_msglist.Clear();
                foreach (string item in value)
                {
                    m_msglist.Add(item);
                }
            }
        }

        private void SetTextintern(string value)
        {
            m_msglist.Clear();
            int i = value.IndexOf("\r\n");
            // Empty pieces between two CRLFs are kept as empty strings, but a trailing piece is
            // added only if it is non-empty: "a\r\n\r\nb" gives a, an empty string and b, while
            // "a\r\n" gives just a.
            while (i > -1)
            {
                m_msglist.Add(value.Substring(0, i));
                value = value.Remove(0, i + 2);
                i = value.IndexOf("\r\n");
            }

            if ((i == -1) && (value.Length > 0))
            {
                m_msglist.Add(value);
            }
        }

        protected override void SetText(string value)
        {
            base.SetText(value);
            string cmd = ConvertString(3, TIOSlotCmdError.sceInterpreter, TIOSlotCmdError.sceInterpreterMissing);

            cmd = ChangeFromStringToString(cmd, Constants.CInterpreterReplace, Constants.CrLf);
            SetTextintern(cmd);
        }

        protected override string GetText()
        {
            string text = base.GetText();
            string s = "";

            // The text is taken only if it ends in a double splitter, which is kept so the reader
            // finds the last line; otherwise an empty string is sent.
            string joined = ListToString(m_msglist, Constants.CInterpreterReplace);
            // The length checks guard the index reads, and the text must be longer than 2, so "||"
            // alone is dropped; "a||" qualifies, but "a||b" does not.
            if ((joined.Length > 1) && (joined[joined.Length - 1] == '|') && (joined[joined.Length - 2] == '|') &&
                (joined.Length > 2))
            {
                s = joined;
            }

            return text + s;
        }
    }
}
