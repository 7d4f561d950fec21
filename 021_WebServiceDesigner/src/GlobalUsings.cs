// The extension methods of ERPConnectServices (ObjectExtensions, StringExtensions, TypeExtensions,
// linked from 015) serve the whole designer, as they did when it was built with them.
global using ERPConnectServices;
