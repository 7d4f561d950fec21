#region Using Directives

using System;
using System.Collections.Generic;


#endregion

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Table and Function Definitions. This is the common datastructure
    /// of ERPConnect Services and serializes the Extraction datamanagemnt file or
    /// XtractQL data model.
    /// </summary>
    public class Definitions
    {
        #region Private Members

        /// <summary>
        /// Both caches are built on first request from the lists as they are then. Later list
        /// changes reach them only through the Update methods.
        /// </summary>
        private Dictionary<string, int> _abapStructureNames;
        private List<string> _objectNames;

        #endregion

        #region Public Members

        public List<TableDefinition> Tables = new List<TableDefinition>();
        public List<FunctionDefinition> Functions = new List<FunctionDefinition>();
        public List<XtractQLDefinition> XtractQLs = new List<XtractQLDefinition>();

        #endregion


        /// <summary>
        /// Return the ABAP structure names of tables and functions in this <see cref="Definitions"/> instance.
        /// The returned <see cref="Dictionary{TKey,TValue}"/> has the names as keys and the number of structures
        /// with the same name as values.
        /// </summary>
        public Dictionary<string, int> GetUsedABAPStructureNames()
        {
            // Names are counted, not just collected: a structure name used by two tables maps to
            // 2.
            if (_abapStructureNames == null)
            {
                _abapStructureNames = new Dictionary<string, int>();

                Tables.ForEach(
                    delegate(TableDefinition param) { UpdateABAPStructureNames(param.GetUsedABAPStructureNames()); });
                Functions.ForEach(
                    delegate(FunctionDefinition param)
                        { UpdateABAPStructureNames(param.GetUsedABAPStructureNames()); });
            }
            return _abapStructureNames;
        }

        /// <summary>
        /// Return the names of objects used by XtractQL, functions and tables in this <see cref="Definitions"/> instance.
        /// The returned <see cref="List{T}"/> has the uppercase names. No duplicated entries.
        /// </summary>
        public List<string> GetUsedObjectNames()
        {
            if (_objectNames == null)
            {
                _objectNames = new List<string>();

                Tables.ForEach(delegate(TableDefinition param) { UpdateObjectNames(param.GetUsedObjectNames()); });
                Functions.ForEach(
                    delegate(FunctionDefinition param) { UpdateObjectNames(param.GetUsedObjectNames()); });
                XtractQLs.ForEach(delegate(XtractQLDefinition param) { UpdateObjectNames(param.GetUsedObjectNames()); });
            }
            return _objectNames;
        }

        /// <summary>
        /// Add new entries to the list of already used object names. Entries will be converted to uppercase.
        /// </summary>
        /// <param name="objectNames">new entries</param>
        public void UpdateObjectNames(List<string> objectNames)
        {
            // If Update runs before the matching Get, the cache is first built from the lists,
            // so the added names join the existing ones.
            if (_objectNames == null)
            {
                GetUsedObjectNames();
            }

            foreach (string objectName in objectNames)
            {
                // Names are stored uppercase, so "mara" and "MARA" are one entry. List.Contains
                // makes each addition a linear search.
                string name = objectName.ToUpper();
                if (!_objectNames.Contains(name))
                {
                    _objectNames.Add(name);
                }
            }
        }

        /// <summary>
        /// Updates the list of already used identifiers for ABAP structures by adding the
        /// provided names.
        /// </summary>
        /// <param name="structureNames">new entries</param>
        public void UpdateABAPStructureNames(List<string> structureNames)
        {
            if (_abapStructureNames == null)
            {
                GetUsedABAPStructureNames();
            }

            foreach (string structureName in structureNames)
            {
                string name = structureName.ToUpper();
                // Each occurrence counts, so adding "A" and "a" yields A=2.
                if (_abapStructureNames.ContainsKey(name))
                {
                    _abapStructureNames[name]++;
                }
                else
                {
                    _abapStructureNames.Add(name, 1);
                }
            }
        }

        /// <summary>
        /// Returns the number of ABAP structures with given <paramref name="structureName"/>. 
        /// </summary>
        /// <param name="structureName">name of the ABAP structure</param>
        /// <returns>how often was the same name added with <see cref="UpdateABAPStructureNames"/>,</returns>
        public int GetNumberOfStructuresWithIdenticalName(string structureName)
        {
            int count = 0;
            // Null or empty names count as zero rather than being looked up.
            if (string.IsNullOrEmpty(structureName))
            {
                return count;
            }

            string name = structureName.ToUpper();
            Dictionary<string, int> sNames = GetUsedABAPStructureNames();
            if (sNames.ContainsKey(name))
            {
                count = sNames[name];
            }
            return count;
        }

        /// <summary>
        /// Tells if an name is already used an other object. 
        /// </summary>
        /// <param name="objectName">name of the checked object.</param>
        /// <returns>true if the there is already an other object with the same name.</returns>
        public bool ExistsObjectWithIdenticalName(string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return false;
            }

            // The comparison is case-insensitive because stored names are uppercase.
            return GetUsedObjectNames().Contains(objectName.ToUpper());
        }

        public int GetNumberOfWithIdenticalTableName(string name)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(name))
            {
                // This comparison is case-sensitive, unlike the cached lookups, so "Mara" and
                // "MARA" count separately.
                Tables.ForEach(delegate(TableDefinition t) { count += t.Name == name ? 1 : 0; });
            }
            return count;
        }

        public int GetNumberOfWithIdenticalFunctionName(string name)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(name))
            {
                Functions.ForEach(delegate(FunctionDefinition f) { count += f.Name == name ? 1 : 0; });
            }
            return count;
        }

        public int GetNumberOfWithIdenticalXtractQLName(string name)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(name))
            {
                // XtractQL definitions are compared by MethodName.
                XtractQLs.ForEach(delegate(XtractQLDefinition x) { count += x.MethodName == name ? 1 : 0; });
            }
            return count;
        }
    }
}
