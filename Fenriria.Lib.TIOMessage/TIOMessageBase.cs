using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    /// <summary>
    /// Summary description for TIOMessageBase.
    /// </summary>
    public class TIOMessageBase
    {
        #region Fields

        /// <summary>
        /// Process-wide switch shared by every message.
        /// </summary>
        [XmlIgnore]
        public static bool UseNeatOpenedPacks { get; set; }

        #endregion

    }
}
