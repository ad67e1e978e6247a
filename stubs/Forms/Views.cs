// Stand-ins for the Forms view libraries that no registry here serves: FFImageLoading.Forms (CachedImage),
// Syncfusion SfAutoComplete (suggests DataSource items by DisplayMemberPath as the user types),
// Rg.Plugins.Popup (popups shown as modal pages) and CarouselView.FormsPlugin. The platform (the screen
// stand-in) draws them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public bool DownsampleToViewSize { get; set; }
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation { }
}

namespace Syncfusion.SfAutoComplete.XForms
{
    public enum SuggestionMode { StartsWith, StartsWithCaseSensitive, Contains, ContainsWithCaseSensitive, EndsWith, EndsWithCaseSensitive, Equals, EqualsWithCaseSensitive, Custom }

    public enum OccurrenceMode { None, FirstOccurrence, MultipleOccurence }

    public class SelectionChangedEventArgs : EventArgs
    {
        public object Value { get; set; }
    }

    public class SfAutoComplete : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfAutoComplete), "");
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfAutoComplete));

        public SuggestionMode SuggestionMode { get; set; }
        public string Watermark { get; set; }
        public IEnumerable DataSource { get; set; }
        public string DisplayMemberPath { get; set; }
        public double TextSize { get; set; }
        public OccurrenceMode TextHighlightMode { get; set; }
        public FontAttributes HighlightedTextFontAttributes { get; set; }
        public string NoResultsFoundText { get; set; }
        public string LoadMoreText { get; set; }
        public int MinimumPrefixCharacters { get; set; } = 1;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set
            {
                if (value != null) Text = Yazisi(value);
                SetValue(SelectedItemProperty, value);
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Value = value });
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>The text shown for an item: its DisplayMemberPath property, or the item itself.</summary>
        public string Yazisi(object item)
        {
            if (item == null) return "";
            var property = string.IsNullOrEmpty(DisplayMemberPath) ? null : item.GetType().GetProperty(DisplayMemberPath);
            return Convert.ToString(property == null ? item : property.GetValue(item));
        }

        /// <summary>The suggestions for what the user has typed, as the control lists them below its box.</summary>
        public List<object> Oneriler(string text)
        {
            if (DataSource == null || string.IsNullOrEmpty(text) || text.Length < MinimumPrefixCharacters) return new List<object>();
            // Only StartsWith matches by prefix; every other mode matches anywhere in the text and
            // ignores case, the case-sensitive, EndsWith and Equals modes included, whereas
            // Syncfusion applies each SuggestionMode as named.
            return DataSource.Cast<object>().Where(item => SuggestionMode == SuggestionMode.StartsWith
                ? Yazisi(item).StartsWith(text, StringComparison.OrdinalIgnoreCase)
                : Yazisi(item).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage { }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation { }
}

namespace Rg.Plugins.Popup.Extensions
{
    using Rg.Plugins.Popup.Pages;

    public static class NavigationExtension
    {
        /// <summary>
        /// The popup goes onto the ordinary modal stack as a full page, and PopPopupAsync pops
        /// whatever modal page is on top, whereas Rg.Plugins.Popup keeps popups in their own stack
        /// over the current page.
        /// </summary>
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true) => navigation.PushModalAsync(page, animate);

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) => navigation.PopModalAsync(animate);
    }
}

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation { Horizontal, Vertical }

    public class CarouselViewControl : View
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0);

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public int InterPageSpacing { get; set; }
        public CarouselViewOrientation Orientation { get; set; }
        /// <summary>
        /// A plain property in this stub, so it cannot take a binding, unlike the plugin's bindable
        /// ItemsSource.
        /// </summary>
        public IEnumerable ItemsSource { get; set; }
        public bool ShowIndicators { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }
}
