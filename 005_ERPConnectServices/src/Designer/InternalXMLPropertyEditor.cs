/*
 * Opens a modal editor on an element's definition text and writes the result back into the model.
 * EditValue chooses the dialog by element type. An XtractQL element gets the statement dialog,
 * then the parameter dialog if the statement has parameters. A function or table element gets its
 * dialog bound to the store's connection. A cancelled dialog, or a missing editor service, element
 * or connection, returns the incoming value and leaves the model untouched. Only when every dialog
 * succeeds are the definition and the name written together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ERPConnect;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Modal editor for the definition (InternalXML) of a function, table or XtractQL statement:
    /// opens the element's dialog on the stored definition (the function and table dialogs against
    /// the model's SAP connection) and stores the dialog's definition. The property is read-only
    /// in the grid, so the editor writes it (and the element's name) itself, in a transaction of
    /// the element's store.
    /// </summary>
    internal class InternalXMLPropertyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Returns the new definition text on success and the incoming value on every early exit,
        /// so the grid sees a change only when the model was written.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // Without a Windows Forms editor service no dialog can be shown, and an instance that
            // is not a model element has no store to write to; both cases fall back to the old
            // value.
            IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            ModelElement element = context.Instance as ModelElement;
            if (editorService == null || element == null)
            {
                return value;
            }

            // Takes the first model found in the store; only its ReuseClasses setting is used,
            // passed on to the function and table dialogs.
            ECSModel model = element.Store.ElementDirectory.FindElements<ECSModel>()[0];
            string xml = value as string;
            string name;

            if (element is XtractQL)
            {
                // The statement dialog gives the definition its name, method name and statement,
                // then the statement's @parameters, if it has any, get their values.
                XtractQLDefinition definition = string.IsNullOrEmpty(xml) ? new XtractQLDefinition(((XtractQL)element).Name, ((XtractQL)element).Name, "Public", string.Empty, string.Empty) : XtractQLDefinition.Create(xml);
                // The stored statement is decoded before it is shown. The statement dialog edits
                // this same definition object, so Name, MethodName and Statement already hold the
                // new values when it returns OK.
                definition.Statement = DesignHelper.DecodeXml(definition.Statement);
                using (XtractQLDialog dialog = new XtractQLDialog(element.Store, element.Id) { XtractQLDefinition = definition })
                {
                    if (editorService.ShowDialog(dialog) != DialogResult.OK)
                    {
                        return value;
                    }
                }

                // Parameters are derived from the edited statement and take their values from the
                // previously stored values, so a changed statement yields a matching parameter
                // list.
                List<XtractQLParameter> parameters = XtractQLHelper.GetParametersWithValues(definition.Statement, DesignHelper.DecodeXml(definition.ParameterValues));
                if (parameters.Count > 0)
                {
                    using (XtractQLParameterDialog dialog = new XtractQLParameterDialog(parameters))
                    {
                        if (editorService.ShowDialog(dialog) != DialogResult.OK)
                        {
                            return value;
                        }
                    }
                }

                // Values are read back from the same list that was handed to the parameter dialog;
                // a statement without parameters stores the string built from an empty list.
                definition.ParameterValues = XtractQLHelper.GetParameterValuesAsString(parameters);
                xml = definition.ToXml();
                name = definition.Name;
            }
            else
            {
                // Function and table dialogs need a connection; if none is configured, the editor
                // returns without showing anything.
                R3Connection connection = DesignHelper.GetConnectionInstance(element.Store);
                if (connection == null)
                {
                    return value;
                }

                // Any element other than a Function reaches the table dialog here.
                if (element is Function)
                {
                    using (FunctionDialog dialog = new FunctionDialog(element.Store, element.Id, model.ReuseClasses) { Connection = connection, InternalXML = xml })
                    {
                        if (editorService.ShowDialog(dialog) != DialogResult.OK)
                        {
                            return value;
                        }

                        xml = dialog.InternalXML;
                        name = dialog.FunctionDefinition.Name;
                    }
                }
                else
                {
                    using (TableDialog dialog = new TableDialog(element.Store, element.Id, model.ReuseClasses) { Connection = connection, InternalXML = xml })
                    {
                        if (editorService.ShowDialog(dialog) != DialogResult.OK)
                        {
                            return value;
                        }

                        xml = dialog.InternalXML;
                        name = dialog.TableDefinition.Name;
                    }
                }
            }

            // Model properties can change only inside a store transaction; the definition and the
            // name are committed together in one transaction.
            using (Transaction transaction = element.Store.TransactionManager.BeginTransaction("Updating definition"))
            {
                if (element is Function)
                {
                    ((Function)element).InternalXML = xml;
                    ((Function)element).Name = name;
                }
                else if (element is Table)
                {
                    ((Table)element).InternalXML = xml;
                    ((Table)element).Name = name;
                }
                else
                {
                    ((XtractQL)element).InternalXML = xml;
                    ((XtractQL)element).Name = name;
                }
                transaction.Commit();
            }

            // The new text becomes the property value in the grid, matching what was just stored
            // on the element.
            return xml;
        }
    }
}
