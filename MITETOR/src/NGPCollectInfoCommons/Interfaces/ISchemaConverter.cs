/*
 * Converts schema text to an XmlSchema and back. Parse events go to the supplied handler, which
 * SchemaProvider makes throw.
 */
using System.Xml.Schema;

namespace MITETOR.NGPCollectInfoCommons.Interfaces
{
    public interface ISchemaConverter
    {
        XmlSchema StringToXmlSchema( string schema, ValidationEventHandler validationEventHandler );
        string XmlSchemaToString( XmlSchema xmlSchema );
    }
}
