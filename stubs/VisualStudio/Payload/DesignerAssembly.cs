// Stand-in for the per-version designer assemblies that the designer setup (011) puts into the GAC:
// ERPConnectServices.Designer.Dsl.NN, .DslPackage.NN and .DslPackage.UI.NN, NN = 11, 12, 14 for Visual
// Studio 2012, 2013, 2015, which were built once per Visual Studio version with that version's SDK. Here
// the designer is one assembly, ERPConnectServices.Designer, carried by the VSIX; the setup project
// compiles this file, strong-named, under each of the nine names.
using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyDescription("ERPConnect Services designer, per-version assembly (stand-in)")]
