/*
 * An XmlRoot attribute that can also take the root element name from a type. Because it derives
 * from XmlRootAttribute, it sets the lookup key used by TIOMessageSerializeFactory as well.
 */
using System;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Struct
                    | AttributeTargets.Class | AttributeTargets.Interface
                     | AttributeTargets.ReturnValue)]
    public class XmlRootSecureAttribute : XmlRootAttribute
    {
        /// <summary>
        /// Uses the type's short name, without its namespace, as the element name.
        /// </summary>
        public XmlRootSecureAttribute(Type type)
            : base(type.Name)
        {

        }

        public XmlRootSecureAttribute(string elementName)
            : base(elementName)
        {

        }
    }
}
