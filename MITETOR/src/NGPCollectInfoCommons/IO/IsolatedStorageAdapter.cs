/*
 * Stores text files in .NET isolated storage for the scope given at construction; the factory sets
 * that scope to user plus assembly. Each member opens the store afresh through the IsolatedStorage
 * property, so no store handle is kept between calls. Reading or deleting a missing file throws
 * FileNotFoundException, and a write replaces any existing file of that name.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace MITETOR.NGPCollectInfoCommons.IO
{
    public class IsolatedStorageAdapter : Interfaces.IStorageAdapter
    {
        private IsolatedStorageScope _scope = IsolatedStorageScope.None;

        public IsolatedStorageAdapter( IsolatedStorageScope scope )
        {
            _scope = scope;
        }

        private IsolatedStorageFile IsolatedStorage
        {
            get
            {
                // A new store object is returned on each access; nothing is cached in a field.
                return IsolatedStorageFile.GetStore( _scope, null, null );
            }
        }

        #region IStorageAdapter Members

        public string ReadStringFromFile( string filename )
        {
            if( !FileExists( filename ) )
            {
                throw new FileNotFoundException();
            }

            IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream( filename, FileMode.Open, IsolatedStorage );
            StreamReader streamReader = new StreamReader( fileStream );
            string readString = streamReader.ReadToEnd();
            // Closing the reader also closes the isolated storage stream beneath it.
            streamReader.Close();

            return readString;
        }

        public void WriteStringToFile( string filename, string content )
        {
            IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream( filename, FileMode.Create, IsolatedStorage );
            StreamWriter streamWriter = new StreamWriter( fileStream );
            streamWriter.Write( content );
            // Closing the writer flushes buffered text into the file and closes the stream.
            // StreamWriter's default encoding writes UTF-8 without a byte order mark.
            streamWriter.Close();
        }

        public void DeleteFile( string filename )
        {
            if( !FileExists( filename ) )
            {
                throw new FileNotFoundException();
            }

            IsolatedStorage.DeleteFile( filename );
        }

        public bool FileExists( string filename )
        {
            // GetFileNames treats the argument as a search pattern and returns names without their
            // directory, so the exact comparison below is with the name alone and filters out
            // wildcard matches.
            string[] fileNames = IsolatedStorage.GetFileNames( filename );

            foreach( string file in fileNames )
            {
                if( file == Path.GetFileName( filename ) )
                {
                    return true;
                }
            }

            // Reached when no returned name matches exactly, including when the search returns
            // nothing.
            return false;
        }

        #endregion
    }
}
