// Stand-in for Syncfusion's SfTabView: holds its tab items, shows the selected one and raises TabItemTapped when the host taps a tab.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum TabHeaderPosition
    {
        Top,
        Bottom
    }

    public enum TabDisplayMode
    {
        Text,
        Image,
        ImageWithText
    }

    public class TabItemTappedEventArgs : EventArgs
    {
        public TabItemTappedEventArgs(SfTabItem tabItem)
        {
            TabItem = tabItem;
        }

        public SfTabItem TabItem { get; }
    }

    // Every item is a child of the tab view (so its content is in the page's tree); only the selected one is visible.
    [ContentProperty(nameof(Items))]
    public class SfTabView : Layout<View>
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfTabView)b).UpdateSelection());

        public static readonly BindableProperty TabHeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(TabHeaderBackgroundColor), typeof(Color), typeof(SfTabView), Color.Default);

        public static readonly BindableProperty VisibleHeaderCountProperty =
            BindableProperty.Create(nameof(VisibleHeaderCount), typeof(int), typeof(SfTabView), -1);

        public static readonly BindableProperty TabHeaderPositionProperty =
            BindableProperty.Create(nameof(TabHeaderPosition), typeof(TabHeaderPosition), typeof(SfTabView), TabHeaderPosition.Top);

        public static readonly BindableProperty DisplayModeProperty =
            BindableProperty.Create(nameof(DisplayMode), typeof(TabDisplayMode), typeof(SfTabView), TabDisplayMode.Text);

        public static readonly BindableProperty TabHeightProperty =
            BindableProperty.Create(nameof(TabHeight), typeof(double), typeof(SfTabView), 48d);

        /// <summary>
        /// Only stored here: this stub has no swipe gesture, so selection changes only through
        /// TapTab or SelectedIndex, whereas Syncfusion's control lets the user swipe between tabs
        /// when this is true.
        /// </summary>
        public static readonly BindableProperty EnableSwipingProperty =
            BindableProperty.Create(nameof(EnableSwiping), typeof(bool), typeof(SfTabView), true);

        public SfTabView()
        {
            Items.CollectionChanged += OnItemsChanged;
        }

        public event EventHandler<TabItemTappedEventArgs> TabItemTapped;

        public ObservableCollection<SfTabItem> Items { get; } = new ObservableCollection<SfTabItem>();

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public Color TabHeaderBackgroundColor
        {
            get => (Color)GetValue(TabHeaderBackgroundColorProperty);
            set => SetValue(TabHeaderBackgroundColorProperty, value);
        }

        public int VisibleHeaderCount
        {
            get => (int)GetValue(VisibleHeaderCountProperty);
            set => SetValue(VisibleHeaderCountProperty, value);
        }

        public TabHeaderPosition TabHeaderPosition
        {
            get => (TabHeaderPosition)GetValue(TabHeaderPositionProperty);
            set => SetValue(TabHeaderPositionProperty, value);
        }

        public TabDisplayMode DisplayMode
        {
            get => (TabDisplayMode)GetValue(DisplayModeProperty);
            set => SetValue(DisplayModeProperty, value);
        }

        public double TabHeight
        {
            get => (double)GetValue(TabHeightProperty);
            set => SetValue(TabHeightProperty, value);
        }

        public bool EnableSwiping
        {
            get => (bool)GetValue(EnableSwipingProperty);
            set => SetValue(EnableSwipingProperty, value);
        }

        public SfTabItem SelectedItem => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null;

        // What the tab view shows: the selected item's content.
        public View Content => SelectedItem?.Content;

        // The user taps the header of tab `index`.
        public void TapTab(int index)
        {
            var item = Items[index];
            TabItemTapped?.Invoke(this, new TabItemTappedEventArgs(item));
            SelectedIndex = index;
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                Children.Clear();
            if (e.OldItems != null)
                foreach (SfTabItem item in e.OldItems)
                    Children.Remove(item);
            if (e.NewItems != null)
            {
                var index = e.NewStartingIndex;
                foreach (SfTabItem item in e.NewItems)
                    Children.Insert(index++, item);
            }
            UpdateSelection();
        }

        void UpdateSelection()
        {
            var selected = SelectedItem;
            foreach (var item in Items)
                item.IsVisible = item == selected;
            OnPropertyChanged(nameof(SelectedItem));
            OnPropertyChanged(nameof(Content));
        }

        /// <summary>
        /// Only the selected item is placed, below the header band for Top and above it for Bottom;
        /// the band of TabHeight stays empty in this stub, whereas Syncfusion's SfTabView draws the
        /// tab headers there.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var selected = SelectedItem;
            if (selected == null)
                return;
            var header = Math.Min(TabHeight, height);
            var top = TabHeaderPosition == TabHeaderPosition.Top ? y + header : y;
            LayoutChildIntoBoundingRegion(selected, new Rectangle(x, top, width, height - header));
        }
    }
}
