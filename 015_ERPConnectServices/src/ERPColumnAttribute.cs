using System;

namespace ERPConnectServices
{
    /// <summary>
    /// ERPColumn Metadata Attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ERPColumnAttribute : Attribute
    {
        /// <summary>
        /// Name of Table Column. Please use uppercase.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPColumnAttribute"/> class.
        /// </summary>
        /// <param name="name">Name of Table Column</param>
        public ERPColumnAttribute(string name)
        {
            // The name is stored exactly as given. Nothing here converts it to uppercase, so the
            // caller must pass it that way.
            Name = name;
        }
    }
}
