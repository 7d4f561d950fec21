/*
 * Holds one function parameter, whose Key is split on '-' into Name and an optional Element, along
 * with where it goes (Into) and its value as a scalar, a table object or a variable.
 */
using System;
using System.Diagnostics;

namespace ERPConnectServices.XtractQL
{
    [DebuggerDisplay("Key = {Key}, Name = {Name}, Element = {Element}, Into = {Into}, Scalar = {Scalar}, Table = {Table}, Variable = {Variable}")]
    class FunctionParameter
    {
        string _key;
        public string Key { get { return _key; } set { _key = value; } }
        string _name;
        public string Name { get { return _name; } set { _name = value; } }
        string _element;
        public string Element { get { return _element; } set { _element = value; } }
        string _into;
        public string Into { get { return _into; } set { _into = value; } }
        string _scalar;
        public string Scalar { get { return _scalar; } set { _scalar = value; } }
        object _table;
        public object Table { get { return _table; } set { _table = value; } }
        string _variable;
        public string Variable { get { return _variable; } set { _variable = value; } }

        /// <summary>
        /// Splits a dash-joined identifier. "IN-ROW" gives Name "IN" and Element "ROW". "IN" gives
        /// Name "IN" and clears Element. "A-B-C" returns false, but Key is already set and Name and
        /// Element stay unchanged. A null or empty identifier changes nothing and still returns
        /// true. "A-" yields an empty Element, not null.
        /// </summary>
        public bool SetNameElementCombination (string identifier) {
            if (!string.IsNullOrEmpty(identifier))
            {
                Key = identifier;
                string[] Combination = Key.Split(new char[] { '-' });
                if (Combination.Length == 1)
                {
                    Name = Combination[0];
                    Element = null;
                }
                else
                    if (Combination.Length == 2)
                    {
                        Name = Combination[0];
                        Element = Combination[1];
                    }
                    else
                    {
                        return false;
                   }
            }
            return true;
        }
    }
}
