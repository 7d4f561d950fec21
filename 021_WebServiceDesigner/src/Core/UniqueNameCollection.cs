using System.Collections.Generic;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// Hands out names that are unique within one code generation run: "func1", "func2", ...
	/// </summary>
	internal class UniqueNameCollection
	{
		private readonly Dictionary<string, int> _counters = new Dictionary<string, int>();

		public string GetUniqueName(string prefix)
		{
			int counter;
			_counters.TryGetValue(prefix, out counter);
			_counters[prefix] = ++counter;
			return prefix + counter;
		}
	}
}
