using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Permissions;

namespace ERPConnectServices
{
	/// <summary>
	/// Collects the json converter types of all loaded assemblies and returns those that derive from a given type.
	/// </summary>
	internal static class ERPJsonKnownTypes
	{
		static object _lock = new object();

		static List<Assembly> _knownAssemblies = null;

		// flag that is set if the list of known assemblies is changed (ie: new AssemblyLoaded event)
		static bool _regenerateKnownJsonConverterTypes = false;
		// cache of all known json converters that find at runtime
		static Dictionary<string, Type> _knownJsonConverterTypes = null;

		/// <summary>
		/// The handler is attached before any list is built. An assembly that loads between that
		/// point and the first snapshot is added by RegisterAssembly, which skips duplicates.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		static ERPJsonKnownTypes()
		{
			AppDomain.CurrentDomain.AssemblyLoad += OnCurrentDomainAssemblyLoad;
		}

		internal static List<Assembly> KnownAssemblies
		{
			get
			{
				// create the collection if it doesn't exist
				if (_knownAssemblies == null)
				{
					lock (_lock)
					{
						// Second check under the lock, so only one thread builds the initial list.
						if (_knownAssemblies == null)
						{
							_knownAssemblies = new List<Assembly>();
							foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
							{
								RegisterAssembly(assembly);
							}
						}
					}
				}
				return _knownAssemblies;
			}
		}

		/// <summary>
		/// Json converter types in all known assemblies.
		/// </summary>
		internal static Dictionary<string, Type> KnownJsonConverterTypes
		{
			get
			{
				RetrieveKnownJsonConverterTypes();
				return _knownJsonConverterTypes;
			}
		}

		static void OnCurrentDomainAssemblyLoad(object sender, AssemblyLoadEventArgs e)
		{
			RegisterAssembly(e.LoadedAssembly);
		}

		internal static List<Type> GetJsonConverterTypes(Type baseTypeOrInterface = null)
		{
			var ret = new List<Type>();

			foreach (var t in KnownJsonConverterTypes.Values)
			{
				if (baseTypeOrInterface != null)
				{
					if (t.InheritsOrImplements(baseTypeOrInterface)) ret.Add(t);
				}
				else
				{
					ret.Add(t);
				}
			}

			return ret;
		}

		private static void RegisterAssembly(Assembly assembly)
		{
			// Reading KnownAssemblies here can itself trigger the first build, which calls back
			// into RegisterAssembly. That inner call takes the same lock again on the same thread,
			// and C# locks allow re-entry.
			if (!KnownAssemblies.Contains(assembly))
			{
				lock (_lock)
				{
					if (!_knownAssemblies.Contains(assembly))
					{
						// add the assembly to the know list and flag that the json converters
						// have to be regenerated (non-best case)
						_knownAssemblies.Add(assembly);
						_regenerateKnownJsonConverterTypes = true;
					}
				}
			}
		}

		private static void RetrieveKnownJsonConverterTypes()
		{
			if (_knownJsonConverterTypes == null || _regenerateKnownJsonConverterTypes)
			{
				lock (_lock)
				{
					// Rebuilds the whole cache after any new assembly, since the flag does not say
					// which ones were added.
					if (_knownJsonConverterTypes == null || _regenerateKnownJsonConverterTypes)
					{
						var assemblies = KnownAssemblies;

						var result = new Dictionary<string, Type>();

						for (var ii = 0; ii < assemblies.Count; ii++)
						{
							var assembly = assemblies[ii];

							try
							{
								var allTypes = assembly.GetTypes();

								foreach (var type in allTypes)
								{
									var typeName = type.FullName;

									// must be a json converter
									if (type.IsSubclassOf(typeof(Newtonsoft.Json.JsonConverter)) && !result.ContainsKey(typeName))
									{
										result.Add(typeName, type);
									}
								}
							}
							catch
							{
								// assemblies whose types cannot be loaded are skipped
							}
						}

						// The finished dictionary replaces the cache in one assignment, and
						// callers that already hold the old one keep it unchanged.
						_knownJsonConverterTypes = result;
						_regenerateKnownJsonConverterTypes = false;
					}
				}
			}
		}
	}
}
