/*
 * Draws one activity on the design surface: a 220-wide bordered box with icon, bold title and
 * wrapping subtext, above an expander that stays hidden unless ShowExpander is set. The box makes
 * no decisions about the flow. Clicks, the context menu and the expander become plain events
 * (Selected, DoubleClicked, Deleted, IsActivatedChanged, IsCollapsedChanged) for the owning
 * activity to act on. Copy and Paste leave as routed application commands aimed at this box.
 * IsSelected and IsActivated are dependency properties whose change callbacks restyle the box
 * through UpdateVisuals.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WebServiceDesigner.Designer
{
    /// <summary>
    /// The box that shows an activity on the drawing surface: icon, title and subtext, an
    /// expander below it for activities with branches, and a context menu to copy, paste,
    /// (de)activate and delete. The activity acts on its events.
    /// </summary>
    [DebuggerDisplay("WebServiceDesigner.Designer.ActivityBox")]
    internal class ActivityBox : UserControl
    {
        /// <summary>
        /// A change only restyles the border; it raises no event, so selecting in code does not
        /// report back through Selected.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ActivityBox),
                new PropertyMetadata(false, (d, e) => ((ActivityBox)d).UpdateVisuals()));

        /// <summary>
        /// Defaults to true. A change restyles the box and raises IsActivatedChanged, whether it
        /// came from the menu item or from code.
        /// </summary>
        public static readonly DependencyProperty IsActivatedProperty =
            DependencyProperty.Register("IsActivated", typeof(bool), typeof(ActivityBox),
                new PropertyMetadata(true, (d, e) => ((ActivityBox)d).OnIsActivatedChanged()));

        private readonly Border _box;
        private readonly Image _icon = new Image { Width = 24, Height = 24, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Top };
        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.Bold, TextTrimming = TextTrimming.CharacterEllipsis };
        private readonly TextBlock _subtext = new TextBlock { TextWrapping = TextWrapping.Wrap, Foreground = Brushes.DimGray };
        private readonly Expander _expander = new Expander { Visibility = Visibility.Collapsed };
        private readonly MenuItem _activateMenuItem;

        public event RoutedEventHandler Deleted;
        public event RoutedEventHandler Selected;
        public event RoutedEventHandler DoubleClicked;
        public event RoutedEventHandler IsActivatedChanged;
        public event RoutedEventHandler IsCollapsedChanged;

        public ActivityBox()
        {
            var text = new StackPanel();
            text.Children.Add(_title);
            text.Children.Add(_subtext);
            var content = new DockPanel();
            DockPanel.SetDock(_icon, Dock.Left);
            content.Children.Add(_icon);
            content.Children.Add(text);

            _box = new Border
            {
                Width = 220,
                Padding = new Thickness(6),
                CornerRadius = new CornerRadius(5),
                Background = Brushes.White,
                Child = content
            };
            var layout = new StackPanel();
            layout.Children.Add(_box);
            layout.Children.Add(_expander);
            Content = layout;

            // The expander's event is marked handled so handlers further up the tree do not also
            // get it, and it is raised again as this box's own IsCollapsedChanged with the box as
            // sender.
            _expander.IsCollapsedChanged += (sender, e) =>
            {
                e.Handled = true;
                Raise(IsCollapsedChanged);
            };

            // Toggles IsActivated; its header is set in UpdateVisuals so it always names the
            // opposite of the current state.
            _activateMenuItem = new MenuItem();
            _activateMenuItem.Click += (sender, e) => IsActivated = !IsActivated;
            var deleteMenuItem = new MenuItem { Header = "Delete" };
            deleteMenuItem.Click += (sender, e) => Raise(Deleted);
            ContextMenu = new ContextMenu();
            // CommandTarget makes the commands start at this box rather than at whatever has focus
            // when the menu opens; the two Paste items differ only by the parameter "Before" or
            // "After".
            ContextMenu.Items.Add(new MenuItem { Header = "Copy", Command = ApplicationCommands.Copy, CommandTarget = this });
            ContextMenu.Items.Add(new MenuItem { Header = "Paste before", Command = ApplicationCommands.Paste, CommandParameter = "Before", CommandTarget = this });
            ContextMenu.Items.Add(new MenuItem { Header = "Paste after", Command = ApplicationCommands.Paste, CommandParameter = "After", CommandTarget = this });
            ContextMenu.Items.Add(_activateMenuItem);
            ContextMenu.Items.Add(deleteMenuItem);

            // Property-changed callbacks run only when a value changes, so without this call the
            // default state would have no border brush and the activate item no header.
            UpdateVisuals();
        }

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public string Subtext
        {
            get { return _subtext.Text; }
            set { _subtext.Text = value; }
        }

        public ImageSource Icon
        {
            get { return _icon.Source; }
            set { _icon.Source = value; }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsActivated
        {
            get { return (bool)GetValue(IsActivatedProperty); }
            set { SetValue(IsActivatedProperty, value); }
        }

        public bool ShowExpander
        {
            get { return _expander.Visibility == Visibility.Visible; }
            set { _expander.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool IsCollapsed
        {
            get { return _expander.IsCollapsed; }
            set { _expander.IsCollapsed = value; }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Clicks on the expander, or clicks already handled further down, neither select the
            // box nor count as a double click.
            if (e.Source == _expander || e.Handled)
            {
                return;
            }

            // Marking the click handled keeps enclosing activity boxes from also reacting to it.
            // On a double click the first click has already raised Selected, and the second, with
            // ClickCount 2, raises DoubleClicked instead.
            e.Handled = true;
            Raise(e.ClickCount == 2 ? DoubleClicked : Selected);
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            // A right click raises Selected before the context menu opens, and the event is not
            // marked handled.
            Raise(Selected);
        }

        private void OnIsActivatedChanged()
        {
            UpdateVisuals();
            Raise(IsActivatedChanged);
        }

        private void UpdateVisuals()
        {
            // Selected boxes get a 2-pixel blue border, others a 1-pixel gray one; a deactivated
            // box is drawn at half opacity.
            _box.BorderBrush = IsSelected ? Brushes.DodgerBlue : Brushes.DarkGray;
            _box.BorderThickness = new Thickness(IsSelected ? 2 : 1);
            _box.Opacity = IsActivated ? 1.0 : 0.5;
            _activateMenuItem.Header = IsActivated ? "Deactivate" : "Activate";
        }

        /// <summary>
        /// Handlers are called directly with fresh RoutedEventArgs, so these events are not routed
        /// through the element tree. An event with no subscribers is null and is skipped.
        /// </summary>
        private void Raise(RoutedEventHandler handler)
        {
            if (handler != null)
            {
                handler(this, new RoutedEventArgs());
            }
        }
    }
}
