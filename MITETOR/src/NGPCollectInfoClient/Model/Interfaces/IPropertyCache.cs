/*
 * A string key-value store addressed by a KnownCacheableProperty or a free string key, with a
 * SaveOnChange switch and Flush. PropertyCache implements it over a storage adapter and
 * serialization helper.
 */
using MITETOR.NGPCollectInfoClient.Model.Data;

namespace MITETOR.NGPCollectInfoClient.Model.Interfaces
{
    public interface IPropertyCache
    {
        bool SaveOnChange
        {
            get;
            set;
        }

        string GetValueForProperty( KnownCacheableProperty property );

        void SetValueForProperty( KnownCacheableProperty property, string value );

        string GetValueForProperty( string property );

        void SetValueForProperty( string property, string value );

        void Flush();
    }
}
