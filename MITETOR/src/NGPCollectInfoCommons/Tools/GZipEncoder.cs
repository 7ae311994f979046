/*
 * Compresses and expands whole byte arrays with gzip through in-memory streams, sharing no state
 * between calls.
 */
using System.IO;
using System.IO.Compression;
using MITETOR.NGPCollectInfoCommons.Interfaces;

namespace MITETOR.NGPCollectInfoCommons.Tools
{
    public class GZipEncoder : IZipEncoder
    {
        #region IZipEncoder Members

        public byte[] CompressBytes( byte[] bytes )
        {
            byte[] compressedBytes = new byte[0];

            using(MemoryStream sourceStream = new MemoryStream() )
            {
                // The gzip stream must be disposed before ToArray so its final block and trailer
                // get written. ToArray still works after that disposal closes the memory stream.
                using( GZipStream gZipStream = new GZipStream( sourceStream, CompressionMode.Compress ) )
                {
                    gZipStream.Write( bytes, 0, bytes.Length );
                }

                compressedBytes = sourceStream.ToArray();
            }

            return compressedBytes;
        }

        public byte[] DecompressBytes( byte[] bytes )
        {
            byte[] decompressedBytes = new byte[0];

            using( MemoryStream sourceStream = new MemoryStream( bytes ) )
            {
                using( GZipStream gZipStream = new GZipStream( sourceStream, CompressionMode.Decompress ) )
                {
                    // The read buffer is sized to the compressed length and reused, so output of
                    // any size is gathered chunk by chunk. For example, 200 compressed bytes
                    // expanding to 5,000 are read in pieces of at most 200 bytes.
                    byte[] decompressedPart = new byte[ bytes.Length ];

                    using ( MemoryStream destinationStream = new MemoryStream() )
                    {
                        while(true)
                        {
                            int readBytes = gZipStream.Read( decompressedPart, 0, bytes.Length );

                            // Read returning 0 marks the end of the decompressed data.
                            if( readBytes == 0 )
                            {
                                break;
                            }
                            destinationStream.Write( decompressedPart, 0, readBytes );
                        }
                        decompressedBytes = destinationStream.ToArray();
                    }
                }
            }
            return decompressedBytes;
        }
        #endregion
    }
}
