/*
 * Serializes objects to and from XML streams; deserialization requires a parameterless
 * constructor.
 */
using System.IO;

namespace MITETOR.NGPCollectInfoCommons.Interfaces
{
    public interface ISerializationHelper
    {
        T DeserializeFromXml<T>( Stream stream ) where T : new();

        Stream SerializeToXml<T>( T obj );
    }
}
