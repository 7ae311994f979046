/*
 * Compresses and decompresses byte arrays; GZipEncoder implements it using gzip.
 */
namespace MITETOR.NGPCollectInfoCommons.Interfaces
{
    public interface IZipEncoder
    {
        byte[] CompressBytes( byte[] bytes );

        byte[] DecompressBytes( byte[] bytes );
    }
}
