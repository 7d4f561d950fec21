namespace VSLangProj
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;
  using System.Reflection;
  using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

  /// <summary>
  /// COM interop declaration; its GUID must match the COM interface, or casts fail.
  /// </summary>
  [ComImport()]
  [GuidAttribute("B8758EE4-0553-4BC9-8432-440449D35C14")]
  [DefaultMember("Item")]
  public interface References : System.Collections.IEnumerable
  {
#region Methods

	/// <summary>
	/// The _VtblGap methods hold the slots of the members that are not declared here (DTE, Parent,
	/// ContainingProject, Count and Item before the enumerator, Find after it), so each method
	/// keeps its COM slot.
	/// </summary>
	void _VtblGap1_5();

	/// <summary>
	/// The custom marshaler exposes the COM enumerator behind DispId -4 (DISPID_NEWENUM) as a .NET
	/// IEnumerator, so foreach over References works.
	/// </summary>
	[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DispId(-4)]
	new System.Collections.IEnumerator GetEnumerator();
	void _VtblGap2_1();
	
	/// <summary>
	/// Adds an assembly reference by file path; the path goes across as a BSTR.
	/// </summary>
	[return: MarshalAs(UnmanagedType.Interface)]
    [DispId(6)]
    Reference Add([MarshalAs(UnmanagedType.BStr)] [In()] string bstrPath);

#endregion
  }

  [ComImport()]
  [GuidAttribute("2CFB826F-F6BF-480D-A546-95A0381CC411")]
  public interface VSProject
  {
  #region Properties

    References References { [DispId(1)][return: MarshalAs(UnmanagedType.Interface)] get;}
  #endregion
  }

}
