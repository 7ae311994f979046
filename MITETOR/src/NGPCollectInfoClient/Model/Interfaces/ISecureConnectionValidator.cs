/*
 * Tells whether a URL is secure; the factory gives one to the proxy.
 */
namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    public interface ISecureConnectionValidator
    {
        bool IsSecureURL( string url );
    }
}
