// Stand-in for SharePoint's web part page types that web parts use.
using System;
using System.ComponentModel;

namespace Microsoft.SharePoint.WebPartPages
{
    /// <summary>
    /// The category a web part property is shown under in the tool pane.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SPWebCategoryNameAttribute : CategoryAttribute
    {
        public SPWebCategoryNameAttribute(string category)
            : base(category)
        {
            CategoryNameValue = category;
        }

        protected string CategoryNameValue { get; private set; }

        public virtual string CategoryName
        {
            get { return CategoryNameValue; }
        }
    }

    /// <summary>
    /// An error a web part shows to the user of the page.
    /// </summary>
    [Serializable]
    public class WebPartPageUserException : Exception
    {
        public WebPartPageUserException(string message)
            : base(message)
        {
        }
    }
}
