/*
 * Attaches one name string to a property, at most once per property.
 */
using System;

namespace ERPConnectServices
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
    public class ERPColumnAttribute : Attribute
    {
        public string Name { get; set; }

        public ERPColumnAttribute(string name)
        {
            Name = name;
        }
    }
}
