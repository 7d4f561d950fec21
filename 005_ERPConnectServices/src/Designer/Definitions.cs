/*
 * Collects the table, function and XtractQL definitions of a design and answers name-conflict
 * questions for generated code. Object names and ABAP structure names are compared upper-cased and
 * cached: the first Get call builds each cache from the names every definition reports, and later
 * calls return it without rescanning the lists. The Update methods add to the same caches, so
 * names added after the first build are counted only if passed to them. The three per-list
 * counters instead compare names exactly, without case folding.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ERPConnectServices.Designer
{
    public class Definitions
    {
        public List<TableDefinition> Tables = new List<TableDefinition>();
        public List<FunctionDefinition> Functions = new List<FunctionDefinition>();
        public List<XtractQLDefinition> XtractQLs = new List<XtractQLDefinition>();

        #region Used Objects and ABAP structures (to prevent name conflicts in generated code)

        /// <summary>
        /// Maps each upper-cased structure name to how often it was reported; XtractQL definitions
        /// do not contribute.
        /// </summary>
        private Dictionary<string, int> _abapStructureNames;
        private List<string> _objectNames;

        public Dictionary<string, int> GetUsedABAPStructureNames()
        {
            if (_abapStructureNames == null)
            {
                _abapStructureNames = new Dictionary<string, int>();
                this.Tables.ForEach(t => this.UpdateABAPStructureNames(t.GetUsedABAPStructureNames()));
                this.Functions.ForEach(f => this.UpdateABAPStructureNames(f.GetUsedABAPStructureNames()));
            }

            return _abapStructureNames;
        }

        /// <summary>
        /// If UpdateObjectNames has already created the list, this returns it as is and does not
        /// add the names of the definitions.
        /// </summary>
        public List<string> GetUsedObjectNames()
        {
            if (_objectNames == null)
            {
                _objectNames = new List<string>();
                this.Tables.ForEach(t => this.UpdateObjectNames(t.GetUsedObjectNames()));
                this.Functions.ForEach(f => this.UpdateObjectNames(f.GetUsedObjectNames()));
                this.XtractQLs.ForEach(x => this.UpdateObjectNames(x.GetUsedObjectNames()));
            }

            return _objectNames;
        }

        public void UpdateObjectNames(List<string> objectNames)
        {
            if (_objectNames == null)
                _objectNames = new List<string>();

            foreach (string name in objectNames)
            {
                string refName = name.ToUpper();
                if (!_objectNames.Contains(refName))
                    _objectNames.Add(refName);
            }
        }

        /// <summary>
        /// Counts duplicates, including repeats within one call. Example: lists ["Item"] and
        /// ["ITEM", "Head"] give ITEM=2 and HEAD=1.
        /// </summary>
        public void UpdateABAPStructureNames(List<string> structureNames)
        {
            if (_abapStructureNames == null)
                _abapStructureNames = new Dictionary<string, int>();

            foreach (string name in structureNames)
            {
                string refName = name.ToUpper();
                if (_abapStructureNames.ContainsKey(refName))
                    _abapStructureNames[refName] = _abapStructureNames[refName] + 1;
                else
                    _abapStructureNames.Add(refName, 1);
            }
        }

        /// <summary>
        /// The lookup is case-insensitive, and an unknown or empty name gives 0.
        /// </summary>
        public int GetNumberOfStructuresWithIdenticalName(string structureName)
        {
            if (string.IsNullOrEmpty(structureName))
                return 0;

            string refName = structureName.ToUpper();
            Dictionary<string, int> allNames = this.GetUsedABAPStructureNames();
            if (allNames.ContainsKey(refName))
                return allNames[refName];

            return 0;
        }

        public bool ExistsObjectWithIdenticalName(string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
                return false;

            List<string> allNames = this.GetUsedObjectNames();

            return (allNames.Contains(objectName.ToUpper()));
        }

        /// <summary>
        /// Compares with ==, so "Orders" and "ORDERS" count as different table names here.
        /// </summary>
        public int GetNumberOfWithIdenticalTableName(string name)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(name))
                this.Tables.ForEach(t => count += t.Name == name ? 1 : 0);

            return count;
        }

        public int GetNumberOfWithIdenticalFunctionName(string name)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(name))
                this.Functions.ForEach(f => count += f.Name == name ? 1 : 0);

            return count;
        }

        /// <summary>
        /// XtractQL definitions are matched on MethodName rather than on a Name member.
        /// </summary>
        public int GetNumberOfWithIdenticalXtractQLName(string name)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(name))
                this.XtractQLs.ForEach(x => count += x.MethodName == name ? 1 : 0);

            return count;
        }

        #endregion
    }
}
