/*
 * A mutable string pair that XmlSerializer can read and write, used for the property cache file;
 * deserialization needs the parameterless constructor and the public setters.
 */
using System;
using System.Collections.Generic;

namespace MITETOR.NGPCollectInfoCommons.Data
{
	[Serializable]
	public class KeyValuePair
	{
		#region Fields (2) 

		private string _key;
		private string _value;

		#endregion Fields 

		#region Properties (2) 

		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		#endregion Properties 

		#region Constructors (2) 

		public KeyValuePair()
		{
		}

		public KeyValuePair(string key, string value)
		{
			_key = key;
			_value = value;
		}

		#endregion Constructors 

		public override bool Equals(object obj)
		{
			if (!(obj is KeyValuePair))
				return false;
			else
				return ((obj as KeyValuePair).Key == Key && (obj as KeyValuePair).Value == Value);
		}

		/// <summary>
		/// Hashing on Key alone is consistent with Equals, since equal pairs always share the same
		/// key.
		/// </summary>
		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}
	}
}
