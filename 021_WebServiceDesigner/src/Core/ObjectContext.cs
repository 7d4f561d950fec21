using System;
using System.Collections.Generic;
using WebServiceDesigner.Resources;

namespace WebServiceDesigner.Core {
	/// <summary>
	/// A static name-to-object store with nested scopes. It is one store for the whole process, not
	/// one per thread.
	/// </summary>
	internal class ObjectContext {
		/// <summary>
		/// The key used to assign the view model whether or not to export code suitable for the IDE.
		/// </summary>
		public const string GenerateCodeForVisualStudioExportKeyName = "GenerateCodeForVisualStudioExport";

		private static Stack<ObjectContext> _stack;

		private static ObjectContext _current;

		private Dictionary<string, object> _data;

		#region Constructor

		/// <summary>
		/// An ObjectContext is created through the static members,
		/// not on its own.
		/// </summary>
		private ObjectContext() {
			_data = new Dictionary<string, object>();
		}

		#endregion

		#region Instance Helpers

		private T GetInternal<T>() {
			return GetInternal<T>(true);
		}
		private T GetInternal<T>(bool throwIfNameNotFound) {
			// The key is the full type name, e.g. "System.String". Set(o) keys by the runtime
			// type, so an instance of a derived type is not found by Get of its base type.
			return GetInternal<T>(typeof(T).ToString(), throwIfNameNotFound);
		}
		private T GetInternal<T>(string name) {
			return GetInternal<T>(name, true);
		}
		private T GetInternal<T>(string name, bool throwIfNameNotFound) {
			name.ThrowIfNullOrWhiteSpace("name");
			object o;
			// A stored value of the wrong type, or a null, counts as missing.
			if (_data.TryGetValue(name, out o) && o is T) {
				return (T)o;
			}
			if (throwIfNameNotFound) {
				throw new ArgumentException(StringTable.DataContextObjectNameInvalidFormat.ReplaceWith(name));
			}
			return default(T);
		}
		/// <summary>
		/// Turns the not-found exception into false.
		/// </summary>
		private bool TryGetInternal<T>(out T value) {
			try {
				value = GetInternal<T>();
				return true;
			}
			catch { }
			value = default(T);
			return false;
		}
		private void SetInternal(object o) {
			o.ThrowIfNull("o");
			
			SetInternal(o.GetType().ToString(), o);
		}
		private void SetInternal(string name, object o) {
			name.ThrowIfNullOrWhiteSpace("name");

			// An existing name is overwritten, not rejected.
			if (_data.ContainsKey(name)) {
				_data[name] = o;
			}
			else {
				_data.Add(name, o);
			}
		}

		#endregion

		#region Static Helpers

		private static ObjectContext EnsureContext() {
			if (_current == null) {
				_current = new ObjectContext();
			}
			return _current;
		}
		
		#endregion

		#region Exposed Functionality

		/// <summary>
		/// Gets the instance stored under the name of the specified type
		/// in the current context.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		public static T Get<T>() {
			return EnsureContext().GetInternal<T>();
		}
		public static T Get<T>(bool throwIfNameNotFound) {
			return EnsureContext().GetInternal<T>(throwIfNameNotFound);
		}
		/// <summary>
		/// Gets the instance associated with the specified name
		/// in the current context.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		public static T Get<T>(string name) {
			return EnsureContext().GetInternal<T>(name);
		}
		public static T Get<T>(string name, bool throwIfNameNotFound) {
			return EnsureContext().GetInternal<T>(name, throwIfNameNotFound);
		}
		public static bool TryGet<T>(out T value) {
			return EnsureContext().TryGetInternal<T>(out value);
		}
		/// <summary>
		/// Sets the specified instance under the name of its type
		/// in the current context.
		/// </summary>
		public static void Set(object o) {
			EnsureContext().SetInternal(o);
		}
		/// <summary>
		/// Sets the specified instance using the given name
		/// in the current context.
		/// </summary>
		public static void Set(string name, object o) {
			EnsureContext().SetInternal(name, o);
		}

		public static IDisposable BeginScope() {
			// The first scope creates a context without pushing anything, and later scopes push
			// the current one. A nested scope starts empty and sees none of the outer values.
			if (_current == null) {
				_current = new ObjectContext();
			}
			else {
				if (_stack == null) {
					_stack = new Stack<ObjectContext>();
				}
				_stack.Push(_current);
				_current = new ObjectContext();
			}
			return new DisposableAction(() => ObjectContext.EndScope());
		}
		public static void EndScope() {
			// Ending the outermost scope drops the context, so the next access creates a fresh,
			// empty one.
			if (_stack != null && _stack.Count > 0) {
				_current = _stack.Pop();
			}
			else {
				_current = null;
			}
		}

		#endregion
	}
}
