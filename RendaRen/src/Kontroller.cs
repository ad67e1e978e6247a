using FFImageLoading.Forms;
using Xamarin.Forms;

namespace RendaRen
{
    /// <summary>
    /// The app's own kinds of views; their renderers (002, Render_*) draw the special ones.
    /// </summary>
    public class AltTab : TabbedPage
    {
    }

    /// <summary>
    /// A banner ad; Render_Banner shows it and copies a changed AdUnitId onto the native view.
    /// </summary>
    public class AdMobView : View
    {
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView), string.Empty);

        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }
    }

    /// <summary>
    /// A label cut to KacSatir lines (Render_LabelSatirli).
    /// </summary>
    public class LabelSatirli : Label
    {
        public int KacSatir { get; set; }
    }

    /// <summary>
    /// An editor that shows its Placeholder (Render_EditorPlaceHolder).
    /// </summary>
    public class EditorOzel : Editor
    {
    }

    /// <summary>
    /// A map with one shaded circle (Render_HaritaDaireli redraws it when Circle changes).
    /// </summary>
    public class HaritaDaireli : Xamarin.Forms.Maps.Map
    {
        public static readonly BindableProperty CircleProperty = BindableProperty.Create(nameof(Circle), typeof(CustomCircle), typeof(HaritaDaireli));

        public CustomCircle Circle
        {
            get { return (CustomCircle)GetValue(CircleProperty); }
            set { SetValue(CircleProperty, value); }
        }
    }

    public class ListViewNoScroll : ListView
    {
    }

    public class OzelViewCell : ViewCell
    {
    }

    public class SearchBarOzel : SearchBar
    {
    }

    public class MaterialEntry : Entry
    {
    }

    public class CustomEntry : Entry
    {
    }

    /// <summary>
    /// An icon in column 0 and its entry in column 1.
    /// </summary>
    public class CustomGrid : Grid
    {
        public CustomGrid()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        }
    }

    public class CustomFrame : Frame
    {
    }

    public class CardView : Frame
    {
    }

    public class PinchToZoomContainer : ContentView
    {
    }

    public class FFImage : CachedImage
    {
    }

    /// <summary>
    /// A round image.
    /// </summary>
    public class FFCircleImage : CachedImage
    {
    }
}
