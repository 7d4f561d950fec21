/*
 * Holds an untyped list of commands, which starts empty when the object is constructed.
 */
using System.Collections;

namespace ERPConnectServices.XtractQL
{
	internal class ParserResult
	{
		public ArrayList Commands;

		public ParserResult()
		{
			Commands = new ArrayList();
		}
	}
}
