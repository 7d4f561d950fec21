/*
 * Holds seven process-wide static dictionaries mapping strings to integers; they have no
 * initializers, so each stays null until something assigns it.
 */
using System.Collections.Generic;

internal class DslDefinitionRelationshipIds
{
	internal static Dictionary<string, int> Get;
	internal static Dictionary<string, int> Describe;
	internal static Dictionary<string, int> Execute;
	internal static Dictionary<string, int> Query;
	internal static Dictionary<string, int> MDX;
	internal static Dictionary<string, int> QueryBW;
	internal static Dictionary<string, int> ProxyRelationship;
}
