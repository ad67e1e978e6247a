/*
 * Registered for every Entry. On attach it replaces the native background with a transparent,
 * zero-width stroked rectangle, so no visible background is drawn. On property changes it sets a
 * Calibri typeface from the app assets and a very large line limit.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Widget;
using RendaRen;
using RendaRen.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(Render_Entry))]

namespace RendaRen.Droid
{
    class Render_Entry:EntryRenderer
    {
        private object SonGonderen;
        public Render_Entry()
        {
            SonGonderen = null;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                ShapeDrawable sd = new ShapeDrawable(new RectShape());
                sd.Paint.Color = Android.Graphics.Color.Transparent;
                sd.Paint.StrokeWidth = 0f;
                sd.Paint.SetStyle(Paint.Style.Stroke);
                Control.Background = sd;
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // SonGonderen remembers the last sender, so the font asset is loaded only when a
            // change comes from a different sender than the previous one. Repeated changes from
            // the same entry skip the reload.
            if (SonGonderen != sender)
            {
                Typeface face = Typeface.CreateFromAsset(global::Xamarin.Forms.Forms.Context.Assets, "Fonts/calibri.ttf");
                if (Control != null)
                    Control.Typeface = face;
                Control.SetMaxLines(1000000);
            }
            SonGonderen = sender;
        }


    }
}
