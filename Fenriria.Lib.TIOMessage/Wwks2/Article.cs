using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Article class.
    /// </summary>
    public class Article
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DosageForm.
        /// </summary>
        [XmlAttribute]
        public string DosageForm
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the PackagingUnit.
        /// </summary>
        [XmlAttribute]
        public string PackagingUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the MaxSubItemQuantity.
        /// </summary>
        [XmlAttribute]
        public string MaxSubItemQuantity
        {
            get;
            set;
        }
    }
}
