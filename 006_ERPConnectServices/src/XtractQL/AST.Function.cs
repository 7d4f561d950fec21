/*
 * Holds a function call as a name plus three Hashtables for exports, imports and tables. The name
 * starts empty, and the tables start null.
 */
using System.Linq.Expressions;
using System.Collections;

namespace ERPConnectServices.XtractQL
{
    class Function
    {
        string _name;
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// The constructor never creates these Hashtables, so they must be assigned before any
        /// entry is added.
        /// </summary>
        Hashtable _exports;
        public Hashtable Exports { get { return _exports; } set { _exports = value; } }
        Hashtable _imports;
        public Hashtable Imports { get { return _imports; } set { _imports = value; } }
        Hashtable _tables;
        public Hashtable Tables { get { return _tables; } set { _tables = value; } }

        public Function()
        {
            Name = string.Empty;
        }
    }
}
