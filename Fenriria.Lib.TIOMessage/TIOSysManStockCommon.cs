using Fenriria.Lib.TIOMessage.Core;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Shared base for the stock messages; each of the four lists starts empty, so a message with
    /// none of the sections still gives non-null lists.
    /// </summary>
    [XmlRoot("TIOSysManStockCommon")]
    public class TIOSysManStockCommon : TIOSysManMessage
    {
        /// <summary>
        /// List of tenant data records
        /// </summary>
        [XmlIgnore]
        protected TIOSysManTenantDataList<TIOSysManTenantData> m_Tenants = new TIOSysManTenantDataList<TIOSysManTenantData>();
        /// <summary>
        /// List of stock location data records
        /// </summary>
        [XmlIgnore]
        protected TIOSysManStockLocationDataList<TIOSysManStockLocationData> m_StockLocations = new TIOSysManStockLocationDataList<TIOSysManStockLocationData>();
        /// <summary>
        /// List of article data records
        /// </summary>
        [XmlIgnore]
        protected TIOSysManArticleDataList<TIOSysManArticleData> m_Articles = new TIOSysManArticleDataList<TIOSysManArticleData>();
        /// <summary>
        /// List of pack data records
        /// </summary>
        [XmlIgnore]
        protected TIOSysManPackDataList<TIOSysManPackData> m_Packs = new TIOSysManPackDataList<TIOSysManPackData>();


        /// <summary>
        /// The lists are built in their field initializers, so a new message never holds a null
        /// list until a setter assigns one.
        /// </summary>
        public TIOSysManStockCommon()
            : base()
        {
           
        }

        /// <summary>
        /// Tenant data records
        /// </summary>
        [XmlArray("Tenants")]
        [XmlArrayItem("Tenant")]
        public TIOSysManTenantDataList<TIOSysManTenantData> Tenants
        {
            get { return m_Tenants; }
            // The setter stores the given reference as is, so assigning null leaves Tenants null
            // for callers that read it afterwards.
            set { m_Tenants = value; }
        }

        /// <summary>
        /// Stock loacation data records
        /// </summary>
        [XmlArray("StockLocations")]
        [XmlArrayItem("StockLocation")]
        public TIOSysManStockLocationDataList<TIOSysManStockLocationData> StockLocations
        {
            get { return m_StockLocations; }
            // The reference is stored as is, with no copy; the caller and the message then share
            // one list.
            set { m_StockLocations = value; }
        }

        /// <summary>
        /// Article data records
        /// </summary>
        [XmlArray("Articles")]
        [XmlArrayItem("Article")]
        public TIOSysManArticleDataList<TIOSysManArticleData> Articles
        {
            get { return m_Articles; }
            // Assigning null here is not replaced by an empty list.
            set { m_Articles = value; }
        }

        /// <summary>
        /// Pack data records
        /// </summary>
        [XmlArray("Packs")]
        [XmlArrayItem("Pack")]
        public TIOSysManPackDataList<TIOSysManPackData> Packs
        {
            get { return m_Packs; }
            // Packs keeps whatever list reference is assigned, including null.
            set { m_Packs = value; }
        }
    }
}
