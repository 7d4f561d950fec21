/*
 * Hosts the editor for one web service operation. The constructor wraps the operation in a view
 * model that becomes the DataContext and publishes the operation through ObjectContext, and the
 * drawing surface is built from that model once the window loads. Keyboard, clipboard and drag
 * handlers act on whichever activity the drawing surface has selected. The toolbar buttons open
 * sub-dialogs whose results replace the operation's parameters or variables, or the package's
 * custom data types, only when the sub-dialog is confirmed. Zooming steps the content scale by a
 * fixed 0.1 around a point, and OK closes the window only after the view model validates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

using Activity = WebServiceDesigner.Activities.Activity;
using ActivityInfo = WebServiceDesigner.DataModels.ActivityInfo;
using ConnectionPoint = WebServiceDesigner.Designer.ConnectionPoint;
using DesignerDialogViewModel = WebServiceDesigner.ViewModels.DesignerDialogViewModel;
using MessageBoxHelper = WebServiceDesigner.Helpers.MessageBoxHelper;
using PackageInfo = WebServiceDesigner.DataModels.PackageInfo;
using WebServiceOperationInfo = WebServiceDesigner.DataModels.WebServiceOperationInfo;

namespace WebServiceDesigner
{
	public partial class DesignerDialog
	{
		/// <summary>
		/// Window-relative position where the left button went down on an activity;
		/// OnActivityMouseMove measures the drag distance from it.
		/// </summary>
		private Point _dragStartPoint;

		/// <summary>
		/// Reads back the view model set by the constructor, so it only works once DataContext
		/// holds a DesignerDialogViewModel.
		/// </summary>
		internal DesignerDialogViewModel ViewModel
		{
			get { return (DesignerDialogViewModel) DataContext; }
		}

		internal DesignerDialog(WebServiceOperationInfo operation)
		{
			InitializeComponent();

			// DataContext must be set before the next line, because ViewModel is read from it.
			DataContext = new DesignerDialogViewModel(operation);
			ObjectContext.Set(ViewModel.Operation);

			Title = WebServiceDesigner.Resources.StringTable.ApplicationTitle;
			this.ResizeAndCenter(0.7, 0.8);

			Loaded += OnLoaded;
			KeyDown += OnKeyDown;

			CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnCopyCommandExecuted));
			// Paste is enabled only while OnPasteCommandCanExecute finds an activity model on the
			// clipboard; Copy has no such check and reports problems itself.
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnPasteCommandExecuted, OnPasteCommandCanExecute));
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				// The visuals are built here rather than in the constructor, after the window's
				// controls have loaded.
				DrawingSurfaceBox.UpdateVisualsFromModel(ViewModel.Operation);
			});
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			this.Execute(() =>
			{
				// Only a bare Delete removes the activity; Delete with Ctrl, Shift or Alt is
				// ignored here.
				if (Keyboard.Modifiers == ModifierKeys.None && e.Key == Key.Delete)
				{
					DrawingSurfaceBox.DeleteSelectedActivity();
					return;
				}
			});
		}

		private void OnCopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.Execute(() =>
			{
				Activity selectedActivity = DrawingSurfaceBox.SelectedActivity;
				ActivityInfo selectedActivityModel = selectedActivity?.GetModel();

				// The selection is checked before the model, so the user learns which of the two
				// is missing.
				if (selectedActivity == null)
				{
					MessageBoxHelper.Show("Please first select activity to copy or use context menu of the activity.");
					return;
				}

				if (selectedActivityModel == null)
				{
					MessageBoxHelper.Show("Couldn't process clipboard data since activity model is not available.");
					return;
				}

				ClipboardHelper.SetActivityModel(selectedActivityModel);
			});
		}

		private void OnPasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Any exception while reading the clipboard disables Paste instead of surfacing an
			// error.
			this.ExecuteAndIgnoreExceptions(() =>
			{
				e.CanExecute = ClipboardHelper.IsActivityModelAvailable();
			}, ex =>
			{
				e.CanExecute = false;
			});
		}

		private void OnPasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.Execute(() =>
			{
				ActivityInfo pastedActivityModel = null;
				if (!ClipboardHelper.TryGetActivityModel(out pastedActivityModel))
				{
					return;
				}

				// A ConnectionPoint parameter pastes at that point and needs no selection;
				// otherwise the selected activity is the anchor.
				ConnectionPoint target = e.Parameter as ConnectionPoint;
				if (target != null)
				{
					target.AddActivity(pastedActivityModel);
					return;
				}

				Activity selectedActivity = DrawingSurfaceBox.SelectedActivity;
				if (selectedActivity == null)
				{
					MessageBoxHelper.Show("Please first select an activity to to execute pasting.");
					return;
				}

				string param = e.Parameter as string;
				// A blank string or "Before" inserts ahead of the selected activity; any other
				// string inserts after it.
				bool addBeforeActivity = param.IsNullOrWhiteSpace() || param == "Before";
				selectedActivity.AddActivity(pastedActivityModel, addBeforeActivity);
			});
		}

		private void OnActivityPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.Execute(() =>
			{
				_dragStartPoint = e.GetPosition(null);
			});
		}

		private void OnActivityMouseMove(object sender, MouseEventArgs e)
		{
			this.Execute(() =>
			{
				Point position = e.GetPosition(null);
				// Start minus current position; only its absolute size matters. For example, a
				// move from (100,100) to (104,98) gives (-4,2).
				Vector dragAmount = _dragStartPoint - position;

				if (e.LeftButton == MouseButtonState.Pressed)
				{
					// The drag starts once either axis passes the system minimum drag distance, so
					// small jitters during a click don't start one.
					if (Math.Abs(dragAmount.X) > SystemParameters.MinimumHorizontalDragDistance
						|| Math.Abs(dragAmount.Y) > SystemParameters.MinimumVerticalDragDistance)
					{
						// The drop target receives the activity type from the dragged element's
						// Tag under the "ActivityType" format; a non-string Tag gives null.
						DataObject objectToMove = new DataObject("ActivityType", ((FrameworkElement) sender).Tag as string);
						DragDrop.DoDragDrop((DependencyObject) e.OriginalSource, objectToMove, DragDropEffects.Move);
					}
				}
			});
		}

		private void OnCustomDataTypesButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				// Custom data types belong to the package taken from ObjectContext, not to the
				// operation, so they are read and written back there.
				PackageInfo packageModel = ObjectContext.Get<PackageInfo>();
				CustomDataTypesDialog dialog = new CustomDataTypesDialog(packageModel.WebService.CustomDataTypes) { Owner = this };
				// GetValueOrDefault treats a null result like Cancel, so the old value is kept
				// unless the user confirmed.
				if (dialog.ShowDialog().GetValueOrDefault())
				{
					packageModel.WebService.CustomDataTypes = dialog.ViewModel.CustomDataTypes;
				}
			});
		}

		private void OnParametersButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				ParametersDialog dialog = new ParametersDialog(ViewModel.Operation.Parameters) { Owner = this };
				if (dialog.ShowDialog().GetValueOrDefault())
				{
					ViewModel.Operation.Parameters = dialog.ViewModel.Parameters;
				}
			});
		}

		private void OnVariablesButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				VariablesDialog dialog = new VariablesDialog(ViewModel.Operation.Variables) { Owner = this };
				if (dialog.ShowDialog().GetValueOrDefault())
				{
					ViewModel.Operation.Variables = dialog.ViewModel.Variables;
				}
			});
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			string validationError;
			// A validation failure keeps the dialog open and shows the view model's message.
			if (!ViewModel.Validate(out validationError))
			{
				MessageBoxHelper.ShowError(validationError);
				return;
			}

			DialogResult = true;
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		private void OnZoomAndPanControlMouseWheel(object sender, MouseWheelEventArgs e)
		{
			e.Handled = true;

			// Each wheel event moves the scale by one 0.1 step regardless of the size of Delta,
			// centred on the mouse position within the drawing surface; a Delta of 0 changes
			// nothing.
			if (e.Delta > 0)
			{
				ZoomIn(e.GetPosition(DrawingSurfaceBox));
				return;
			}

			if (e.Delta < 0)
			{
				ZoomOut(e.GetPosition(DrawingSurfaceBox));
				return;
			}
		}

		private void OnFillButtonClick(object sender, RoutedEventArgs e)
		{
			ZoomAndPanControl.AnimatedScaleToFit();
		}

		private void OnOneHundredPercentButtonClick(object sender, RoutedEventArgs e)
		{
			ZoomAndPanControl.AnimatedZoomTo(1.0);
		}

		private void OnZoomInButtonClick(object sender, RoutedEventArgs e)
		{
			// The buttons zoom around the control's current content focus instead of the mouse
			// position.
			ZoomIn(new Point(ZoomAndPanControl.ContentZoomFocusX, ZoomAndPanControl.ContentZoomFocusY));
		}

		private void OnZoomOutButtonClick(object sender, RoutedEventArgs e)
		{
			ZoomOut(new Point(ZoomAndPanControl.ContentZoomFocusX, ZoomAndPanControl.ContentZoomFocusY));
		}

		private void ZoomOut(Point drawingSurfaceBoxZoomCenter)
		{
			// The step is fixed: a scale of 1.0 becomes 0.9 here and 1.1 in ZoomIn.
			ZoomAndPanControl.ZoomAboutPoint(ZoomAndPanControl.ContentScale - 0.1, drawingSurfaceBoxZoomCenter);
		}

		private void ZoomIn(Point drawingSurfaceBoxZoomCenter)
		{
			ZoomAndPanControl.ZoomAboutPoint(ZoomAndPanControl.ContentScale + 0.1, drawingSurfaceBoxZoomCenter);
		}
	}
}
