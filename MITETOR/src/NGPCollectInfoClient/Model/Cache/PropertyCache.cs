/*
 * Keeps string settings in an in-memory dictionary backed by a single XML file reached through a
 * storage adapter. The dictionary is loaded from the file the first time any member touches it.
 * While SaveOnChange is true, each set rewrites the whole file; otherwise changes stay in memory
 * until Flush. The file holds a serialized list of KeyValuePair entries, converted to and from
 * UTF-8 text around the serialization helper.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using MITETOR.NGPCollectInfoCommons.Interfaces;
using MITETOR.NGPCollectInfoCommons.Data;
using MITETOR.NGPCollectInfoClient.Model.Data;
using MITETOR.NGPCollectInfoClient.Model.Interfaces;

namespace MITETOR.NGPCollectInfoClient.Model.Cache
{
	public class PropertyCache : MITETOR.NGPCollectInfoClient.Model.Interfaces.IPropertyCache
	{
		#region Fields (4) 

		private MITETOR.NGPCollectInfoCommons.Interfaces.IStorageAdapter _storage;
		private IDictionary<string, string> _properties;
		private ISerializationHelper _serializationHelper;
		private bool _saveOnChange;
		private string _cacheFilename;

		#endregion Fields 

		#region Constructors (1) 

		public PropertyCache(MITETOR.NGPCollectInfoCommons.Interfaces.IStorageAdapter storage, MITETOR.NGPCollectInfoCommons.Interfaces.ISerializationHelper serializationHelper, string cacheFilename)
		{
			_storage = storage;
			_serializationHelper = serializationHelper;
			_cacheFilename = cacheFilename;
			_saveOnChange = true;
		}

		#endregion Constructors 

		#region Properties (2) 

		private IDictionary<string, string> Properties
		{
			get
			{
				// The dictionary is assigned before LoadProperties runs because loading writes
				// back through this property, and with the field still null it would re-enter this
				// branch.
				if (_properties == null)
				{
					_properties = new Dictionary<string, string>();
					LoadProperties();
				}
				return _properties;
			}
		}

		public bool SaveOnChange
		{
			get { return _saveOnChange; }
			set { _saveOnChange = value; }
		}

		#endregion Properties 

		#region Methods (8) 

		public string GetValueForProperty(KnownCacheableProperty property)
		{
			return GetValueForProperty(property.ToString());
		}

		public void SetValueForProperty(KnownCacheableProperty property, string value)
		{
			SetValueForProperty(property.ToString(), value);
		}

		public string GetValueForProperty(string property)
		{
			try
			{
				// Callers cannot tell a missing key from one stored with a null value, because
				// both give null.
				return Properties[property];
			}
			catch (KeyNotFoundException)
			{
				return null;
			}
		}

		public void SetValueForProperty(string property, string value)
		{
			Properties[property] = value;

			if (SaveOnChange)
				Flush();
		}

		public void Flush()
		{
			if (Properties.Count > 0) // Lets not pollute the cache if there is no data
				SaveProperties();
		}

		private void LoadProperties()
		{
			// With no file yet, the cache simply starts empty.
			if (!_storage.FileExists(_cacheFilename))
				return;

			string serializedProperties = _storage.ReadStringFromFile(_cacheFilename);

			byte[] byteArray = Encoding.UTF8.GetBytes(serializedProperties);

			using (MemoryStream memoryStream = new MemoryStream(byteArray))
			{
				List<KeyValuePair> kvps = _serializationHelper.DeserializeFromXml<List<KeyValuePair>>(memoryStream);

				// If the file lists a key twice, the later entry wins.
				foreach (KeyValuePair property in kvps)
				{
					Properties[property.Key] = property.Value;
				}
			}
		}

		#endregion Methods 

		#region Private Methods (1) 

		private void SaveProperties()
		{
			List<KeyValuePair> kvps = new List<KeyValuePair>();

			foreach (string key in Properties.Keys)
				kvps.Add(new KeyValuePair(key, Properties[key]));

			using (MemoryStream memoryStream = _serializationHelper.SerializeToXml<List<KeyValuePair>>(kvps) as MemoryStream)
			{
				byte[] buffer = memoryStream.GetBuffer();
				// GetBuffer returns the whole internal buffer, which can be longer than the data,
				// so only Length bytes are decoded.
				string propertyString = Encoding.UTF8.GetString(buffer, 0, (int)memoryStream.Length);

				_storage.WriteStringToFile(_cacheFilename, propertyString);
			}
		}

		#endregion Private Methods 
	}
}
