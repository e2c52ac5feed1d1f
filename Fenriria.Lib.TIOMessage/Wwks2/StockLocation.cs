using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Wwks2
{
    /// <summary>
    /// StockLocation class.
    /// </summary>
    public class StockLocation
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            // Both attributes are strings and are omitted when null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        [XmlAttribute]
        public string Description
        {
            get;
            set;
        }
    }
}
