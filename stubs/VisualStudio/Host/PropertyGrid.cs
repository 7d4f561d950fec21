// The part of Visual Studio's property grid that the designer's editors use: a click on "..." of a
// property calls the property's UITypeEditor with the selected element as context and the grid's
// editor service, and the grid stores a changed value in a transaction of the element's store.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ERPConnectServices.Designer;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;

namespace VisualStudioHost
{
    public static class PropertyGrid
    {
        /// <summary>
        /// Opens the editor of one property of an element of the model, as a click on the
        /// property's "..." button does, then saves the model if the value changed. The element is the model itself for
        /// ConnectionString, otherwise the function, table or XtractQL statement of that name, or a
        /// new one, as the toolbox adds it, when no name is given.
        /// </summary>
        public static int Edit(string kind, string modelFile, string name)
        {
            Application.EnableVisualStyles();
            var store = new Store(typeof(CoreDesignSurfaceDomainModel), typeof(ECSDomainModel));
            ECSModel model = ECSSerializationHelper.Instance.LoadModel(store, modelFile, null, null, null);
            ModelElement element = model;
            if (kind != "ConnectionString")
            {
                element = model.Functions.Cast<ModelElement>().Concat(model.Tables).Concat(model.XtractQLs)
                    .FirstOrDefault(e => e.GetType().Name == kind && (string)TypeDescriptor.GetProperties(e)["Name"].GetValue(e) == name);
                if (element == null && name != null)
                {
                    Console.WriteLine("{0} {1} not found in the model", kind, name);
                    return 1;
                }
                if (element == null)
                {
                    using (Transaction transaction = store.TransactionManager.BeginTransaction("Add " + kind))
                    {
                        if (kind == "Function") model.Functions.Add((Function)(element = new Function(store)));
                        else if (kind == "Table") model.Tables.Add((Table)(element = new Table(store)));
                        else model.XtractQLs.Add((XtractQL)(element = new XtractQL(store)));
                        transaction.Commit();
                    }
                }
            }

            string property = kind == "ConnectionString" ? kind : "InternalXML";
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(element)[property];
            var editor = (UITypeEditor)descriptor.GetEditor(typeof(UITypeEditor));
            object before = descriptor.GetValue(element);
            object after = editor.EditValue(new Context(element, descriptor), new Context(element, descriptor), before);
            if (!descriptor.IsReadOnly && !Equals(after, before))
            {
                using (Transaction transaction = store.TransactionManager.BeginTransaction("Set " + property))
                {
                    descriptor.SetValue(element, after);
                    transaction.Commit();
                }
            }

            after = descriptor.GetValue(element);
            if (Equals(after, before))
            {
                Console.WriteLine("{0}: unchanged", property);
                return 1;
            }
            Console.WriteLine("{0}: changed", property);
            Console.WriteLine(after);
            var result = new SerializationResult();
            ECSSerializationHelper.Instance.SaveModel(result, model, modelFile, Encoding.UTF8, false);
            Console.WriteLine("saved {0}", modelFile);
            return 0;
        }

        /// <summary>The grid's context of the edited property and its editor service.</summary>
        private class Context : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public Context(object instance, PropertyDescriptor descriptor)
            {
                Instance = instance;
                PropertyDescriptor = descriptor;
            }

            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
            public void DropDownControl(Control control) { }
            public void CloseDropDown() { }
        }
    }
}
