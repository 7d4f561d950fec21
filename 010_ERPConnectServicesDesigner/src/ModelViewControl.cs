using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// The designer surface of an open .ecs document: lists the tables, functions and XtractQL
	/// statements of the model. Its binding sources are the selection sources of the document view.
	/// </summary>
	internal class ModelViewControl : UserControl
	{
		private readonly IServiceProvider _serviceProvider;
		private readonly Container _components = new Container();
		private readonly BindingSource _itemsSource = new BindingSource();
		private readonly ListBox _itemsList = new ListBox();

		public ModelViewControl(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
			_components.Add(_itemsSource);
			_itemsList.Dock = DockStyle.Fill;
			// Tables, functions and XtractQL statements each have a Name property of their own, so
			// each element is asked for its name; a DisplayMember would be read through one class's
			// property from all of them.
			_itemsList.FormattingEnabled = true;
			_itemsList.Format += (sender, e) => e.Value = TypeDescriptor.GetProperties(e.ListItem)["Name"].GetValue(e.ListItem);
			_itemsList.DataSource = _itemsSource;
			Controls.Add(_itemsList);
		}

		/// <summary>
		/// Gets the components that hold the view's binding sources.
		/// </summary>
		public IContainer Components
		{
			get { return _components; }
		}

		/// <summary>
		/// Shows the elements of the model.
		/// </summary>
		public void DataBind(ModelElement rootElement)
		{
			ECSModel model = rootElement as ECSModel;
			_itemsSource.DataSource = model == null
				? new object[0]
				: model.Tables.Cast<ModelElement>().Concat(model.Functions).Concat(model.XtractQLs).ToList();
		}
	}
}
