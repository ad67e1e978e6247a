/*
 * Replaces the Android renderer for every Xamarin.Forms Entry. It removes the native EditText
 * background, which also drops its underline, and zeroes margins and padding on both the EditText
 * and the renderer view.
 */
using RendaRen.Droid;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Entry), typeof(Render_BorderlessEntry))]
namespace RendaRen.Droid
{
    public class Render_BorderlessEntry : EntryRenderer
    {
        public static void Init()
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Runs only on first attachment, when OldElement is null, so these settings are
            // applied once per renderer.
            if (e.OldElement == null)
            {
                // Set the Background of EditText
                Control.Background = null;

                // Update padding and margin
                var layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                layoutParams.SetMargins(0, 0, 0, 0);
                // Margins and padding are cleared on both the renderer and its Control, since the
                // native EditText sits inside the renderer view.
                LayoutParameters = layoutParams;

                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
