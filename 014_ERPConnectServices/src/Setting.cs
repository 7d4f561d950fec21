using System;
using System.Linq;

namespace ERPConnectServices
{
	/// <summary>
	/// Defines a admin settings property
	/// </summary>
	/// <typeparam name="T">Type (only 'String', 'Boolean' and 'Int32' supported)</typeparam>
	public class Setting<T>
	{
		public string Key { get; set; }

		public T DefaultValue { get; set; }

		internal Setting(string key) : this(key, default(T))
		{

		}

		public Setting(string key, T defaultValue)
		{
			// T is matched by its short type name, so only String, Boolean and Int32 pass; any
			// other T throws here, before a key is stored.
			if (new[] { "String", "Boolean", "Int32" }.Contains(typeof(T).Name))
            {
				Key = key;
                DefaultValue = defaultValue;
            }
			else
            {
				throw new ArgumentException(ServerMessages.Setting_GenericTypeNotValid);
            }
		}

		internal Setting() : this(null, default(T))
		{
		}

		internal Setting(T defaultValue) : this(null, defaultValue)
		{

		}

		/// <summary>
		/// Validates if the given string represents a valid value of type T 
		/// </summary>
		/// <param name="value"></param>
		/// <returns>
		/// true if T is <see cref="string"/>.
		/// true if T is <see cref="bool"/> and value is either 'true' or 'false'.
		/// true if T is <see cref="int"/> and value is an integer.
		/// If T is another other type, always false.
		/// </returns>
		public bool Validate(string value)
		{
			// Mirrors the constructor's allowed names; the default branch can only be reached if
			// that check changes.
			switch (typeof(T).Name)
			{
				case "String":
					return true;
				case "Boolean":
					bool booleanValue;
					// Only "true" or "false" are accepted, ignoring case and surrounding
					// whitespace; "1" or "yes" fail.
					return bool.TryParse(value, out booleanValue);
				case "Int32":
					int integerValue;
					// Uses the current culture, and a null or out-of-range value such as
					// "3000000000" fails.
					return int.TryParse(value, out integerValue);
				default:
					return false;
			}
		}

		public override string ToString()
		{
			// Settings built without a key print the generic type name instead.
			return Key ?? base.ToString();
		}
	}
}
