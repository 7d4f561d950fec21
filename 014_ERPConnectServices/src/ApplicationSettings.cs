/*
 * Reads typed values from the appSettings section of the configuration, with fallbacks. String
 * lookups treat null, empty and whitespace-only values as missing. The bool and int readers either
 * throw ERPConnectServiceException or return the given default when the value is absent or does
 * not parse.
 */
using System.Globalization;

using System.Configuration;

namespace ERPConnectServices
{
	internal static class ApplicationSettings
	{
		public static class Keys
		{
			/// <summary>
			/// The key string ends in a space; the appSettings entry may be named with or without
			/// that trailing space.
			/// </summary>
			public const string SecureStoreApplicationID = "SecureStoreApplicationID ";
			public const string ExceptionLogging = "ExceptionLogging";
		}

		public static string SecureStoreApplicationID
		{
			// The trimmed key is tried first. If it is missing or blank, the key with the trailing
			// space is tried. If that is also blank, 'ERPConnect Services' is used. The inner
			// lookup is evaluated even when the trimmed key has a value.
			get { return GetValue(Keys.SecureStoreApplicationID.Trim(), GetValue(Keys.SecureStoreApplicationID, "ERPConnect Services")); }
		}

		public static bool ExceptionLogging
		{
			// Exception logging stays on unless the setting parses as false; a missing or
			// unparsable value gives true.
			get { return GetValueAsBool(Keys.ExceptionLogging, true); }
		}

		public static string GetValue(string key)
		{
			return ConfigurationManager.AppSettings[key];
		}

		public static string GetValue(string key, string defaultValue)
		{
			var value = ConfigurationManager.AppSettings[key];
			return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
		}

		public static bool GetValueAsBool(string key)
		{
			try
			{
				// bool.Parse accepts 'true' or 'false' in any letter case and throws on null, so a
				// missing key ends in the ERPConnectServiceException below.
				return bool.Parse(GetValue(key));
			}
			catch
			{
				throw new ERPConnectServiceException(ServerMessages.ApplicationSettings_UnableToConvert);
			}
		}

		public static bool GetValueAsBool(string key, bool defaultValue)
		{
			try
			{
				return bool.Parse(GetValue(key));
			}
			catch
			{
				return defaultValue;
			}
		}

		public static int GetValueAsInt(string key)
		{
			try
			{
				// Parsing uses the current culture, so the accepted sign symbols follow the
				// server's culture.
				return int.Parse(GetValue(key), CultureInfo.CurrentCulture);
			}
			catch
			{
				throw new ERPConnectServiceException(ServerMessages.ApplicationSettings_UnableToConvert);
			}
		}

		public static int GetValueAsInt(string key, int defaultValue)
		{
			try
			{
				return int.Parse(GetValue(key), CultureInfo.CurrentCulture);
			}
			catch
			{
				return defaultValue;
			}
		}
	}
}
