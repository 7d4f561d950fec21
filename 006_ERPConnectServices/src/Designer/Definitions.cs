/*
 * Collects the table, function and XtractQL definitions of one design and answers name-clash
 * questions about them. Structure names are counted with repeats and object names are kept once
 * each, both uppercased, in caches built on first request. The Update methods add more names to
 * those caches. Changes made to the three lists after a cache exists are not reflected in it.
 */
using System;
using System.Collections.Generic;

namespace ERPConnectServices.Designer
{
  public class Definitions
  {
    #region Class fields

    private Dictionary<string, int> _abapStructureNames = null;
    private List<string> _objectNames = null;

    public List<TableDefinition> Tables = new List<TableDefinition>();
    public List<FunctionDefinition> Functions = new List<FunctionDefinition>();
    public List<XtractQLDefinition> XtractQLs = new List<XtractQLDefinition>();

    #endregion Class fields
    #region Operations

    public Dictionary<string, int> GetUsedABAPStructureNames()
    {
      // The cache is assigned before the loops, so the Update calls inside them find it non-null
      // and do not rebuild it recursively.
      if( this._abapStructureNames == null ) {
        this._abapStructureNames = new Dictionary<string, int>();
        this.Tables.ForEach(t => this.UpdateABAPStructureNames(t.GetUsedABAPStructureNames()));
        this.Functions.ForEach(f => this.UpdateABAPStructureNames(f.GetUsedABAPStructureNames()));
      }

      return this._abapStructureNames;
    }

    public List<string> GetUsedObjectNames()
    {
      if( this._objectNames == null ) {
        this._objectNames = new List<string>();
        this.Tables.ForEach(t => this.UpdateObjectNames(t.GetUsedObjectNames()));
        this.Functions.ForEach(f => this.UpdateObjectNames(f.GetUsedObjectNames()));
        this.XtractQLs.ForEach(x => this.UpdateObjectNames(x.GetUsedObjectNames()));
      }

      return this._objectNames;
    }

    public void UpdateObjectNames(List<string> objectNames)
    {
      // Calling this before GetUsedObjectNames first fills the cache from the definitions.
      if( this._objectNames == null ) this.GetUsedObjectNames();

      string upName;
      foreach( string name in objectNames ) {
        upName = name.ToUpper();
        if( !this._objectNames.Contains(upName) ) this._objectNames.Add(upName);
      }
    }

    public void UpdateABAPStructureNames(List<string> structureNames)
    {
      if( this._abapStructureNames == null ) this.GetUsedABAPStructureNames();

      string upName;
      foreach( string name in structureNames ) {
        upName = name.ToUpper();
        // Counts each occurrence, so a structure used by two definitions maps to 2.
        if( this._abapStructureNames.ContainsKey(upName) )
          this._abapStructureNames[upName] = this._abapStructureNames[upName] + 1;
        else
          this._abapStructureNames.Add(upName, 1);
      }
    }

    /// <summary>
    /// The lookup ignores case because both sides are uppercased; a null or empty name gives 0.
    /// </summary>
    public int GetNumberOfStructuresWithIdenticalName(string structureName)
    {
      if( string.IsNullOrEmpty(structureName) ) return 0;
      string upSN = structureName.ToUpper();
      Dictionary<string, int> sds = this.GetUsedABAPStructureNames();
      if( sds.ContainsKey(upSN) ) return sds[upSN];
      else return 0;
    }

    public bool ExistsObjectWithIdenticalName(string objectName)
    {
      if( string.IsNullOrEmpty(objectName) ) return false;
      List<string> names = this.GetUsedObjectNames();
      return names.Contains(objectName.ToUpper());
    }

    /// <summary>
    /// Unlike the cached lookups, these counts compare names exactly, so case matters.
    /// </summary>
    public int GetNumberOfWithIdenticalTableName(string name)
    {
      int count = 0;
      if( !string.IsNullOrEmpty(name) )
        this.Tables.ForEach((t) => { count += t.Name == name ? 1 : 0; });
      return count;
    }

    public int GetNumberOfWithIdenticalFunctionName(string name)
    {
      int count = 0;
      if( !string.IsNullOrEmpty(name) )
        this.Functions.ForEach((f) => { count += f.Name == name ? 1 : 0; });
      return count;
    }

    public int GetNumberOfWithIdenticalXtractQLName(string name)
    {
      int count = 0;
      if( !string.IsNullOrEmpty(name) )
        this.XtractQLs.ForEach((x) => { count += x.MethodName == name ? 1 : 0; });
      return count;
    }

    #endregion
  }
}
