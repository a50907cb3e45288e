using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace FieldsHelper
{
    /// <summary>
    /// Map of a document: the data fields it uses.
    /// </summary>
    public class DocumentMap
    {
        /// <summary>
        /// Fields of the document.
        /// </summary>
        [XmlArray("DataFields"), XmlArrayItem("DataField")]
        public List<DataField> DataFields = new List<DataField>();

        /// <summary>
        /// Read a map from its XML, &lt;DocumentMap&gt;&lt;DataFields&gt;&lt;DataField Name="" DataWindow=""/&gt;...
        /// </summary>
        /// <param name="strMapXML">Map XML</param>
        /// <returns>The map</returns>
        public static DocumentMap Deserialize(string strMapXML)
        {
            XmlSerializer xSerializer = new XmlSerializer(typeof(DocumentMap));
            return (DocumentMap)xSerializer.Deserialize(new StringReader(strMapXML));
        }
    }

    /// <summary>
    /// Field of a document and the data window it comes from.
    /// </summary>
    public class DataField
    {
        /// <summary>
        /// Field name.
        /// </summary>
        [XmlAttribute]
        public string Name = string.Empty;

        /// <summary>
        /// Data window name.
        /// </summary>
        [XmlAttribute]
        public string DataWindow = string.Empty;
    }
}
