/*
 * Named text file storage; the file system and isolated storage adapters both implement it.
 */
namespace MITETOR.NGPCollectInfoCommons.Interfaces
{
    public interface IStorageAdapter
    {
        string ReadStringFromFile( string filename );
        void WriteStringToFile( string filename, string content );
        void DeleteFile( string filename );
        bool FileExists( string filename );
    }
}
