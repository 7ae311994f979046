/*
 * Caches XML schema text in a storage adapter under a file name made from an MD5 hash of the
 * schema's URI, so each URI maps to a fixed, path-safe name. GetSchema returns null when the URI
 * is empty or nothing is stored for it. SaveSchema ignores empty schema text or an empty URI, and
 * otherwise overwrites any earlier entry for the same URI.
 */
using System.Text;
using System.Security.Cryptography;

using IStorageAdapter = MITETOR.NGPCollectInfoCommons.Interfaces.IStorageAdapter;

namespace MITETOR.NGPCollectInfoClient.Model.Cache
{
    public class SchemaCache : Interfaces.ISchemaCache
    {
        private IStorageAdapter _storage = null;

        public SchemaCache( IStorageAdapter cacheStorage )
        {
            _storage = cacheStorage;
        }

        #region ISchemaCache Members

        public string GetSchema( string uri )
        {
            if( string.IsNullOrEmpty( uri ) )
            {
                return null;
            }

            string hashedFilename = GetHashedFilename( uri, ".xsd" );

            if( _storage.FileExists( hashedFilename ) )
            {
                return _storage.ReadStringFromFile( hashedFilename );
            }
            return null;
        }

        public void SaveSchema( string schema, string uri )
        {
            if( string.IsNullOrEmpty( schema ) || string.IsNullOrEmpty( uri ) )
            {
                return;
            }

            string hashedFilename = GetHashedFilename( uri, ".xsd" );

            _storage.WriteStringToFile( hashedFilename, schema );
        }

        #endregion

        private string GetHashedFilename( string uri, string extension )
        {
            byte[] hashedBytes, uriBytes;
            MD5 hasher = new MD5CryptoServiceProvider();

            // The URI is turned into bytes with the system default encoding, so that encoding is
            // part of the key.
            uriBytes = System.Text.Encoding.Default.GetBytes( uri );
            hashedBytes = hasher.ComputeHash( uriBytes );
            hasher.Clear();
            // BitConverter yields the 16 hash bytes as hex pairs joined by 15 dashes; the
            // extension is appended and then every dash is stripped, leaving 32 hex digits
            // followed by ".xsd".
            StringBuilder stringBuilder = new StringBuilder( System.BitConverter.ToString( hashedBytes ) );

            stringBuilder.Append( extension );
            return stringBuilder.Replace( "-", "" ).ToString();
        }
    }
}
