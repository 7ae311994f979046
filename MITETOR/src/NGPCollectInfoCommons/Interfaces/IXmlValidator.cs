/*
 * Validates XML text against the schema found at a given URI.
 */
namespace MITETOR.NGPCollectInfoCommons.Interfaces
{
    public interface IXmlValidator
    {
        bool ValidateWithSchemaUri( string xml, string schemaUri );
    }
}
