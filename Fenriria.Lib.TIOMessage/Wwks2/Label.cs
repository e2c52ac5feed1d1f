using System.Xml;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Label class.
    /// </summary>
    public class Label
    {
        /// <summary>
        /// Gets or sets the TemplateId.
        /// </summary>
        [XmlAttribute]
        public string TemplateId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a raw label content. It's bypassed during serialization.
        /// </summary>
        [XmlIgnore]
        public string RawContent
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets label in XML, directly readable in serialized content.
        /// </summary>
        [XmlElement(ElementName = "Content")]
        public XmlCDataSection XmlContent
        {
            get
            {
                // A null or empty RawContent returns null, so the Content element is left out.
                // Otherwise the text goes out unescaped in CDATA.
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
