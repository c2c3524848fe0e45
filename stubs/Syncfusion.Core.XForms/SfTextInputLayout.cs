// Stand-in for Syncfusion's SfTextInputLayout: wraps an input view (and a trailing view) with a hint, helper text and container look.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }

    public enum ViewPosition
    {
        Inside,
        Outside
    }

    public class LabelStyle
    {
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get; set; } = -1;
    }

    // The input view and trailing view are children of the layout, so they share the page's tree and binding context.
    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : Layout<View>
    {
        public static readonly BindableProperty InputViewProperty =
            BindableProperty.Create(nameof(InputView), typeof(View), typeof(SfTextInputLayout), null,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).ReplaceChild((View)o, (View)n));

        public static readonly BindableProperty TrailingViewProperty =
            BindableProperty.Create(nameof(TrailingView), typeof(View), typeof(SfTextInputLayout), null,
                propertyChanged: (b, o, n) => ((SfTextInputLayout)b).ReplaceChild((View)o, (View)n));

        /// <summary>
        /// Hint, helper text, colours, container type, corner radius, label style and the password
        /// toggle are only stored here and nothing draws them, whereas Syncfusion's control renders
        /// the floating hint, helper text, the container fill or outline and an eye toggle.
        /// </summary>
        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout), string.Empty);

        public static readonly BindableProperty HelperTextProperty =
            BindableProperty.Create(nameof(HelperText), typeof(string), typeof(SfTextInputLayout), string.Empty);

        public static readonly BindableProperty FocusedColorProperty =
            BindableProperty.Create(nameof(FocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty UnfocusedColorProperty =
            BindableProperty.Create(nameof(UnfocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty ContainerTypeProperty =
            BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);

        public static readonly BindableProperty ContainerBackgroundColorProperty =
            BindableProperty.Create(nameof(ContainerBackgroundColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty OutlineCornerRadiusProperty =
            BindableProperty.Create(nameof(OutlineCornerRadius), typeof(double), typeof(SfTextInputLayout), 4d);

        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty =
            BindableProperty.Create(nameof(EnablePasswordVisibilityToggle), typeof(bool), typeof(SfTextInputLayout), false);

        public static readonly BindableProperty InputViewPaddingProperty =
            BindableProperty.Create(nameof(InputViewPadding), typeof(Thickness), typeof(SfTextInputLayout), default(Thickness));

        public static readonly BindableProperty TrailingViewPositionProperty =
            BindableProperty.Create(nameof(TrailingViewPosition), typeof(ViewPosition), typeof(SfTextInputLayout), ViewPosition.Inside);

        public static readonly BindableProperty HintLabelStyleProperty =
            BindableProperty.Create(nameof(HintLabelStyle), typeof(LabelStyle), typeof(SfTextInputLayout), null,
                defaultValueCreator: b => new LabelStyle());

        public View InputView
        {
            get => (View)GetValue(InputViewProperty);
            set => SetValue(InputViewProperty, value);
        }

        public View TrailingView
        {
            get => (View)GetValue(TrailingViewProperty);
            set => SetValue(TrailingViewProperty, value);
        }

        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        public string HelperText
        {
            get => (string)GetValue(HelperTextProperty);
            set => SetValue(HelperTextProperty, value);
        }

        public Color FocusedColor
        {
            get => (Color)GetValue(FocusedColorProperty);
            set => SetValue(FocusedColorProperty, value);
        }

        public Color UnfocusedColor
        {
            get => (Color)GetValue(UnfocusedColorProperty);
            set => SetValue(UnfocusedColorProperty, value);
        }

        public ContainerType ContainerType
        {
            get => (ContainerType)GetValue(ContainerTypeProperty);
            set => SetValue(ContainerTypeProperty, value);
        }

        public Color ContainerBackgroundColor
        {
            get => (Color)GetValue(ContainerBackgroundColorProperty);
            set => SetValue(ContainerBackgroundColorProperty, value);
        }

        public double OutlineCornerRadius
        {
            get => (double)GetValue(OutlineCornerRadiusProperty);
            set => SetValue(OutlineCornerRadiusProperty, value);
        }

        public bool EnablePasswordVisibilityToggle
        {
            get => (bool)GetValue(EnablePasswordVisibilityToggleProperty);
            set => SetValue(EnablePasswordVisibilityToggleProperty, value);
        }

        public Thickness InputViewPadding
        {
            get => (Thickness)GetValue(InputViewPaddingProperty);
            set => SetValue(InputViewPaddingProperty, value);
        }

        public ViewPosition TrailingViewPosition
        {
            get => (ViewPosition)GetValue(TrailingViewPositionProperty);
            set => SetValue(TrailingViewPositionProperty, value);
        }

        public LabelStyle HintLabelStyle
        {
            get => (LabelStyle)GetValue(HintLabelStyleProperty);
            set => SetValue(HintLabelStyleProperty, value);
        }

        void ReplaceChild(View oldView, View newView)
        {
            if (oldView != null)
                Children.Remove(oldView);
            if (newView != null)
                Children.Add(newView);
        }

        // The input view fills the box less its padding; the trailing view sits at the box's end.
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            // No room is reserved for a hint or helper text, and the trailing view always goes
            // inside the box at its end whatever TrailingViewPosition says, while the library lays
            // these out around the input.
            double trailingWidth = 0;
            var trailing = TrailingView;
            if (trailing != null && trailing.IsVisible)
            {
                trailingWidth = trailing.Measure(width, height, MeasureFlags.IncludeMargins).Request.Width;
                LayoutChildIntoBoundingRegion(trailing, new Rectangle(x + width - trailingWidth, y, trailingWidth, height));
            }
            var input = InputView;
            if (input != null)
            {
                var p = InputViewPadding;
                LayoutChildIntoBoundingRegion(input, new Rectangle(x + p.Left, y + p.Top,
                    width - trailingWidth - p.HorizontalThickness, height - p.VerticalThickness));
            }
        }
    }
}
