/*
 * Declares the element classes of a domain model, built on the Visual Studio modeling SDK, for
 * describing XtractQL configurations. The classes cover tables, operations, properties,
 * parameters, statements, columns, variable groups and variables, QueryWithX, Datasym entries,
 * functions and output groups and types, plus four relationship classes declared with empty
 * bodies. Every domain property is a thin pass-through: its getter reads the element's value from
 * the modeling store with GetValue and casts it, and its setter writes back with SetValue, each
 * keyed by a domain property id. All state therefore lives in the store rather than in fields.
 * Attributes bind every class to ConfigurationDiagram and ConfigurationEditorFactory and draw
 * display names and descriptions from ConfigurationDomainModelResx. The Signs enumeration supplies
 * the type and the default of Datasym.Sign.
 */
namespace ERPConnectServices.XtractQL {
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.TextTemplating.VSHost;
    using XtractQLUI;
    using DslDesign = global::Microsoft.VisualStudio.Modeling.Design;
    
    
    /// <summary>
    /// Two-member enumeration used as the type of Datasym.Sign; the store holds one of these
    /// members as that property's value.
    /// </summary>
    public enum Signs {
        
        /// <summary>
        /// Named by the DefaultValue attribute on Datasym.Sign as that property's default.
        /// </summary>
        I,
        
        E,
    }
    
