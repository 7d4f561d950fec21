using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BCSConnector.Core
{
    internal enum ValidationInfoType
    {
        Error,
        Warning
    }

    /// <summary>
    /// One message of a validation.
    /// </summary>
    internal class ValidationInfo
    {
        public ValidationInfo(ValidationInfoType type, string message)
        {
            Type = type;
            Message = message;
        }

        public ValidationInfoType Type { get; private set; }

        public string Message { get; private set; }
    }

    /// <summary>
    /// The errors and warnings of a validation, in the order they were found.
    /// </summary>
    internal class ValidationInfoCollection : Collection<ValidationInfo>
    {
        public List<ValidationInfo> Errors
        {
            get { return this.Where(v => v.Type == ValidationInfoType.Error).ToList(); }
        }

        public List<ValidationInfo> Warnings
        {
            get { return this.Where(v => v.Type == ValidationInfoType.Warning).ToList(); }
        }

        public void AddError(string format, params object[] args)
        {
            Add(new ValidationInfo(ValidationInfoType.Error, args.Length == 0 ? format : string.Format(format, args)));
        }

        public void AddWarning(string format, params object[] args)
        {
            Add(new ValidationInfo(ValidationInfoType.Warning, args.Length == 0 ? format : string.Format(format, args)));
        }
    }
}
