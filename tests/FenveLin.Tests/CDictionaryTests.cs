/*
 * Checks that CDictionary survives an XmlSerializer round trip, first as the root object and then
 * as a field of Holder followed by another field, each time both filled and empty. The Holder case
 * shows that reading the dictionary's element leaves the reader where the next field begins.
 */
using System.IO;
using System.Xml.Serialization;
using FenveLin.Business.Frames;
using Xunit;

namespace FenveLin.Tests
{
    /// <summary>
    /// After sits behind the dictionary on purpose: reading it back as "end" shows the dictionary
    /// element was consumed exactly, neither too much nor too little.
    /// </summary>
    public class Holder
    {
        public CDictionary<string, object> Values;
        public string After;
    }

    public class CDictionaryTests
    {
        /// <summary>
        /// Writes to an in-memory string and reads it back with the same serializer, so the result
        /// is a new instance built only from the XML.
        /// </summary>
        static CDictionary<string, object> RoundTrip(CDictionary<string, object> dic)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CDictionary<string, object>));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, dic);
            return (CDictionary<string, object>)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void XmlRoundTripKeepsEntries()
        {
            CDictionary<string, object> dic = new CDictionary<string, object>();
            dic.Add("Name", "张三");
            dic.Add("Age", 30);
            dic.Add("City", "Taipei");

            CDictionary<string, object> back = RoundTrip(dic);

            Assert.Equal(3, back.Count);
            Assert.Equal("张三", back["Name"]);
            Assert.Equal(30, back["Age"]);
            Assert.Equal("Taipei", back["City"]);
            Assert.Empty(RoundTrip(new CDictionary<string, object>()));

            // as a member, followed by another member
            XmlSerializer serializer = new XmlSerializer(typeof(Holder));
            // Runs the Holder check for the filled and the empty dictionary.
            foreach (CDictionary<string, object> values in new[] { dic, new CDictionary<string, object>() })
            {
                StringWriter writer = new StringWriter();
                serializer.Serialize(writer, new Holder { Values = values, After = "end" });
                Holder holder = (Holder)serializer.Deserialize(new StringReader(writer.ToString()));
                Assert.Equal(values.Count, holder.Values.Count);
                Assert.Equal("end", holder.After);
            }
        }
    }
}
