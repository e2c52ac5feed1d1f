using System;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// WaWi base message. This message acts as base class for all TIOWaWi dialogs.
    /// Derived message names mut have a specific format in order to be processed correctly
    /// by the protocol wrapper (SWN_XML) and serializer (Fenriria.Lib.TIOMessage.TIOMessage and 
    /// any of its derivatives.
    /// 
    /// Examples:
    /// For commands use 'TIOWaWi[CMD][A-M].cs'
    /// For State Changes and Responses use 'TIOWaWi[A-M]Response.cs'
    /// For Queries use 'TIOWaWi[Q-Z]Query.cs'
    /// </summary>
    [TIOMessageSerialize(TIOMessageOuterRootName.WaWi, RemoveEncoding = true, RemoveNamespace = true)]
    [XmlRootAttribute(nameof(TIOWaWiMessage))]
    public class TIOWaWiMessage : TIOMessage
    {
        /// <summary>
        /// 0 marks "not yet worked out"; Dialog fills it in on first use and keeps it.
        /// </summary>
        [XmlIgnore()]
        private char m_Dialog = (char)0;

        /// <summary>
        /// The first character after the 'TIOWaWi' prefix of the message type name is used as the dialog.
        /// A message type defined as RCAK => R is the dialog. CAK is the message type within the dialog R.
        /// The dialog is upper case for commands (followed by 'CMD') and lower case otherwise.
        /// </summary>
        [XmlIgnore()]
        public char Dialog
        {
            // The value is derived from the runtime type name, so subclass names must follow the
            // TIOWaWi naming pattern.
            get 
            {
                // Computed only once; after that the cached character is returned.
                if (this.m_Dialog == (char)0)
                {
                    // e.g. TIOWaWiRCMDCAK
                    var k = this.GetType().Name.Substring(7);
                    // Substring(7) drops the 7-letter "TIOWaWi" prefix. For TIOWaWiRCMDCAK the
                    // rest is "RCMDCAK", and characters 1..3 are "CMD", so the dialog is 'R'. A
                    // name with fewer than 4 characters after the prefix throws here.
                    if ("CMD".Equals(k.ToUpper().Substring(1, 3)))
                    {
                        // Commands get the upper-case dialog letter.
                        this.m_Dialog = Char.ToUpper(k[0]);
                    }
                    else
                    {
                        // Responses and queries get the lower-case letter, for example 'r' for a
                        // name like TIOWaWiRResponse.
                        this.m_Dialog = Char.ToLower(k[0]);
                    }
                }
                // Later calls return the stored value without parsing the name again.
                return this.m_Dialog;
            }
        }
        
        /// <summary>
        /// Value that is used to match a 'RCMD' (command) with its corresponding 'R' response.
        /// </summary>
        [XmlAttribute("OrderNumber")]
        public int OrderNumber { get; set; }

        /// <summary>
        /// Number of the requester component, written as an integer attribute.
        /// </summary>
        [XmlAttribute("RequesterNumber")]
        public int RequesterNumber { get; set; }

    }
}
