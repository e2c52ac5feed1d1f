/*
 * Adds receiver and sender addressing, a tick-count timestamp, duplication and XML text output on
 * top of the core message serializer. Receivers is a list of TIOMessageAddress entries that grows
 * on demand: the indexed ReceiverAddresses and ReceiverNames setters pad it to the index they
 * write, while the single-receiver ReceiverAddress and ReceiverName setters trim it to exactly one
 * entry. Every addressing member is marked XmlIgnore, so none of them appear in the serialized
 * XML. Before XML text is produced, ReplaceNullStrings walks the serializable string properties,
 * including those of items in generic collections, and turns each null into an empty string.
 */
using Fenriria.Lib.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Summary description for TIOMessage.
    /// </summary>
    /// <remarks>      
    /// The class exposes the following public members:
    ///     Receivers
    ///     Sender
    ///     ReceiverCount;
    ///     ReceiverAddress
    ///     ReceiverName
    ///     Receiver(index)
    ///     ClearReceivers;
    ///     DeleteReceiver(index)
    /// </remarks>
    public class TIOMessage : TIOMessageCore
    {
        public TIOMessage()
        {
            // Builds the indexers here so ReceiverAddresses[i] and ReceiverNames[i] work from
            // construction on; their delegates read and grow this instance's Receivers list.
            CreateIndexedReceivers();
        }

        #region Receivers

        #region Fields

        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        public readonly List<TIOMessageAddress> Receivers = new List<TIOMessageAddress>();

        /// <summary>
        /// Indexed version of the addresses list
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        public Indexed1Property<int, int> ReceiverAddresses;

        /// <summary>
        /// Indexed version of the names list
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        public Indexed1Property<int, string> ReceiverNames;

        #endregion

        #region Methods

        /// <summary>
        /// Deletes a receiver from the list.
        /// </summary>
        /// <param name="index">The receiver's index.</param>
        public void DeleteReceiver(int index)
        {
            try
            {
                // An index outside 0..Count-1 makes RemoveAt throw; the exception goes to
                // Log.HandleException and the list is left unchanged.
                Receivers.RemoveAt(index);
            }
            catch (Exception ex)
            {
                Log.HandleException(null, ex, "");
            }
        }

        /// <summary>
        /// Clears the receivers list.
        /// </summary>
        public void ClearReceivers()
        {
            Receivers.Clear();
        }

        #endregion

        #region Properties

        [System.Xml.Serialization.XmlIgnore]
        public int ReceiverCount
        {
            get => Receivers.Count;
        }

        #endregion

        #endregion

        #region Convenience Api for only one Receiver

        #region Methods

        private void OnlyOneReceiver()
        {
            // Keeps the first entry and drops every later one; AdjustReceivers then adds a default
            // entry if the list was empty, so Receivers[0] exists afterwards. Example: three
            // receivers lose index 1 twice and one remains.
            while (Receivers.Count > 1)
            {
                Receivers.RemoveAt(1);
            }

            AdjustReceivers(1);
        }

        #endregion

        #region Properties

        [System.Xml.Serialization.XmlIgnore]
        public int ReceiverAddress
        {
            get
            {
                try
                {
                    // An empty list yields -1, the same value a new TIOMessageAddress holds, so
                    // callers cannot tell "no receiver" from "receiver with address -1".
                    if (ReceiverCount > 0)
                    {
                        return Receivers[0].Address;
                    }

                    return -1;
                }
                catch (Exception ex)
                {
                    Log.HandleException(null, ex, "");
                    return -1;
                }
            }

            set
            {
                // Setting the address discards every receiver after the first, so this setter is
                // for single-receiver messages only.
                OnlyOneReceiver();
                Receivers[0].Address = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string ReceiverName
        {
            get
            {
                try
                {
                    // There is no count check, so an empty list throws here; the exception is
                    // logged and an empty string is returned.
                    return Receivers[0].Name;
                }
                catch (Exception ex)
                {
                    Log.HandleException(null, ex, "");
                    return "";
                }
            }

            set
            {
                // Like the address setter, this trims the list to one receiver before storing the
                // name.
                OnlyOneReceiver();
                Receivers[0].Name = value;
            }
        }

        #endregion
        
        #endregion

        #region Indexed 1 Property implementation
        
        /// <summary>
        /// Pads the list with default addresses (Address -1, Name null) until it holds at least
        /// size entries; it never removes any.
        /// </summary>
        private void AdjustReceivers(int size)
        {
            while (Receivers.Count < size)
            {
                Receivers.Add(new TIOMessageAddress());
            }
        }
        
        private void CreateIndexedReceivers()
        {
            // Reading outside 0..Count-1 yields -1 without growing the list. Writing index 2 on an
            // empty list first adds three default entries, so entries 0 and 1 stay at -1.
            ReceiverAddresses = new Indexed1Property<int, int>(
                index => (Receivers.Count <= index || index <= -1) ? -1 : Receivers[index].Address,
                (index, value) =>
                {
                    AdjustReceivers(index + 1);
                    Receivers[index].Address = value;
                });
            // Same pattern for names; an out-of-range read yields an empty string, and a write
            // pads the list first.
            ReceiverNames = new Indexed1Property<int, string>(
                index => (Receivers.Count <= index || index <= -1) ? "" : Receivers[index].Name,
                (index, value) =>
                {
                    AdjustReceivers(index + 1);
                    Receivers[index].Name = value;
                });
        }

        #endregion

        #region Sender

        #region Fields

        /// <summary>
        /// The Sender object is created once and cannot be replaced, so only its Address and Name
        /// change; Duplicate copies both by hand.
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        public readonly TIOMessageAddress Sender = new TIOMessageAddress();

        #endregion
        
        #region Properties

        [System.Xml.Serialization.XmlIgnore]
        public int SenderAddress
        {
            get => Sender.Address;
            set => Sender.Address = value;
        }
        #endregion

        #endregion

        #region Timestamp

        /// <summary>
        /// Stays 0 until SetTimeStamp is called; it is XmlIgnore, so it is not carried in the XML.
        /// </summary>
        private int m_TimeStamp;

        [System.Xml.Serialization.XmlIgnore]
        public int TimeStamp
        {
            get => m_TimeStamp;
        }

        public void SetTimeStamp()
        {
            // Environment.TickCount is the signed millisecond count since system start; it wraps
            // to negative after about 24.9 days, so stamps should only be compared by difference.
            m_TimeStamp = Environment.TickCount;
        }

        #endregion
        
        #region Deserialization

        /// <summary>
        /// Any parse failure, a null result, or XML whose root maps to a type that is not a
        /// TIOMessage yields a fresh empty TIOMessage, so callers never get null.
        /// </summary>
        public static TIOMessage CreateFromXML(string xml)
        {
            try
            {
                var message = DeserializeRemoveTag(xml) as TIOMessage;
                if (message != null)
                {
                    return message;
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return new TIOMessage();
        }

        #endregion

        #region Security
        [System.Xml.Serialization.XmlIgnore]
        public string SecuritySessionToken;
        #endregion

        #region Serialisation
        [System.Xml.Serialization.XmlIgnore]
        public string FormattedXML
        {
            get => GetFormattedXML();
        }


        private string GetFormattedXML()
        {
            // Mutates this instance: null string properties become empty strings, so reading
            // FormattedXML or XML changes the object before it is written.
            ReplaceNullStrings(this);

            // Serialize clones these shared settings, so the static instance is not modified.
            return Serialize(XmlWriterSettingsFormatted);
        }


        [System.Xml.Serialization.XmlIgnore]
        public string XML
        {
            get => GetXML();
        }


        protected string GetXML()
        {
            // Same null-string cleanup as GetFormattedXML, followed by the compact, non-indented
            // settings.
            ReplaceNullStrings(this);

            return Serialize(XmlWriterSettings);
        }

        #endregion

        #region Duplication

        /// <summary>
        /// Returns a "Copy" of a Message instance.
        /// </summary>
        /// <remarks>
        /// All elements of the "CloneProperties" array will be transferred.
        /// </remarks>
        /// <returns></returns>
        public TIOMessage Duplicate()
        {
            // Creates an instance of the runtime type, which therefore needs a public
            // parameterless constructor. TransferContent copies only properties without XmlIgnore,
            // so Receivers and Sender are copied by hand below.
            var target = (TIOMessage) Activator.CreateInstance(GetType());
            
            TransferContent(target);
            
            // Each receiver becomes a new TIOMessageAddress, so later changes to the copy do not
            // affect this message's list.
            for (var n = 0; n < Receivers.Count; n++)
            {
                target.Receivers.Add(
                    new TIOMessageAddress
                    {
                        Address = Receivers[n].Address,
                        Name = Receivers[n].Name
                    }
                );
            }
            
            target.SenderAddress = SenderAddress;
            target.Sender.Name = Sender.Name;
            
            return target;
        }
        
        #endregion
        
        #region Utility Functions

        /// <summary>
        /// Per-type cache of the serializable properties that are strings or generic enumerables,
        /// filled on first use under a lock on the dictionary.
        /// </summary>
        private static Dictionary<Type, List<PropertyInfo>> m_StringFields = new Dictionary<Type, List<PropertyInfo>>();


        private static void ReplaceNullStrings(object obj)
        {
            List<PropertyInfo> typeProperties;

            lock (m_StringFields)
            {
                if (!m_StringFields.TryGetValue(obj.GetType(), out typeProperties))
                {
                    typeProperties = new List<PropertyInfo>();

                    foreach (PropertyInfo propInfo in obj.GetType().GetProperties())
                    {
                        // Only properties without XmlIgnore qualify; generic enumerable properties
                        // are kept so their items can be visited recursively.
                        if (!XmlIgnore(propInfo)
                            &&
                            (
                                (typeof(string).IsAssignableFrom(propInfo.PropertyType))
                                ||
                                (
                                    (propInfo.PropertyType.IsGenericType)
                                    &&
                                    (typeof(System.Collections.IEnumerable).IsAssignableFrom(propInfo.PropertyType))
                                )
                            )
                        )
                        {
                            typeProperties.Add(propInfo);
                        }
                    }

                    m_StringFields.Add(obj.GetType(), typeProperties);
                }
            }

            foreach (var prInfo in typeProperties)
            {
                // Each item is processed with its own runtime type, so every item type gets its
                // own cache entry.
                if (prInfo.PropertyType.IsGenericType)
                {
                    // A null collection has no items to visit.
                    foreach (object item in (System.Collections.IEnumerable) prInfo.GetValue(obj, null) ?? new object[0])
                    {
                        ReplaceNullStrings(item);
                    }
                }
                else
                {
                    // Only null values are replaced; existing strings, including empty ones, are
                    // left as they are.
                    if (prInfo.GetValue(obj, null) == null)
                    {
                        prInfo.SetValue(obj, string.Empty, null);
                    }
                }
            }
        }


        public override string ToString()
        {
            // Starts from the core property dump and then appends the XmlIgnore addressing, which
            // that dump leaves out.
            var s = new StringBuilder(ObjectToString(this));

            if (Receivers.Count > 0)
            {
                s.Append("; Receivers: ");
                foreach (var item in Receivers)
                {
                    s.Append(item.Address + ", ");
                }

                // Removes the trailing ", ". Example: receivers 5 and 7 give "; Receivers: 5, 7".
                s.Remove(s.Length - 2, 2);
            }

            s.Append("; Sender: " + Sender.Address);

            return s.ToString();
        }


        private static bool XmlIgnore(PropertyInfo propInfo)
        {
            // Passing true also counts an XmlIgnore declared on an overridden base property.
            foreach (object attribute in propInfo.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true))
            {
                if (attribute is System.Xml.Serialization.XmlIgnoreAttribute)
                {
                    return true;
                }
            }

            return false;
        }
        
        #endregion
    }
}
