using System;

namespace ERPConnectServices
{
    /// <summary>
    /// ERPTable Metadata Attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ERPTableAttribute : Attribute
    {
        /// <summary>
        /// Name of ABAP Table
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the custom function name.
        /// </summary>
        /// <value>
        /// The name of the custom function.
        /// </value>
        public string CustomFunctionName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPTableAttribute"/> class.
        /// </summary>
        public ERPTableAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPTableAttribute"/> class.
        /// </summary>
        /// <param name="name">Name of ABAP Table</param>
        public ERPTableAttribute(string name)
        {
            // Name is only set by this constructor or a named argument. The parameterless
            // constructor leaves it null, which fits use with only CustomFunctionName. The
            // attribute applies to classes only, once each.
            Name = name;
        }
    }
}
