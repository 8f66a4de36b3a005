/*
 * Makes a generic dictionary readable and writable by XmlSerializer. WriteXml nests a dictionary
 * element holding one item per entry, with the key and the value each serialized by an
 * XmlSerializer for its own type. ReadXml walks that same shape back and adds the entries to the
 * base dictionary. The int-to-string map in the dic field is separate from those entries, and
 * neither method reads or writes it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace FenveLin.Business.Frames
{
    [XmlRoot("dictionary")]
    public class CDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {

        #region Constructor

        /// <summary>
        /// Kept apart from the inherited entries. The constructor that takes a map keeps the
        /// caller's instance itself rather than a copy.
        /// </summary>
        private readonly IDictionary<int, string> dic;

        public CDictionary()
        {
            dic = new Dictionary<int, string>();
        }

        public CDictionary(IDictionary<int, string> dic)
        {
            this.dic = dic;
        }

        public IDictionary<int, string> Dictionary
        {
            get { return dic; }
        }
        #endregion
        #region IXmlSerializable 成員
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        public void ReadXml(System.Xml.XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // Must be captured before Read moves past the element. For a self-closing outer
            // element there is nothing more to read, so the method returns with no entries added.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty) return;
            // Steps one node further when the reader is not yet on the nested dictionary element,
            // so that ReadStartElement below can find it.
            if (reader.Name != "dictionary")
            {
                reader.Read();
            }
            // A self-closing nested dictionary has no end tag, so its ReadEndElement further down
            // is skipped. The loop then ends at once, because the reader already sits on the outer
            // end element.
            bool wasEmptyDictionary = reader.IsEmptyElement;
            reader.ReadStartElement("dictionary");
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                // Add throws on a key that is already present. A document with a repeated key
                // therefore fails part way through, keeping the entries read before it.
                Add(key, value);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // The nested element is closed, then the one the serializer opened.
            if (!wasEmptyDictionary)
            {
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("dictionary");
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion


    }
}
