/*
 * Holds one parameter entry whose identifier is split on '-' into a name and an optional element,
 * alongside Into, Scalar, Table and Variable values set through their properties.
 */
using System;

namespace ERPConnectServices.XtractQL
{
    [System.Diagnostics.DebuggerDisplay("Key = {Key}, Name = {Name}, Element = {Element}, Into = {Into}, Scalar = {Scalar}, Table = {Table}, Variable = {Variable}")]
    class FunctionParameter
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Element { get; set; }
        public string Into { get; set; }
        public string Scalar { get; set; }
        public object Table { get; set; }
        public string Variable { get; set; }

        /// <summary>
        /// Returns false only when the identifier has two or more '-'. Null or empty input returns
        /// true and changes nothing. For example, "A-B" gives Name "A" and Element "B".
        /// </summary>
        public bool SetNameElementCombination(string identifier)
        {
            if (!String.IsNullOrEmpty(identifier))
            {
                // Key is assigned before the split is checked, so a rejected identifier such as
                // "A-B-C" still ends up in Key while Name and Element keep their earlier values.
                Key = identifier;
                string[] cmp = Key.Split('-');

                if (cmp.Length == 1)
                {
                    Name = cmp[0];
                    // Clearing Element keeps a value from an earlier two-part call from surviving
                    // a later one-part call.
                    Element = null;
                }
                else if (cmp.Length == 2)
                {
                    Name = cmp[0];
                    Element = cmp[1];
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
