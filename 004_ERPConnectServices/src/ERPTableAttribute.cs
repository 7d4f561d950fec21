/*
 * Attaches a name and a custom function name to a class, at most once; either constructor leaves
 * CustomFunctionName null.
 */
using System;

namespace ERPConnectServices
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class ERPTableAttribute : Attribute
    {
        public string Name { get; set; }
        public string CustomFunctionName { get; set; }

        public ERPTableAttribute()
        {
        }

        public ERPTableAttribute(string name)
        {
            Name = name;
        }
    }
}
