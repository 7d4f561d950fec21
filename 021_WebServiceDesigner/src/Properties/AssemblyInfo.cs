using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("WebServiceDesigner")]
[assembly: InternalsVisibleTo("WebServiceDesigner.Tests")]
