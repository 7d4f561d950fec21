namespace VSLangProj
{
    /// <summary>Represents a reference to a component that is external to the project.</summary>
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("35D6FB50-35B6-4C81-B91C-3930B0D95386"), System.Runtime.InteropServices.TypeIdentifier]
    public interface Reference
    {
        /// <summary>
        /// A _VtblGap method holds the slots of the members that are not used here (DTE,
        /// Collection and ContainingProject), so each method below keeps its COM slot.
        /// </summary>
        void _VtblGap1_3();
        /// <summary>Removes the <see cref="T:VSLangProj.Reference" /> object from the references collection.</summary>
        [System.Runtime.InteropServices.DispId(4)]
        void Remove();
        /// <summary>Gets the name of the reference. Read-only.</summary>
        /// <returns>A <see cref="T:System.String" /> object that evaluates to the name of the reference. Read-only.</returns>
        [System.Runtime.InteropServices.DispId(5)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Name { get; }
    }
    /// <summary>Represents a collection of <see cref="T:VSLangProj.Reference" /> objects.</summary>
    [System.Runtime.InteropServices.ComImport, System.Reflection.DefaultMember("Item"), System.Runtime.InteropServices.TypeIdentifier, System.Runtime.InteropServices.Guid("B8758EE4-0553-4BC9-8432-440449D35C14")]
    public interface References : System.Collections.IEnumerable
    {
        /// <summary>
        /// The _VtblGap methods hold the slots of the members that are not used here (DTE,
        /// Parent, ContainingProject, Count and Item before the enumerator, Find after it), so
        /// each method keeps its COM slot.
        /// </summary>
        void _VtblGap1_5();

        /// <summary>
        /// DispId -4 is the standard COM DISPID_NEWENUM. The custom marshaler turns the returned
        /// IEnumVARIANT into a managed IEnumerator, so foreach over References works. The new
        /// modifier hides IEnumerable.GetEnumerator with this COM-visible slot, which comes before
        /// Add in the interface layout.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();
        void _VtblGap2_1();
        /// <summary>Adds a <see cref="T:VSLangProj.Reference" /> object to the <see cref="T:VSLangProj.References" /> collection.</summary>
        /// <returns>The newly added <see cref="T:VSLangProj.Reference" />.</returns>
        /// <param name="bstrPath">[]A string that represents the full path to the assembly that the reference will be created for.Any full path name.</param>
        [System.Runtime.InteropServices.DispId(6)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Reference Add([System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bstrPath);
    }
    /// <summary>Represents a project that contains references.</summary>
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("2CFB826F-F6BF-480D-A546-95A0381CC411"), System.Runtime.InteropServices.TypeIdentifier]
    public interface VSProject
    {
        /// <summary>Gets the <see cref="T:VSLangProj.References" /> collection for the project. Read-only.</summary>
        /// <returns>A <see cref="T:VSLangProj.References" /> collection. Read-only.</returns>
        [System.Runtime.InteropServices.DispId(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        VSLangProj.References References { get; }
    }

}
