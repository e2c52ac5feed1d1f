/*
 * Defines a temperature reading as a value type and a message class that wraps one. XmlSerializer
 * writes the coordinates, degrees, timestamp and source id as attributes.
 */
using System;
using System.Xml.Serialization;

namespace Fenriria.Lib.TIOMessage.Other
{
    public struct TemperatureDataPoint
    {
        [XmlAttribute] public float X { get; set; }

        [XmlAttribute] public float Y { get; set; }

        [XmlAttribute] public float Z { get; set; }

        [XmlAttribute] public float DegreesCelsius { get; set; }

        [XmlAttribute] public DateTime Timestamp { get; set; }

        /// <summary>
        /// Without XmlAttribute, XmlSerializer writes this property as a child element rather than
        /// an attribute.
        /// </summary>
        public long TimeFrameMs { get; set; }

        [XmlAttribute] public string SourceId { get; set; }
    }

    public class TIOTemperatureMeasurement : TIOMessage
    {
        public TIOTemperatureMeasurement()
        {
        }

        public TIOTemperatureMeasurement(TemperatureDataPoint data)
        {
            Data = data;
        }

        /// <summary>
        /// Data is a struct, so reading it returns a copy; assign a whole new value to change the
        /// stored reading.
        /// </summary>
        public TemperatureDataPoint Data { get; set; }
    }
}
