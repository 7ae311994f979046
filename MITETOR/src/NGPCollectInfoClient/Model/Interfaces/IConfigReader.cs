/*
 * Returns one configuration entry's raw string value; callers parse it themselves.
 */
using MITETOR.NGPCollectInfoClient.Model.Data;

namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    public interface IConfigReader
    {
        string GetValueForEntry( ConfigurationEntry property );
    }
}
