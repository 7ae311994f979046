/*
 * Wraps XmlSerializer to turn an object into indented UTF-8 XML in a new memory stream, and to
 * read such XML back into a new instance of the given type.
 */
using System.Text;

using System.IO;
using System.Xml; 
using System.Xml.Serialization;

using MITETOR.NGPCollectInfoCommons.Interfaces;


namespace MITETOR.NGPCollectInfoCommons.Tools
{
	public class SerializationHelper : MITETOR.NGPCollectInfoCommons.Interfaces.ISerializationHelper
	{
		#region Public Methods

		/// <summary>
		/// The stream must already be positioned at the start of the XML.
		/// </summary>
		public T DeserializeFromXml<T>(Stream stream)
			where T : new()
		{
			XmlSerializer deserializer = new XmlSerializer(typeof(T));
			return (T)deserializer.Deserialize(stream);
		}

		public Stream SerializeToXml<T>(T obj)
		{
			MemoryStream stream = new MemoryStream();
			stream.SetLength(0);

			XmlSerializer serializer = new XmlSerializer(typeof(T));
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			serializer.Serialize(writer, obj);

			return stream;
		}

		#endregion
	}
}
