/*
 * Reads and writes whole text files at given paths on the regular file system. Reading or deleting
 * a missing file throws FileNotFoundException; FileExists only reports.
 */
using System.IO;

namespace MITETOR.NGPCollectInfoCommons.IO
{
    public class FileSystemStorageAdapter : Interfaces.IStorageAdapter
    {
        #region IStorageAdapter Members

        public string ReadStringFromFile( string filename )
        {
            string content = null;

            if( !FileExists( filename ) )
            {
                throw new FileNotFoundException();
            }

            // StreamReader detects the encoding from a byte order mark and otherwise reads UTF-8,
            // which matches what WriteStringToFile writes.
            using( TextReader reader = new StreamReader( File.OpenRead( filename ) ) )
            {
                content = reader.ReadToEnd();
            }

            return content;
        }

        public void WriteStringToFile( string filename, string content )
        {
            // FileMode.Create overwrites any existing file. The content is written as UTF-8 bytes
            // with no byte order mark, since GetBytes emits none.
            using( FileStream outputStream = File.Open( filename, FileMode.Create ) )
            {
                byte[] bytesToWrite = System.Text.Encoding.UTF8.GetBytes( content );
                outputStream.Write( bytesToWrite, 0, bytesToWrite.Length );
            }
        }

        public void DeleteFile( string filename )
        {
            if( !FileExists( filename ) )
            {
                throw new FileNotFoundException();
            }

            File.Delete( filename );
        }

        public bool FileExists( string filename )
        {
            return File.Exists( filename );
        }

        #endregion
    }
}
