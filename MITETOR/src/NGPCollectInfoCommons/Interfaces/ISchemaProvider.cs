/*
 * Provides the default schema as an object or text, plus schemas by URI; the XML validator uses
 * it.
 */
using System.Xml.Schema;

namespace MITETOR.NGPCollectInfoCommons.Interfaces
{
    public interface ISchemaProvider
    {
        XmlSchema DefaultSchema
        {
            get;
        }

        string DefaultStringSchema
        {
            get;
        }

        XmlSchema SchemaWithURI( string uri );

        string StringSchemaWithURI( string uri );
    }
}
