/*
 * Adapts delegates to WPF's ICommand: Execute forwards to a required action, CanExecute to an
 * optional predicate, and change notifications ride on CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace WebServiceDesigner.Core {
	internal class RelayCommand : ICommand {
		private readonly Action<object> _execute;
		private readonly Predicate<object> _canExecute;

		#region Constructors

		public RelayCommand(Action<object> execute) : this(execute, null) { }
		public RelayCommand(Action<object> execute, Predicate<object> canExecute) {
			if (execute == null) throw new ArgumentNullException("execute");
			_execute = execute;
			_canExecute = canExecute;
		}
		#endregion Constructors

		#region ICommand Members

		public bool CanExecute(object parameter) {
			// With no predicate the command is always enabled.
			return _canExecute == null || _canExecute(parameter);
		}
		public void Execute(object parameter) {
			_execute(parameter);
		}
		public event EventHandler CanExecuteChanged {
			// Handlers join the global RequerySuggested event, so WPF re-queries CanExecute on its
			// own schedule.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		#endregion ICommand Members
	}
}
