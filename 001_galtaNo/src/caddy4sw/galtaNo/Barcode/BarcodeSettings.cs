using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace galtaNo.Barcode
{
    /// <summary>
    /// Barcode rules, kept as XML in Properties.Settings.Default.BarcodeSettings.
    /// </summary>
    public class BarcodeSettings
    {
        public List<BarcodeRule> Rules { get; set; } = new List<BarcodeRule>();

        public static BarcodeSettings fromXml(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (BarcodeSettings)new XmlSerializer(typeof(BarcodeSettings)).Deserialize(reader);
            }
        }

        public string toXml()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(BarcodeSettings)).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }

    /// <summary>
    /// Encodes the value of custom property FromVariable into custom property ToVariable.
    /// </summary>
    public class BarcodeRule
    {
        public string FromVariable { get; set; }

        public string ToVariable { get; set; }

        /// <summary>
        /// Code 39 barcode font text: the value between start/stop characters.
        /// </summary>
        public string Encode(string value)
        {
            return "*" + value + "*";
        }
    }
}
