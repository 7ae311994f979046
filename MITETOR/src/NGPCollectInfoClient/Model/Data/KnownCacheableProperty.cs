/*
 * Keys for property cache values; LastTimeSent is its one member.
 */
namespace MITETOR.NGPCollectInfoClient.Model.Data
{
    public enum KnownCacheableProperty
    {
        LastTimeSent
    }
}
