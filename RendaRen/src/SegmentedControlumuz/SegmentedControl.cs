/*
 * Models a segmented control whose selected index is a bindable property. The index defaults to
 * -1, meaning nothing is selected, and each change raises ValueChanged with the new index. The
 * options, each only a text, are a plain list that callers fill before use.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace RendaRen.SegmentedControlumuz
{
    /// <summary>
    /// A row of segments of which one is selected; ValueChanged is raised when SelectedSegment changes.
    /// </summary>
    public class SegmentedControl : View
    {
        /// <summary>
        /// Xamarin.Forms runs this callback only when the value actually differs, so setting the
        /// same index again raises nothing. Handlers attached after a change miss it.
        /// </summary>
        public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), -1,
            propertyChanged: (bindable, oldValue, newValue) => ((SegmentedControl)bindable).ValueChanged?.Invoke(bindable, new ValueChangedEventArgs { NewValue = (int)newValue }));

        public Color TintColor { get; set; }

        public double FontSize { get; set; }

        public IList<SegmentedControlOption> Children { get; } = new List<SegmentedControlOption>();

        public int SelectedSegment
        {
            get { return (int)GetValue(SelectedSegmentProperty); }
            set { SetValue(SelectedSegmentProperty, value); }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;
    }

    public class SegmentedControlOption : View
    {
        public string Text { get; set; }
    }
}
