using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// Criteria class.
    /// </summary>
    public class Criteria
    {
        /// <summary>
        /// Gets or sets the ArticleId.
        /// </summary>
        [XmlAttribute]
        public string ArticleId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Quantity.
        /// </summary>
        [XmlAttribute]
        public string Quantity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SubItemQuantity.
        /// </summary>
        [XmlAttribute]
        public string SubItemQuantity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the MinimumExpiryDate.
        /// </summary>
        [XmlAttribute]
        public string MinimumExpiryDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the BatchNumber.
        /// </summary>
        [XmlAttribute]
        public string BatchNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ExternalId.
        /// </summary>
        [XmlAttribute]
        public string ExternalId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the PackId.
        /// </summary>
        [XmlAttribute]
        public string PackId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the MachineLocation.
        /// </summary>
        [XmlAttribute]
        public string MachineLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the StockLocationId.
        /// </summary>
        [XmlAttribute]
        public string StockLocationId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Label.
        /// </summary>
        [XmlElement]
        public Label[] Label
        {
            // Repeated Label elements with no wrapper, none when null.
            get;
            set;
        }
    }
}
