/*
 * Serializes message objects to XML and reads them back, choosing the concrete type from the root
 * element name. TIOMessageSerializeFactory scans loaded assemblies whose full names match two
 * fixed fragments for classes carrying TIOMessageSerializeAttribute and keys each by its own
 * XmlRoot element name, or by its class name if it has none. Each entry lazily builds one
 * XmlSerializer and owns a lock held while that serializer is used. Serialize writes an optional
 * outer wrapper element named by the attribute and then the object itself. Deserialization strips
 * that wrapper, reads the next root name, finds the factory by that name and deserializes with it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using Fenriria.Lib.Common;

namespace Fenriria.Lib.TIOMessage
{

    #region Attribution
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TIOMessageSerializeAttribute : System.Attribute
    {
        /// <summary>
        /// RemoveEncoding and RemoveNamespace start as true; a usage can override them through
        /// named arguments.
        /// </summary>
        public TIOMessageSerializeAttribute(TIOMessageOuterRootName outerRootName)
        {
            OuterRootName = outerRootName;

            RemoveEncoding = true;
            RemoveNamespace = true;
        }

        public TIOMessageOuterRootName OuterRootName { get; }
        public bool RemoveEncoding { get; set; }
        public bool RemoveNamespace { get; set; }

        public string OuterRootNameAsValue
        {
            get
            {
                // Maps the enum to the wrapper element name: WWKS2 gives "WWKS", and any other
                // unlisted value, NONE included, gives null. Serialize writes no wrapper for NONE,
                // so that null is never written.
                switch (OuterRootName)
                {
                    case TIOMessageOuterRootName.XML:
                        return "XML";
                    case TIOMessageOuterRootName.WaWi:
                        return "WaWi";
                    case TIOMessageOuterRootName.WWKS2:
                        return "WWKS";
                    default:
                        return null;
                }


            }
        }
    }
    #endregion
    
    #region Serialize Factory 
    /// <summary>
    /// One entry per serializable message type, holding its lookup key, its type, a lazily built
    /// XmlSerializer and the lock callers hold while using that serializer.
    /// </summary>
    public class TIOMessageSerializeFactory
    {
        public readonly object m_LockObject = new object();
        private string m_Key = null;
        public Type Type = null;

        private System.Xml.Serialization.XmlSerializer m_XmlSerializer = null;

        public System.Xml.Serialization.XmlSerializer XmlSerializer
        {
            get
            {
                // Built on first use; both callers in this file read it while holding
                // m_LockObject, which also covers its creation.
                if (m_XmlSerializer == null)
                {
                    m_XmlSerializer = new System.Xml.Serialization.XmlSerializer(Type);
                }
                return m_XmlSerializer;
            }
        }

        private static List<TIOMessageSerializeFactory> m_List = null;

        private static List<TIOMessageSerializeFactory> List
        {
            get
            {
                // The scan runs on first access, so only assemblies already loaded at that point
                // are searched; types in assemblies loaded later are never registered.
                if (m_List == null)
                {
                    Stopwatch sw = Stopwatch.StartNew();

                    // Filled apart and published whole, so a second thread never sees it half full.
                    var list = new List<TIOMessageSerializeFactory>();

                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.FullName.Contains("Fenriria.Lib") || (assembly.FullName.Contains("FenririaScala.Common")))
                        {
                            try
                            {
                                // If GetTypes throws, the catch below logs the exception and the
                                // rest of that assembly is skipped.
                                foreach (Type type in assembly.GetTypes())
                                {
                                    bool found = false;
                                    string key = type.Name;

                                    // Inherited attributes count, and TIOMessageCore carries one,
                                    // so every subclass in a scanned assembly is registered.
                                    foreach (object obj in type.GetCustomAttributes(true))
                                    {
                                        if (obj is TIOMessageSerializeAttribute)
                                        {
                                            found = true;
                                        }
                                    }
                                    // Only an XmlRoot declared on the type itself sets the key; a
                                    // subclass without one is keyed by its class name. Example: a
                                    // class Foo without its own XmlRoot gets the key "Foo".
                                    foreach (Attribute attr in type.GetCustomAttributes(false))
                                    {
                                        if (attr is XmlRootAttribute)
                                        {
                                            key = ((XmlRootAttribute) attr).ElementName;

                                        }
                                    }

                                    if (found)
                                    {
                                        try
                                        {

                                            TIOMessageSerializeFactory factory = new TIOMessageSerializeFactory();
                                            factory.m_Key = key;
                                            factory.Type = type;
                                            list.Add(factory);

                                        }
                                        catch (Exception ex)
                                        {
                                            Log.HandleException(null, ex, "");
                                        }

                                    }

                                }
                            }
                            catch (Exception ex)
                            {
                                Log.HandleException(null, ex, "");
                            }
                        }
                    }
                    sw.Stop();
                    Log.Hint(null, "{0} TIOMessage classes found in {1} msec", list.Count, sw.ElapsedMilliseconds);
                    m_List = list;
                }

                return m_List;
            } // get
        } // List

        public static TIOMessageSerializeFactory FindByType(Type type)
        {
            // A linear search over the list; if two entries share a type, the first one found is
            // returned.
            return List.FirstOrDefault(factory => factory.Type == type);
        }

        public static TIOMessageSerializeFactory FindByKey(string key)
        {
            // The key is the root element name read from the XML; if two types share a key, the
            // first one found wins.
            return List.FirstOrDefault(factory => factory.m_Key == key);
        }

    } // class TIOMessageSerializeFactory
    #endregion

    #region Serialize / Deserialize
    /// <summary>
    /// The root class carries the attribute, so the lookup in TIOMessageSerialize finds one on
    /// every subclass through inheritance.
    /// </summary>
    [TIOMessageSerializeAttribute(TIOMessageOuterRootName.XML, RemoveEncoding = true, RemoveNamespace = true)]
    public class TIOMessageCore
    {

        [NonSerialized]
        [XmlIgnore]
        private TIOMessageSerializeAttribute m_TIOMessageSerialize = null;


        [NonSerialized]
        [XmlIgnore]
        protected TIOMessageSerializeFactory m_MessageSerializeFactory = null;

        /// <summary>
        /// Characters that end a root element name in DeserializeDetectName: whitespace, '/',
        /// '&gt;' or '&lt;'.
        /// </summary>
        protected static char[] WhiteSpace = { ' ', '/', '>', '\n', '\r', '\t', '<' };

        /// <summary>
        /// Compact output shared by all instances; Serialize clones it before changing any setting.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        protected static XmlWriterSettings XmlWriterSettings = new XmlWriterSettings()
        {
            Encoding = Encoding.UTF8,
            Indent = false,
            NewLineHandling = NewLineHandling.None
        };

        [NonSerialized]
        [XmlIgnore]
        protected static XmlWriterSettings XmlWriterSettingsFormatted = new XmlWriterSettings()
        {
            Encoding = Encoding.UTF8,
            Indent = true,
            NewLineHandling = NewLineHandling.Entitize,
            NewLineOnAttributes = true
        };

        public TIOMessageCore()
        {

        }

        [XmlIgnore]
        public TIOMessageSerializeAttribute TIOMessageSerialize
        {
            get
            {
                if (m_TIOMessageSerialize == null)
                {
                    // TIOMessageCore carries the attribute and it allows only one use, so this
                    // lookup with inherit set to true finds the most derived declaration for every
                    // subclass, and attributes[0] exists.
                    object[] attributes = GetType().GetCustomAttributes(typeof(TIOMessageSerializeAttribute), true);
                    m_TIOMessageSerialize = (TIOMessageSerializeAttribute)attributes[0];
                }
                return m_TIOMessageSerialize;
            }
        }

        [XmlIgnore]
        public TIOMessageSerializeFactory MessageSerializeFactory
        {
            get
            {
                // A type that the factory scan did not register is logged as an error on each
                // access, and null is returned.
                if (m_MessageSerializeFactory == null)
                {
                    m_MessageSerializeFactory = TIOMessageSerializeFactory.FindByType(GetType());
                }
                if (m_MessageSerializeFactory == null)
                {
                    Log.Error(null, "No MessageSerializeControl found for type {0}", GetType().ToString());
                }
                return m_MessageSerializeFactory;
            }
        }

        protected static TIOMessageCore DeserializeRemoveTag(string xml)
        {
            // This bare instance is returned if the input has no closing tag after the first start
            // tag or if parsing throws.
            TIOMessageCore message = new TIOMessageCore();

            try
            {
                string prologue = "";
                int startIndex = 0;

                if (xml.StartsWith("<?"))
                {
                    // The declaration is kept and put in front of the inner element, so the reader
                    // still sees it.
                    startIndex = xml.IndexOf("?>") + 2;
                    prologue = xml.Substring(0, startIndex);
                }
                else
                {
                    startIndex = 0;
                }

                int firstTagPos = xml.IndexOf('<', startIndex);
                if (firstTagPos >= 0)
                {
                    firstTagPos++;
                    int firstContentPos = xml.IndexOf(">", firstTagPos);
                    if (firstContentPos >= 0)
                    {
                        // LastIndexOf finds the start of the closing wrapper tag, assuming nothing
                        // follows it.
                        int lastTagPos = xml.LastIndexOf("<");

                        if (lastTagPos > firstContentPos)
                        {
                            // Example: "<XML><TIOPrologCommon ID="1"/></XML>" passes
                            // "<TIOPrologCommon ID="1"/>" on. An empty wrapper such as
                            // "<XML></XML>" passes an empty string, which yields null.
                            message = DeserializeDetectName(prologue + xml.Substring(firstContentPos + 1, lastTagPos - (firstContentPos + 1)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.HandleException(null, ex, "");
            }

            return message;
        }

        /// <summary>
        /// Reads the root name as the text from just after the first '&lt;' past any declaration up
        /// to the first WhiteSpace character. Example: "&lt;TIOPrologCommon ID="1"/&gt;" gives
        /// "TIOPrologCommon". This method returns null when no name is found or parsing throws.
        /// </summary>
        protected static TIOMessageCore DeserializeDetectName(string xml)
        {
            TIOMessageCore message = null;

            try
            {
                int pos;
                bool hasEncoding = false;

                if (xml.StartsWith("<?"))
                {
                    pos = xml.IndexOf("?>") + 2;
                    hasEncoding = true;
                }
                else
                {
                    pos = 0;
                }

                int nextTagPos = xml.IndexOf('<', pos);
                if (nextTagPos >= 0)
                {
                    nextTagPos++;
                    // IndexOfAny returns the position of the first match from the given start, so
                    // the name ends at the first space, slash or bracket.
                    int nameEndPos = xml.IndexOfAny(WhiteSpace, nextTagPos);
                    if (nameEndPos >= 0)
                    {
                         string rootName = xml.Substring(nextTagPos, nameEndPos - nextTagPos);
                         message = DeserializeName(xml, rootName, hasEncoding);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.HandleException(null, ex, "");
            }

            return message;
        }

        /// <summary>
        /// An unknown name is logged as a hint and yields a bare TIOMessageCore, as does a
        /// registered type that does not derive from TIOMessageCore.
        /// </summary>
        private static TIOMessageCore DeserializeName(string xml, string rootName, bool hasEncoding)
        {
            TIOMessageCore message = new TIOMessageCore();
            
            try
            {
                TIOMessageSerializeFactory factory = TIOMessageSerializeFactory.FindByKey(rootName);
                if (factory != null)
                {
                    // The lock keeps this shared serializer from being used by Serialize and
                    // another deserialization at the same time.
                    lock (factory.m_LockObject)
                    {
                        if (typeof(TIOMessageCore).IsAssignableFrom(factory.Type))
                        {
                            using (StringReader reader = new StringReader(xml))
                            {
                                using (XmlTextReader xmlReader = new XmlTextReader(reader))
                                {
                                    // A null resolver stops the reader from resolving external
                                    // entities or DTD references.
                                    xmlReader.XmlResolver = null;
                                    message = (TIOMessageCore)factory.XmlSerializer.Deserialize(xmlReader);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Log.Hint(null, "Unable to deserialize unknown message type \"{0}\".", rootName);
                }
            }
            catch (Exception ex)
            {
                Log.Error(null, "Could not deserialize XML message: {0}", xml);
                Log.HandleException(null, ex, "");
            }

            return message;
        }

        /// <summary>
        /// The cast throws InvalidCastException when parsing falls back to a bare TIOMessageCore or
        /// the XML names an unrelated type; a null result is passed through as null.
        /// </summary>
        public static T Deserialize<T>(string xml) where T : TIOMessageCore
        {
            return (T)DeserializeRemoveTag(xml);
        }

        /// <summary>
        /// Hook run at the start of Serialize, before any settings are read.
        /// </summary>
        public virtual void BeforeSerialize()
        {
        }

        /// <summary>
        /// Hook run after the text is built; it is skipped when serialization throws.
        /// </summary>
        public virtual void AferSerialize()
        {

        }

        /// <summary>
        /// Sets OmitXmlDeclaration and NewLineHandling on a copy of the given settings, so the shared
        /// static ones stay as they are.
        /// </summary>
        public virtual string Serialize(XmlWriterSettings xmlWriterSetting = null)
        {
            BeforeSerialize();

            if (xmlWriterSetting == null)
            {
                xmlWriterSetting = XmlWriterSettings;
            }
            xmlWriterSetting = xmlWriterSetting.Clone();

            // With RemoveEncoding true, as in the attributes shown, no XML declaration is written.
            xmlWriterSetting.OmitXmlDeclaration = TIOMessageSerialize.RemoveEncoding;
            // Entitize is set regardless of the settings passed, so line breaks inside values are
            // written as character references and survive a read.
            xmlWriterSetting.NewLineHandling = NewLineHandling.Entitize;

            StringBuilder sb = new StringBuilder();

            using (XmlWriter xw = XmlWriter.Create(new StringWriter(sb), xmlWriterSetting))
            {
                XmlSerializerNamespaces xsn = null;
                if (TIOMessageSerialize.RemoveNamespace)
                {
                    xsn = new XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                    // adding its xsi and xsd namespace declarations.
                    xsn.Add("", "");
                }

                try
                {
                    lock (MessageSerializeFactory.m_LockObject)
                    {
                        if (TIOMessageSerialize.OuterRootName != TIOMessageOuterRootName.NONE)
                        {
                            // The wrapper element is opened before the message is written, so the
                            // output has the form <XML><TIOPrologCommon .../></XML>, which
                            // DeserializeRemoveTag unwraps again.
                            xw.WriteStartElement(TIOMessageSerialize.OuterRootNameAsValue);

                            if (RootNodeAttributes != null)
                            {
                                // Subclass-supplied pairs become attributes of the wrapper
                                // element, not of the message element.
                                foreach (var rootNodeAttribute in RootNodeAttributes)
                                {
                                    xw.WriteAttributeString(rootNodeAttribute.Key, rootNodeAttribute.Value);
                                }
                            }
                        }

                        MessageSerializeFactory.XmlSerializer.Serialize(xw, this, xsn);

                        if (TIOMessageSerialize.OuterRootName != TIOMessageOuterRootName.NONE)
                        {
                            xw.WriteFullEndElement();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.HandleException(ex, "");
                    // The error is logged and rethrown, so AferSerialize does not run and the
                    // caller receives the exception.
                    throw ex;
                }
            }

            string outputBuffer = sb.ToString();

            AferSerialize();

            return outputBuffer;
        }

        public override string ToString()
        {
            // Returns indented XML; TIOMessage replaces this with a property dump.
            return Serialize(XmlWriterSettingsFormatted);
        }

        /// <summary>
        /// Subclasses return name/value pairs to put on the wrapper element; they are ignored when
        /// OuterRootName is NONE.
        /// </summary>
        protected virtual List<KeyValuePair<string, string>> RootNodeAttributes => null;


        #region Conversions

        #region ObjectToString

        /// <summary>
        /// Lists every public property without XmlIgnore as "Name: value; " and then trims the last
        /// separator. Example: properties A = 1 and B = null give "(Type) A: 1; B: &lt;null&gt;".
        /// With no properties, the trim removes ") " and leaves "(Type".
        /// </summary>
        public static string ObjectToString(object AObject)
        {
            StringBuilder s = new StringBuilder("(" + AObject.GetType().Name + ") ");

            foreach (PropertyInfo itemProp in XmlProperties(AObject.GetType()))
            {
                s.Append(itemProp.Name);
                s.Append(": ");

                object itemValue = itemProp.GetValue(AObject, null);

                s.Append(itemValue == null ? "<null>" : itemValue.ToString());
                s.Append("; ");
            }

            return s.Remove(s.Length - 2, 2).ToString();
        }

        #endregion

        #region Transfer Content

        public virtual void TransferContent(object destination)
        {
            TransferObjectContent(this, destination);
        }

        /// <summary>
        /// Copies values by property name from the source's properties without XmlIgnore to the
        /// destination's readable, writable instance properties. Collections are not assigned but
        /// rebuilt record by record, and other properties are assigned only when the types are
        /// compatible. Either object being null makes this a no-op.
        /// </summary>
        public static void TransferObjectContent(object fromObj, object toObj)
        {
            if ((fromObj == null) || (toObj == null))
            {
                return;
            }

            List<PropertyInfo> destProperties = XmlProperties(toObj.GetType()).FindAll(
               delegate (PropertyInfo p)
               {
                   return p.CanWrite
                       && p.CanRead
                       && !(p.GetGetMethod().IsStatic);
               });

            foreach (PropertyInfo source in
                 XmlProperties(fromObj.GetType()))
            {
                PropertyInfo dest =
                    destProperties.Find(delegate (PropertyInfo info) { return info.Name.Equals(source.Name); });
                if (dest != null)
                {
                    // Any IEnumerable other than string counts as a collection here.
                    if (typeof(System.Collections.IEnumerable).IsAssignableFrom(dest.PropertyType)
                        &&
                        (!typeof(string).IsAssignableFrom(dest.PropertyType))
                    )
                    {
                        object sourceItems = source.GetValue(fromObj, null);

                        if (sourceItems != null)
                        {
                            var enumerator = ((System.Collections.IEnumerable)sourceItems).GetEnumerator();

                            object destItems = dest.GetValue(toObj, null);
                            if (destItems == null)
                            {
                                // A missing destination collection is created, which needs a
                                // public parameterless constructor on the property type.
                                destItems = Activator.CreateInstance(dest.PropertyType);
                                dest.SetValue(toObj, destItems, null);
                            }

                            // Items are copied only into INewMessageRecord lists; each source item
                            // is copied into a fresh record, and items already in the destination
                            // list stay, so copying twice doubles the list.
                            if (destItems is INewMessageRecord)
                            {
                                while (enumerator.MoveNext())
                                {
                                    TransferObjectContent(enumerator.Current, ((INewMessageRecord)destItems).NewRecord());
                                }
                            }
                        }
                    }
                    else if (dest.PropertyType.IsAssignableFrom(source.PropertyType))
                    {
                        // Values are assigned as they are, so reference-type values end up shared
                        // between the two objects.
                        dest.SetValue(toObj, source.GetValue(fromObj, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// Per-type cache of properties without XmlIgnore, shared by ObjectToString and
        /// TransferObjectContent and guarded by a lock on the dictionary.
        /// </summary>
        private static Dictionary<Type, List<PropertyInfo>> m_Properties = new Dictionary<Type, List<PropertyInfo>>();
        private static List<PropertyInfo> XmlProperties(Type type)
        {
            List<PropertyInfo> properties;

            lock (m_Properties)
            {
                if (!m_Properties.TryGetValue(type, out properties))
                {
                    properties = new List<PropertyInfo>();

                    foreach (PropertyInfo propInfo in type.GetProperties())
                    {
                        // Passing true also catches an XmlIgnore declared on an overridden base
                        // property.
                        object[] attrs = propInfo.GetCustomAttributes(typeof(XmlIgnoreAttribute), true);
                        if ((attrs.Length == 0)
                            ||
                            (!(attrs[0] is XmlIgnoreAttribute))
                        )
                        {
                            properties.Add(propInfo);
                        }
                    }

                    m_Properties.Add(type, properties);
                }
            }

            return properties;
        }

        #endregion

        /// <summary>
        /// Reports UTF-8 instead of the base UTF-16, so any XML declaration the writer emits names
        /// UTF-8, matching the settings; Serialize uses this nested class.
        /// </summary>
        private class StringWriter : System.IO.StringWriter
        {
            public StringWriter(StringBuilder sb) : base(sb)
            {

            }

            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }

        #endregion
    }
    #endregion
}
