/*
 * Returns the value of an extension property by name. It falls back to a default, which is an
 * empty string in the shorter overload, when the indexer throws or returns null.
 */
using ERPConnectServices;

namespace WebServiceDesigner
{
	internal static class ERPExtensionPropertyInfoCollectionExtensions
	{
		public static string GetPropertyValue(this ERPExtensionPropertyInfoCollection collection, string name)
		{
			return collection.GetPropertyValue(name, string.Empty);
		}

		public static string GetPropertyValue(this ERPExtensionPropertyInfoCollection collection, string name, string defaultValue)
		{
			if ((collection != null) || name.IsNullOrEmpty())
			{
				ERPExtensionPropertyInfo info = null;

				// Any exception from the indexer is swallowed, so a failed lookup yields the
				// default instead of propagating.
				try
				{
					info = collection[name];
				}
				catch
				{
				}

				if (info != null)
					return info.Value;
			}

			return defaultValue;
		}
	}
}