    /// <summary>
    /// DomainClass Table
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Table.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Table.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Table : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Table_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Table.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Table.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DefaultValue("")]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("f981f67f-1633-4657-b3e7-a97e66f4bebc"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // No backing field exists; each read goes to the store, so two reads may differ if the
            // element changed in between.
            get {
                // GetValue returns object, and the cast turns it back into string; a null held in
                // the store comes back as null, and a non-string value would throw
                // InvalidCastException here.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // Every domain property setter in these classes follows this pattern: it forwards the
            // value to the store, which records the change for the element.
            set {
                // In the modeling SDK a change to the store must be made inside an open
                // transaction, so callers set Name within one; outside a transaction the store
                // refuses the write with an exception.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass Operation
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Operation.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Operation.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Operation : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty IsStatic
        /// </summary>
        /// <summary>
        /// Help Text for Operation_IsStatic
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Operation.IsStatic.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Operation.IsStatic.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DefaultValue("false")]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("31c8f342-e910-44c6-a1ef-c402b8e750cb"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsStatic {
            // IsStatic is one of two bool-typed properties among the model's element classes, the
            // other being Property.IsStatic; Parameter.IsByReference follows the same pattern.
            get {
                // Unboxes the stored object to bool; this succeeds only when a boxed bool is
                // stored under IsStaticDomainPropertyId, and any other type throws
                // InvalidCastException.
                return ((bool)(this.GetValue(IsStaticDomainPropertyId)));
            }
            // The setter boxes the bool into the store, so the getter's unbox always finds the
            // type it expects when values arrive through this property.
            set {
                // The DefaultValue attribute above gives this property's default as the text
                // "false", which is the value a freshly created Operation shows for IsStatic.
                this.SetValue(IsStaticDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Operation_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Operation.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Operation.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("2be0305e-4729-408a-8de0-ad1fb7ab3f9f"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // Operation.Name has no DefaultValue attribute, unlike Table.Name, so a new Operation
            // starts with whatever the store supplies for an unset string.
            get {
                // Same key name as Table.Name, but each class reads through its own
                // NameDomainPropertyId, so the two Name values stay separate.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // Writes pass straight to the store; any validation of operation names has to happen
            // in the code that calls this setter.
            set {
                // A write goes through SetValue, so it is subject to the store's transaction
                // requirement described for Table.Name.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass AppConfigEntry
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.AppConfigEntry.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.AppConfigEntry.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class AppConfigEntry : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Key
        /// </summary>
        /// <summary>
        /// Help Text for AppConfigEntry_Key
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.AppConfigEntry.Key.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.AppConfigEntry.Key.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("13cb1194-b690-42f8-bd5e-6f0ddef7f477"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Key {
            // AppConfigEntry stores a key and a value side by side; each is read independently, so
            // nothing here keeps them consistent with each other.
            get {
                // Cast from the stored object to string; an entry whose Key was never set returns
                // the store's initial value for it.
                return ((string)(this.GetValue(KeyDomainPropertyId)));
            }
            // Key has no DefaultValue attribute, so the setter is the only route, among the
            // members shown, that gives it content.
            set {
                // Stores the key text as given; duplicate keys across several AppConfigEntry
                // elements are not checked by this setter.
                this.SetValue(KeyDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Value
        /// </summary>
        /// <summary>
        /// Help Text for AppConfigEntry_Value
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.AppConfigEntry.Value.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.AppConfigEntry.Value.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("21fb0548-90be-4db4-bee0-22ed2c9e679c"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Value {
            // Value is read under its own id, ValueDomainPropertyId, distinct from
            // KeyDomainPropertyId.
            get {
                // The cast assumes a string is stored; the setter below only accepts strings, so
                // the two match.
                return ((string)(this.GetValue(ValueDomainPropertyId)));
            }
            // Paired with Key in the same element; setting Value alone leaves Key untouched.
            set {
                // Any string, including null or empty text, is passed to the store unchanged.
                this.SetValue(ValueDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass Parameter
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Parameter.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Parameter.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Parameter : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty IsByReference
        /// </summary>
        /// <summary>
        /// Help Text for Parameter_IsByReference
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Parameter.IsByReference.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Parameter.IsByReference.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DefaultValue("false")]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("2ebe383c-84cf-4276-b045-d14801137799"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsByReference {
            // Parameter carries a by-reference flag next to its name; the flag is a plain bool in
            // the store.
            get {
                // Unboxing to bool; the declared default, the text "false", makes an unset
                // parameter read as not by reference.
                return ((bool)(this.GetValue(IsByReferenceDomainPropertyId)));
            }
            // The setter takes a bool, so only true or false can be stored through this path.
            set {
                // Boxed into the store under IsByReferenceDomainPropertyId; the getter above
                // unboxes the same key.
                this.SetValue(IsByReferenceDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Parameter_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Parameter.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Parameter.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("9ef7c251-52a1-407e-8a4c-ddde178369c3"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // Parameter.Name is a separate store value from Parameter.IsByReference, so renaming a
            // parameter does not touch its flag.
            get {
                // Returns the stored name after a string cast; no trimming or case change is
                // applied on the way out.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // No DefaultValue is declared for this Name, so its initial value is the store's
            // default for a string property.
            set {
                // Writes the name exactly as passed; uniqueness among parameters is not enforced
                // here.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass Property
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Property.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Property.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Property : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty IsStatic
        /// </summary>
        /// <summary>
        /// Help Text for Property_IsStatic
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Property.IsStatic.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Property.IsStatic.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DefaultValue("false")]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("5d8dfc03-b22b-48b3-9a90-58b3ec75d141"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsStatic {
            // Property mirrors Operation's shape: a bool IsStatic and a string Name, each held
            // under its own id in the Property class.
            get {
                // Unboxes to bool under this class's IsStaticDomainPropertyId; a non-bool value in
                // the store would make this cast throw.
                return ((bool)(this.GetValue(IsStaticDomainPropertyId)));
            }
            // The setter's bool parameter keeps the stored type consistent with the unbox in the
            // getter.
            set {
                // Defaults to "false" by the attribute above, matching Operation.IsStatic.
                this.SetValue(IsStaticDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Property_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Property.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Property.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("27a96e99-a90c-4788-ae95-40b58b1b7154"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // Property.Name shares only its name and pattern with the other Name properties; the
            // value lives under Property's own id.
            get {
                // String cast of the stored object; a null stored value is returned as null.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // Setting Name writes only this element's name; elements linked through the
            // relationship classes are not updated by this setter.
            set {
                // A SetValue call, so the write needs an open store transaction like every other
                // setter in this model.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass ParameterDrivenClass
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.ParameterDrivenClass.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.ParameterDrivenClass.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class ParameterDrivenClass : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty IsDerivedFromEntity
        /// </summary>
        /// <summary>
        /// Help Text for ParameterDrivenClass_IsDerivedFromEntitiy
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.ParameterDrivenClass.IsDerivedFromEntity.DisplayName" +
            "", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.ParameterDrivenClass.IsDerivedFromEntity.Description" +
            "", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("7d60e899-3201-4b95-baf2-f9e74f9fed59"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string IsDerivedFromEntity {
            // IsDerivedFromEntity is typed as string, so its getter returns text and callers must
            // interpret that text themselves.
            get {
                // Cast to string, not bool; the store holds whatever text was last set under
                // IsDerivedFromEntityDomainPropertyId.
                return ((string)(this.GetValue(IsDerivedFromEntityDomainPropertyId)));
            }
            // No DefaultValue attribute is declared here, unlike the bool-typed flags, so its
            // initial value is the store's default for a string.
            set {
                // Accepts any string, including empty text; no conversion to or from a bool
                // happens.
                this.SetValue(IsDerivedFromEntityDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for ParameterDrivenClass_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.ParameterDrivenClass.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.ParameterDrivenClass.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("2c97f04d-f132-4c86-87d3-f942f274a5ad"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // ParameterDrivenClass.Name is independent of IsDerivedFromEntity; both are separate
            // keys in the same element.
            get {
                // Returns the stored name cast to string.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // The setter stores the value unchanged under ParameterDrivenClass's
            // NameDomainPropertyId.
            set {
                // Like every setter here, this requires an open transaction on the store.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass XQLStatement
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.XQLStatement.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.XQLStatement.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class XQLStatement : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for XQLStatement_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.XQLStatement.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.XQLStatement.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("c76107d1-50f9-4404-a083-78a602a9c2d4"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // XQLStatement pairs a Name with the Query text; the two are read independently from
            // the store.
            get {
                // String cast of the stored name; only the Query property below carries an editor
                // attribute, so Name is edited as plain text.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // Name has no DefaultValue attribute and no custom editor.
            set {
                // Writes the name to the store without touching the Query text.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Query
        /// </summary>
        /// <summary>
        /// Help Text for XQLStatement_Query
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.XQLStatement.Query.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.XQLStatement.Query.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::EditorAttribute(typeof(global::XtractQLUI.XtractQLToolsUITypeEditor), typeof(UITypeEditor))]
        [Microsoft.VisualStudio.Modeling.Design.NotifyRelatedElements()]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.Design.CustomStoragePersistence()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("e5c4411a-0d97-4e40-a964-e557e51c3ad1"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Query {
            // Query carries extra attributes the other properties lack: EditorAttribute names
            // XtractQLToolsUITypeEditor as its UITypeEditor, so editing in a property grid opens
            // that editor instead of a text box. NotifyRelatedElements and
            // CustomStoragePersistence are also set on it.
            get {
                // Still a plain store read cast to string; the special attributes affect how the
                // value is edited and handled, not how this getter obtains it.
                return ((string)(this.GetValue(QueryDomainPropertyId)));
            }
            // Whatever text the editor produces reaches the store through this setter.
            set {
                // The full statement text is stored as one string under QueryDomainPropertyId; no
                // parsing happens here.
                this.SetValue(QueryDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass Column
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Column.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Column.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Column : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Column_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Column.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Column.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("621757aa-5ea6-4ae6-9ee6-420c39f35654"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // Column holds only a name; its getter reads it from the store like every other Name.
            get {
                // Returns the stored column name cast to string; null when the store holds null.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // No DefaultValue is declared for Column.Name.
            set {
                // Stores the name as given; case and duplicates are left to callers.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass VariableGroup
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.VariableGroup.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.VariableGroup.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class VariableGroup : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for VariableGroup_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.VariableGroup.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.VariableGroup.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DefaultValue("")]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("0a29d5b7-b944-4636-99c3-acb3be09872e"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // VariableGroup.Name declares a DefaultValue, like Table.Name and Function.Name, so
            // new groups start from that declared value.
            get {
                // String cast of the group name from the store.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // The setter replaces the group's name only; Variable elements keep their own Name
            // values.
            set {
                // Goes through SetValue, so an open store transaction is needed.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass Variable
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Variable.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Variable.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Variable : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Variable_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Variable.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Variable.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("774cbddd-5355-4e9b-8a92-340072802e4e"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // Variable.Name has no DefaultValue attribute, unlike VariableGroup.Name.
            get {
                // Reads the variable's name from the store and casts it to string.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // Any string is accepted; the setter applies no format rules.
            set {
                // Stored under Variable's own NameDomainPropertyId key.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass QueryWithX
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.QueryWithX.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.QueryWithX.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class QueryWithX : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Filter_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.QueryWithX.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.QueryWithX.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("b5f66731-917d-4c54-8155-8ffe32e150aa"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // QueryWithX exposes a single Name property read from the store.
            get {
                // String cast of the stored name; null comes back unchanged.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // Setting the name affects only this QueryWithX element.
            set {
                // A SetValue write, needing the same open transaction as the other setters.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass Datasym
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Datasym.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Datasym.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Datasym : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Sign
        /// </summary>
        /// <summary>
        /// Help Text for Range_Sign
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.Sign.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.Sign.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DefaultValue(XtractQL.Signs.I)]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("0fd5d6be-0759-472f-8577-23f9cf91f349"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::ERPConnectServices.XtractQL.Signs Sign {
            // Reads the stored value and casts it to the Signs enumeration; a Datasym whose Sign
            // was never set reads as I, the declared default.
            get {
                // The cast requires a boxed Signs value in the store; a boxed value of any other
                // type throws InvalidCastException.
                return ((global::ERPConnectServices.XtractQL.Signs)(this.GetValue(SignDomainPropertyId)));
            }
            // The setter's Signs parameter keeps the stored type matching the cast in the getter.
            set {
                // Boxes the enumeration value into the store under SignDomainPropertyId.
                this.SetValue(SignDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty LowerValue
        /// </summary>
        /// <summary>
        /// Help Text for Range_LowerValue
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.LowerValue.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.LowerValue.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("cc400114-26e9-40b7-b6d4-ffb9a09f49fc"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LowerValue {
            // LowerValue is plain text; no parsing or comparison with UpperValue happens in these
            // accessors.
            get {
                // Returns the stored lower bound cast to string.
                return ((string)(this.GetValue(LowerValueDomainPropertyId)));
            }
            // Setting LowerValue does not check it against UpperValue; any ordering between the
            // two is up to callers.
            set {
                // Stored unchanged under LowerValueDomainPropertyId.
                this.SetValue(LowerValueDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Range_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("1670723c-373e-4786-8106-79e463ab6fd1"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // Datasym.Name is one of five properties on this class, each under its own id.
            get {
                // String cast of the stored name.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // No DefaultValue attribute is declared for this Name.
            set {
                // Writes the name without touching Sign, Option or either bound.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Option
        /// </summary>
        /// <summary>
        /// Help Text for Range_Option
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.Option.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.Option.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("0b2ff0d4-b7ee-43eb-968d-952a4be611cb"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Option {
            // Option is stored as free text, not as an enumeration, so the store accepts any
            // string for it.
            get {
                // Returns whatever option text was last stored, cast to string.
                return ((string)(this.GetValue(OptionDomainPropertyId)));
            }
            // No check restricts Option to a fixed set of values in this setter.
            set {
                // Stored under OptionDomainPropertyId as given.
                this.SetValue(OptionDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty UpperValue
        /// </summary>
        /// <summary>
        /// Help Text for Range_UpperValue
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.UpperValue.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Datasym.UpperValue.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("3f811254-e37c-4015-8059-25dd007a6034"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UpperValue {
            // UpperValue is the text counterpart of LowerValue, held under its own id.
            get {
                // Returns the stored upper bound cast to string; it is null when the store holds
                // null.
                return ((string)(this.GetValue(UpperValueDomainPropertyId)));
            }
            // Accepts any string, including empty text.
            set {
                // Stored unchanged; no comparison with LowerValue is made.
                this.SetValue(UpperValueDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass Function
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Function.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Function.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class Function : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty DestinationSAP
        /// </summary>
        /// <summary>
        /// Help Text for Function_DestinationSAP
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Function.DestinationSAP.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Function.DestinationSAP.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("9a0abfa4-67f1-4c49-9008-c8131c2022a4"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string DestinationSAP {
            // DestinationSAP is a string read from the store with no DefaultValue declared for it.
            get {
                // Casts the stored destination text back to string.
                return ((string)(this.GetValue(DestinationSAPDomainPropertyId)));
            }
            // Setting the destination leaves the function's Name unchanged.
            set {
                // Stored as given under DestinationSAPDomainPropertyId.
                this.SetValue(DestinationSAPDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for Function_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Function.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.Function.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DefaultValue("")]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("038b5358-a453-4d89-a442-dc826d80dae3"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // Function.Name declares a DefaultValue, so a new Function starts from that declared
            // value rather than an unset one.
            get {
                // String cast of the stored function name.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // The setter writes the name without any lookup or validation against a remote system.
            set {
                // Needs an open store transaction, like every SetValue call in this model.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass IntoOutputGroup
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.IntoOutputGroup.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.IntoOutputGroup.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class IntoOutputGroup : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for IntoOutputGroup_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.IntoOutputGroup.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.IntoOutputGroup.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("92a843ff-7f27-4e22-8097-26a72b97d1cb"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // IntoOutputGroup holds a single name under its own id.
            get {
                // Returns the group name cast to string.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // No DefaultValue is declared, so the initial value is the store's default for a
            // string.
            set {
                // Stores the group name as given.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// DomainClass IntoOutputType
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.IntoOutputType.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.IntoOutputType.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateCompartment(typeof(Microsoft.VisualStudio.Modeling.Diagrams.DefaultCompartment))]
    internal partial class IntoOutputType : Microsoft.VisualStudio.Modeling.ModelElement {
        
        /// <summary>
        /// DomainProperty Name
        /// </summary>
        /// <summary>
        /// Help Text for IntoOutputType_Name
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.IntoOutputType.Name.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.IntoOutputType.Name.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("344a43fa-148b-4c2e-9bd0-91f38cc0011e"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            // IntoOutputType has both a Name and a SubType, read independently.
            get {
                // Returns the type's name cast to string.
                return ((string)(this.GetValue(NameDomainPropertyId)));
            }
            // Setting Name leaves SubType as it was.
            set {
                // Stored under IntoOutputType's NameDomainPropertyId.
                this.SetValue(NameDomainPropertyId, value);
            }
        }
        
        /// <summary>
        /// DomainProperty SubType
        /// </summary>
        /// <summary>
        /// Help Text for IntoOutputType_SubType
        /// </summary>
        [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.IntoOutputType.SubType.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [DslDesign::DescriptionResource("ERPConnectServices.XtractQL/ConfigurationDomainModel.IntoOutputType.SubType.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
        [Microsoft.VisualStudio.Modeling.Design.DelayToDisplay()]
        [Microsoft.VisualStudio.Modeling.DomainObjectId("b08c30f2-f4e7-4c20-9f16-bdd218ebf7e7"), global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SubType {
            // SubType is free text, held separately from Name.
            get {
                // String cast of the stored sub-type text.
                return ((string)(this.GetValue(SubTypeDomainPropertyId)));
            }
            // No DefaultValue attribute is declared for SubType.
            set {
                // Stored unchanged under SubTypeDomainPropertyId.
                this.SetValue(SubTypeDomainPropertyId, value);
            }
        }
    }
    
    /// <summary>
    /// RelationshipDomainClass Belongs
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Belongs.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Belongs.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Serializable()]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateRelatedElements(Microsoft.VisualStudio.Modeling.Diagrams.PopulateDirections.Source)]
    [Microsoft.VisualStudio.Modeling.Diagrams.CanPopulateRelatedElements(Microsoft.VisualStudio.Modeling.Diagrams.PopulateDirections.Target)]
    internal partial class Belongs : Microsoft.VisualStudio.Modeling.ModelElement {
    }
    
    /// <summary>
    /// RelationshipDomainClass Contains
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Contains.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Contains.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Serializable()]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    internal partial class Contains : Microsoft.VisualStudio.Modeling.ModelElement {
    }
    
    /// <summary>
    /// RelationshipDomainClass Driven
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Driven.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Driven.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Serializable()]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    internal partial class Driven : Microsoft.VisualStudio.Modeling.ModelElement {
    }
    
    /// <summary>
    /// RelationshipDomainClass Into
    /// </summary>
    [DslDesign::DisplayNameResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Into.DisplayName", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DescriptionResource("ERPConnectServices.XtractQL.ConfigurationDomainModel.Into.Description", typeof(global::ERPConnectServices.XtractQL.ConfigurationDomainModelResx))]
    [DslDesign::DefaultClassDiagramElementAttribute(typeof(global::ERPConnectServices.XtractQL.ConfigurationDiagram))]
    [DslDesign::SuppressDefaultEditor(typeof(global::ERPConnectServices.XtractQL.ConfigurationEditorFactory))]
    [DslDesign::EditorVisibility(EditorVisibility.None)]
    [Serializable()]
    [Microsoft.VisualStudio.Modeling.ModelElementVersionRange("0.9.0.0")]
    internal partial class Into : Microsoft.VisualStudio.Modeling.ModelElement {
    }
}
