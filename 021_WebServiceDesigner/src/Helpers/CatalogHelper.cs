using System;
using System.IO;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Helpers
{
	/// <summary>
	/// The catalog: packages (.wcsm files) in the folder "Catalog" beside the program, whose
	/// operations can be copied into the open package.
	/// </summary>
	internal static class CatalogHelper
	{
		public static string CatalogFolder
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Catalog"); }
		}

		/// <summary>
		/// The catalog packages of the given web service type, in file name order.
		/// </summary>
		public static CatalogItemCollection Load(WebServiceTypes type)
		{
			var catalog = new CatalogItemCollection();
			if (!Directory.Exists(CatalogFolder))
				return catalog;

			var files = Directory.GetFiles(CatalogFolder, "*.wcsm");
			Array.Sort(files, StringComparer.OrdinalIgnoreCase);
			foreach (var file in files)
			{
				var package = PackageInfo.CreateFromXml(File.ReadAllText(file));
				if (package.WebService.Type != type)
					continue;
				catalog.Add(new CatalogItem
				{
					FilePath = file,
					Name = package.Name,
					Title = package.Title,
					Description = package.Description,
					Version = package.Version,
					Package = package,
					Type = package.WebService.Type
				});
			}
			return catalog;
		}
	}
}
