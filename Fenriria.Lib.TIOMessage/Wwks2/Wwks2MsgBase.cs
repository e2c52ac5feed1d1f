using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /*
     * Base class for WWKS2 messages.
     */
    [TIOMessageSerialize(TIOMessageOuterRootName.WWKS2, RemoveNamespace = true, RemoveEncoding = true)]
    public class Wwks2MsgBase : TIOMessage
    {
        public Wwks2MsgBase()
        {
            // Version and TimeStamp are ignored by the serializer and written as root attributes
            // through RootNodeAttributes instead.
            Version = "2.0";
            TimeStamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets or sets the identifier of the message.
        /// </summary>
        [XmlAttribute]
        public int Id
        {
            // As an int attribute it is always written, as 0 when unset.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the version of the message.
        /// </summary>
        [XmlIgnore]
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time-stamp of the message.
        /// </summary>
        [XmlIgnore]
        public DateTime TimeStamp
        {
            get;
            set;
        }

        /// <summary>
        /// Gets RootNodeAttributes with version & timestamp.
        /// </summary>
        [XmlIgnore]
        protected override List<KeyValuePair<string, string>> RootNodeAttributes
        {
            get
            {
                // The time stamp is formatted without conversion and gets a literal trailing Z, so
                // it must hold UTC, as the constructor sets it. Only whole seconds are written.
                return
                    new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("Version", Version),
                        new KeyValuePair<string, string>("TimeStamp", string.Format("{0:yyyy-MM-ddTHH:mm:ssZ}", TimeStamp))
                    };
            }
        }
    }
}
