/*
 * Records that TIOTransSysConfigResponse uses to describe its outputs. Each output has an
 * identifier and a list of OutputRestriction elements, and each restriction has a type plus Min
 * and Max bounds, all stored as XML attributes.
 */
using Fenriria.Lib.TIOMessage.Core;
using System;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage
{
    public class TIOTransSysOutputRestriction : TIOMessageRecord
    {
        /// <summary>
        /// XmlSerializer writes the enum itself under RestrictionTypeInt, while the proxy below
        /// writes it under RestrictionType, so both attributes appear on output.
        /// </summary>
        [XmlAttribute("RestrictionTypeInt")]
        public TIOTransSysOutputRestrictionType RestrictionType { get; set; }

        [XmlAttribute("RestrictionType")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string RestrictionTypeAsXml
        {
            get { return RestrictionType.ToString(); }
            set 
            {
                TIOTransSysOutputRestrictionType type = TIOTransSysOutputRestrictionType.None;
                if (!Enum.TryParse(value, out type))
                {
                    // Fallback for text that does not parse as a member name: "PackFaceDiagonal"
                    // maps to DimensionFaceDiagonal and "TotalPacksBodyDiagonal" to
                    // TotalDimensionBodyDiagonal. Any other text, including null, gives None, so
                    // reading "Foo" sets None rather than throwing.
                    type = value == "PackFaceDiagonal"
                        ? TIOTransSysOutputRestrictionType.DimensionFaceDiagonal
                        : (value == "TotalPacksBodyDiagonal" ? TIOTransSysOutputRestrictionType.TotalDimensionBodyDiagonal : TIOTransSysOutputRestrictionType.None);
                }                
                RestrictionType = type; 
            }
        }

        [XmlAttribute()]
        public int Min { get; set; }

        [XmlAttribute()]
        public int Max { get; set; }
    }

    public class TIOTransSysOutputData : TIOMessageRecord
    {
        [XmlAttribute()]
        [Obsolete("Use Output instead")]
        public string OutputNumber { get; set; }

        [XmlAttribute()]
        public string Output { get; set; }

        [XmlElement("OutputRestriction")]
        public TIOMessageItemList<TIOTransSysOutputRestriction> Restrictions { get; set; } = new TIOMessageItemList<TIOTransSysOutputRestriction>();
    }    
}
