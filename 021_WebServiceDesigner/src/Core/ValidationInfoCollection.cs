/*
 * Collects the messages of a validation run as one list of typed entries. Errors and Warnings
 * filter by type into new lists on each call, so changing those lists leaves this collection as it
 * is.
 */
using System.Collections.Generic;
using System.Linq;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// The errors and warnings found by a validation run.
	/// </summary>
	internal class ValidationInfoCollection : List<ValidationInfo>
	{
		public List<ValidationInfo> Errors
		{
			get { return this.Where(i => i.Type == ValidationInfoType.Error).ToList(); }
		}

		public List<ValidationInfo> Warnings
		{
			get { return this.Where(i => i.Type == ValidationInfoType.Warning).ToList(); }
		}

		public void AddError(string format, params object[] args)
		{
			Add(new ValidationInfo(ValidationInfoType.Error, Format(format, args)));
		}

		public void AddWarning(string format, params object[] args)
		{
			Add(new ValidationInfo(ValidationInfoType.Warning, Format(format, args)));
		}

		/// <summary>
		/// With no arguments the message is kept exactly as given; otherwise it is passed through
		/// ReplaceWith.
		/// </summary>
		private static string Format(string format, object[] args)
		{
			return args == null || args.Length == 0 ? format : format.ReplaceWith(args);
		}
	}
}
