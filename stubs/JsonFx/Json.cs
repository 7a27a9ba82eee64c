// Stand-in for JsonFx.Json's JsonReader and JsonWriter, handing on to Newtonsoft.Json: the game
// keeps its settings and saves as JSON of their public fields.
using System.IO;

namespace JsonFx.Json
{
    public class JsonReader
    {
        private readonly TextReader m_Reader;
        public JsonReader(TextReader reader) { m_Reader = reader; }

        /// <summary>Reads the rest of the text as one JSON value of type T, each list and object made anew.</summary>
        public T Deserialize<T>()
        {
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings { ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace };
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(m_Reader.ReadToEnd(), settings);
        }
    }

    public class JsonWriter
    {
        /// <summary>The file the writer opened; the caller closes it.</summary>
        public TextWriter TextWriter { get; private set; }
        public JsonWriter(string path) { TextWriter = new StreamWriter(path); }

        public void Write(object value) { TextWriter.Write(Newtonsoft.Json.JsonConvert.SerializeObject(value)); }
    }
}
