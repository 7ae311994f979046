/*
 * Converts XML schemas to and from strings, treating the text as UTF-8 in both directions.
 */
using System.Text;

using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace MITETOR.NGPCollectInfoCommons.Tools
{
	public class SchemaConverter : MITETOR.NGPCollectInfoCommons.Interfaces.ISchemaConverter
	{
		#region Public Methods

		public XmlSchema StringToXmlSchema(string schema, ValidationEventHandler validationEventHandler)
		{
			byte[] byteArray = Encoding.UTF8.GetBytes(schema);
			// Schema errors found while reading go to validationEventHandler.
			return XmlSchema.Read(XmlReader.Create(new MemoryStream(byteArray)), validationEventHandler);
		}

		public string XmlSchemaToString(XmlSchema xmlSchema)
		{
			MemoryStream stream = new MemoryStream();
			xmlSchema.Write(stream);
			// ToArray copies only the written bytes, without the stream's spare buffer capacity.
			byte[] memoryBuffer = stream.ToArray();
			stream.Close();

			return Encoding.UTF8.GetString(memoryBuffer);
		}

		#endregion

	}
}
