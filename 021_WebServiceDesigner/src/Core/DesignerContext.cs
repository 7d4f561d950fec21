using System;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// What the running designer program shares with the data models: the program sets
	/// CurrentPackageProvider to hand out the package it has open.
	/// </summary>
	internal static class DesignerContext
	{
		public static Func<PackageInfo> CurrentPackageProvider { get; set; }

		/// <summary>
		/// The package the program has open, or null without a program.
		/// </summary>
		public static PackageInfo CurrentPackage
		{
			get { return CurrentPackageProvider == null ? null : CurrentPackageProvider(); }
		}
	}
}
