/*
 * Reads configuration values by using a ConfigurationEntry's enum name as the key into the shared
 * property cache, so an entry that was never stored comes back as null.
 */
using MITETOR.NGPCollectInfoClient.Model.Data;
using MITETOR.NGPCollectInfoClient.Model.Interfaces;

namespace MITETOR.NGPCollectInfoClient.Model.Tools
{
	public class ConfigReader : MITETOR.NGPCollectInfoClient.Model.Interfaces.IConfigReader
	{
		private MITETOR.NGPCollectInfoClient.Model.Interfaces.IPropertyCache _propertyCache;

		public ConfigReader(MITETOR.NGPCollectInfoClient.Model.Interfaces.IPropertyCache propertyCache)
		{
			_propertyCache = propertyCache;
		}

		public string GetValueForEntry(ConfigurationEntry property)
		{
			return _propertyCache.GetValueForProperty(property.ToString());
		}
	}
}
