// Stand-in for SharePoint's exception for an object that exists already.
using System;

namespace Microsoft.SharePoint
{
    [Serializable]
    public class SPDuplicateObjectException : SPException
    {
        public SPDuplicateObjectException(string message)
            : base(message)
        {
        }
    }
}
