/*
 * Builds a row of first, previous, next and last buttons around a page label. Each click asks
 * PageContract for the total record count, works out the target page and clamps it into range,
 * then loads that page's records into a new ItemsSource collection and updates the label.
 * PreviewPageChange is raised with the target page before the current page and records change, and
 * PageChanged is raised after. Nothing happens until PageContract is set, and RefreshContract
 * restarts from page one.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace MVVM.Controls
{
    /// <summary>
    /// First/previous/next/last paging over an IPageControlContract; the current page's records are
    /// in ItemsSource.
    /// </summary>
    public class PaggingControl : UserControl
    {
        /// <summary>
        /// Page size used for both the page count and the record offset: 45 records give (45 + 19)
        /// / 20 = 3 pages, and page 3 starts at record 40.
        /// </summary>
        const int ConstPageSize = 20;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(ObservableCollection<object>), typeof(PaggingControl));

        public ObservableCollection<object> ItemsSource
        {
            get { return (ObservableCollection<object>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public IPageControlContract PageContract { get; set; }

        public event EventHandler<PageChangedEventArgs> PreviewPageChange;
        public event EventHandler<PageChangedEventArgs> PageChanged;

        readonly TextBlock _tbPage = new TextBlock { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// One-based, and Navigate keeps it between 1 and the page count it has just computed.
        /// </summary>
        int _page = 1;

        public PaggingControl()
        {
            ItemsSource = new ObservableCollection<object>();
            var sp = new StackPanel { Orientation = Orientation.Horizontal };
            sp.Children.Add(NewButton("|<", PageChanges.First));
            sp.Children.Add(NewButton("<", PageChanges.Previous));
            sp.Children.Add(_tbPage);
            sp.Children.Add(NewButton(">", PageChanges.Next));
            sp.Children.Add(NewButton(">|", PageChanges.Last));
            Content = sp;
        }

        Button NewButton(string text, PageChanges change)
        {
            var btn = new Button { Content = text, MinWidth = 32 };
            btn.Click += (s, e) => Navigate(change);
            return btn;
        }

        /// <summary>
        /// Reloads from the contract, back on the first page.
        /// </summary>
        public void RefreshContract()
        {
            _page = 1;
            Navigate(PageChanges.Current);
        }

        void Navigate(PageChanges change)
        {
            if (PageContract == null)
            {
                return;
            }
            // Ceiling division held at a minimum of 1, so 0 records still show page 1 / 1 rather
            // than 0.
            int pageCount = Math.Max(1, (PageContract.GetTotalCount() + ConstPageSize - 1) / ConstPageSize);
            int page = change == PageChanges.First ? 1
                : change == PageChanges.Previous ? _page - 1
                : change == PageChanges.Next ? _page + 1
                : change == PageChanges.Last ? pageCount : _page;
            // Previous on page 1 or Next on the last page only reloads that same page. If the
            // total has shrunk, Current drops to the new last page.
            page = Math.Max(1, Math.Min(page, pageCount));
            PreviewPageChange?.Invoke(this, new PageChangedEventArgs(page));
            _page = page;
            // Assigning a new collection instead of refilling the old one makes the dependency
            // property report a change to its bindings.
            ItemsSource = new ObservableCollection<object>(PageContract.GetRecordsBy((page - 1) * ConstPageSize, ConstPageSize, null));
            _tbPage.Text = page + " / " + pageCount;
            PageChanged?.Invoke(this, new PageChangedEventArgs(page));
        }
    }
}
