/*
 * Builds the Json.NET settings for ERP serialization: the requested formatting, an
 * ERPJsonContractResolver, and a new instance of each known converter type found as deriving from
 * ERPJsonConverter<T> or CustomCreationConverter<T>. Each call rescans through ERPJsonKnownTypes
 * and creates fresh converter objects. Settings built by separate calls therefore hold separate
 * converter instances.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using Newtonsoft.Json.Converters;


namespace ERPConnectServices
{
	internal static class ERPJsonSerializerConfiguration
	{
		public static JsonSerializerSettings CreateSettings(Formatting formatting)
		{
			return CreateSettings(new ERPJsonDataContractSerializerSettings() { Formatting = formatting });
		}

		public static JsonSerializerSettings CreateSettings(ERPJsonDataContractSerializerSettings settings = null)
		{
			if (settings == null) settings = new ERPJsonDataContractSerializerSettings();

			var jsonSettings = new JsonSerializerSettings()
			{
				Formatting = settings.Formatting,
				// use mixed casing
				ContractResolver = new ERPJsonContractResolver()
			};
			// load all converters which are children of ERPJsonConverter<T> and add them to settings.Converters
			var jsonConverterBaseType = typeof(ERPJsonConverter<>);

			var jsonConverterTypes = ERPJsonKnownTypes.GetJsonConverterTypes(jsonConverterBaseType);
			foreach (Type jsonConverterType in jsonConverterTypes)
			{
				// Activator.CreateInstance needs a public parameterless constructor; a converter
				// type without one makes this call throw.
				jsonSettings.Converters.Add((JsonConverter)Activator.CreateInstance(jsonConverterType));
			}

			// load all internal custom converters of type CustomCreationConverter

			var customCreationConverterType = typeof(CustomCreationConverter<>);
			var customCreationConverters = ERPJsonKnownTypes.GetJsonConverterTypes(customCreationConverterType);

			foreach (var customCreationConverter in customCreationConverters)
			{
				// Open generic types cannot be instantiated, so they are skipped.
				if (!customCreationConverter.ContainsGenericParameters) jsonSettings.Converters.Add((JsonConverter)Activator.CreateInstance(customCreationConverter));
			}

			return jsonSettings;
		}
	}
}
