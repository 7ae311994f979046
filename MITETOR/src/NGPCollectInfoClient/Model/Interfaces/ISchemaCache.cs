/*
 * Stores and fetches schema text keyed by the schema's URI string.
 */
namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    public interface ISchemaCache
    {
        string GetSchema( string uri );

        void SaveSchema( string schema, string uri );
    }
}
