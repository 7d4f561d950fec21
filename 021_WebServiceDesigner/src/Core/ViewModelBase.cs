using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// Base of the dialog view models: property change notification.
	/// </summary>
	internal abstract class ViewModelBase : NotifyableObject
	{
		/// <summary>
		/// Sets the field and raises PropertyChanged when the value differs.
		/// </summary>
		public virtual void SetProperty<T>(T value, ref T field, [CallerMemberName] string propertyName = null)
		{
			if (!EqualityComparer<T>.Default.Equals(field, value))
			{
				field = value;
				RaisePropertyChanged(propertyName);
			}
		}
	}
}
