using System.Xml;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// ConfigurationGetRequest class.
    /// </summary>
    public class ConfigurationGetRequest : Wwks2RoutedMsg
    {
        /// <summary>
        /// Carries nothing beyond the routing and base attributes.
        /// </summary>
        public ConfigurationGetRequest()
        {
        }
    }

    /// <summary>
    /// ConfigurationGetResponse class.
    /// </summary>
    public class ConfigurationGetResponse : Wwks2RoutedMsg
    {
        /// <summary>
        /// Gets or sets a raw config content. It's bypassed during serialization.
        /// </summary>
        [XmlIgnore]
        public string RawContent
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets config in XML, directly readable in serialized content.
        /// </summary>
        [XmlElement(ElementName = "Configuration")]
        public XmlCDataSection XmlConfiguration
        {
            // A null or empty RawContent returns null, so the Configuration element is left out.
            // Otherwise the text is wrapped in CDATA and written unescaped.
            get
            {
                if (string.IsNullOrEmpty(RawContent))
                {
                    return null;
                }

                XmlDocument doc = new XmlDocument();
                return doc.CreateCDataSection(RawContent);
            }

            set
            {
                // A missing element reads back as an empty string, not null.
                if (value == null)
                {
                    RawContent = string.Empty;
                    return;
                }

                RawContent = value.Value;
            }
        }
    }
}
