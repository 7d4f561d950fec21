/*
 * Holds the text and error-list category of one message for a project item.
 */
using System;
using Microsoft.VisualStudio.Shell;

namespace ERPConnectServices.Designer
{
    class Error : IEquatable<Error>
    {
        public string Text { get; protected set; }
        public TaskErrorCategory Category { get; protected set; }

        public Error(string text, TaskErrorCategory category = TaskErrorCategory.Error)
        {
            this.Text = text;
            this.Category = category;
        }

        /// <summary>
        /// Equal only when other is non-null and both category and text match, with text compared
        /// ordinally and case-sensitively.
        /// </summary>
        public bool Equals(Error other)
        {
            return (other != null && this.Category == other.Category && this.Text == other.Text);
        }
    }
}
