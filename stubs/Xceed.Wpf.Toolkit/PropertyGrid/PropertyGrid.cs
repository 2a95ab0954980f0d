// Stand-in for the Extended WPF Toolkit's PropertyGrid: lists and edits the selected object's properties.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>Shows the properties TypeDescriptor gives for SelectedObject, grouped and ordered, with simple editors.</summary>
    public class PropertyGrid : UserControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            "SelectedObject", typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, OnChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(PropertyGrid), new PropertyMetadata(false, OnChanged));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        readonly StackPanel _panel = new StackPanel();
        readonly TextBlock _description = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4) };
        readonly Dictionary<string, Action> _refreshers = new Dictionary<string, Action>();
        INotifyPropertyChanged _observed;

        public PropertyGrid()
        {
            var dock = new DockPanel();
            DockPanel.SetDock(_description, Dock.Bottom);
            dock.Children.Add(_description);
            dock.Children.Add(new ScrollViewer { Content = _panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = dock;
        }

        static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyGrid)d).Build();
        }

        void Build()
        {
            if (_observed != null)
            {
                _observed.PropertyChanged -= Observed_PropertyChanged;
            }
            _observed = null;
            _panel.Children.Clear();
            _refreshers.Clear();
            _description.Text = null;
            object obj = SelectedObject;
            if (obj == null)
            {
                return;
            }

            var catOrders = new Dictionary<string, int>();
            foreach (var a in TypeDescriptor.GetAttributes(obj).OfType<CategoryOrderAttribute>())
            {
                if (a.CategoryValue != null) catOrders[a.CategoryValue] = a.Order;
            }
            var groups = TypeDescriptor.GetProperties(obj).Cast<PropertyDescriptor>()
                .Where(p => p.IsBrowsable)
                .GroupBy(p => p.Category ?? "")
                .OrderBy(g => catOrders.ContainsKey(g.Key) ? catOrders[g.Key] : int.MaxValue)
                .ThenBy(g => g.Key);
            foreach (var g in groups)
            {
                _panel.Children.Add(new TextBlock { Text = g.Key, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) });
                foreach (var p in g.OrderBy(Order).ThenBy(p => p.DisplayName))
                {
                    _panel.Children.Add(Row(obj, p));
                }
            }
            _observed = obj as INotifyPropertyChanged;
            if (_observed != null)
            {
                _observed.PropertyChanged += Observed_PropertyChanged;
            }
        }

        static int Order(PropertyDescriptor p)
        {
            var a = p.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute;
            return a != null ? a.Order : int.MaxValue;
        }

        FrameworkElement Row(object obj, PropertyDescriptor p)
        {
            var grid = new Grid { Margin = new Thickness(8, 1, 2, 1), ToolTip = string.IsNullOrEmpty(p.Description) ? null : p.Description };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.Children.Add(new TextBlock { Text = p.DisplayName, VerticalAlignment = VerticalAlignment.Center });
            grid.GotKeyboardFocus += (s, e) => _description.Text = p.DisplayName + ": " + p.Description;

            bool readOnly = IsReadOnly || p.IsReadOnly;
            Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            FrameworkElement editor;
            Action refresh;
            // This stub has only three editor kinds: a check box for bool, a combo box for enums
            // and a text box for everything else. The Extended WPF Toolkit's grid also has
            // numeric, colour and collection editors.
            if (t == typeof(bool))
            {
                var cb = new CheckBox { IsEnabled = !readOnly, VerticalAlignment = VerticalAlignment.Center };
                refresh = () => cb.IsChecked = p.GetValue(obj) as bool?;
                cb.Click += (s, e) => Write(obj, p, cb.IsChecked == true);
                editor = cb;
            }
            else if (t.IsEnum)
            {
                var combo = new ComboBox { IsEnabled = !readOnly, ItemsSource = Enum.GetValues(t) };
                bool loading = false;
                refresh = () => { loading = true; combo.SelectedItem = p.GetValue(obj); loading = false; };
                combo.SelectionChanged += (s, e) =>
                {
                    if (!loading && combo.SelectedItem != null) Write(obj, p, combo.SelectedItem);
                };
                editor = combo;
            }
            else
            {
                var tb = new TextBox { IsReadOnly = readOnly || !p.Converter.CanConvertFrom(typeof(string)) };
                refresh = () => tb.Text = p.Converter.ConvertToString(p.GetValue(obj));
                Action commit = () =>
                {
                    if (tb.IsReadOnly) return;
                    try
                    {
                        Write(obj, p, p.Converter.ConvertFromString(tb.Text));
                    }
                    catch (Exception)
                    {
                        refresh();
                    }
                };
                tb.LostKeyboardFocus += (s, e) => commit();
                tb.KeyDown += (s, e) => { if (e.Key == Key.Enter) commit(); };
                editor = tb;
            }
            refresh();
            _refreshers[p.Name] = refresh;
            Grid.SetColumn(editor, 1);
            grid.Children.Add(editor);
            return grid;
        }

        void Write(object obj, PropertyDescriptor p, object value)
        {
            if (!Equals(p.GetValue(obj), value))
            {
                p.SetValue(obj, value);
            }
            // A setter may change other properties of an object that raises no PropertyChanged.
            RefreshAll();
        }

        void RefreshAll()
        {
            foreach (var r in _refreshers.Values.ToList()) r();
        }

        void Observed_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (sender != _observed) return;
                Action r;
                if (string.IsNullOrEmpty(e.PropertyName)) RefreshAll();
                else if (_refreshers.TryGetValue(e.PropertyName, out r)) r();
            }));
        }
    }
}
