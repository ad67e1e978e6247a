/*
 * Replaces the renderer for every Xamarin.Forms ListView so that tapped rows show no highlight. It
 * does this by giving the native list a transparent selector and a transparent cache color hint,
 * both when the element is attached and after each property change.
 */
using Android.Graphics;
using Android.Widget;
using RendaRen.Droid;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(Render_ListViewNoSelect))]
namespace RendaRen.Droid
{
    public class Render_ListViewNoSelect : ListViewRenderer
    {
        public Render_ListViewNoSelect()
        {

        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property changes can arrive before the native control exists or after the element is
            // detached, so the method stops when either one is null.
            if (Element == null || Control == null)
            {
                return;
            }

            // The transparent selector is set again after every property change, so the rows stay
            // free of a highlight through later updates.
            Control.SetSelector(Android.Resource.Color.Transparent);
            // A transparent cache color hint keeps the list from drawing a solid color behind the
            // rows while it scrolls.
            Control.CacheColorHint = Android.Graphics.Color.Transparent;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            // Control can be null here, for example when the element is being removed, and in that
            // case there is nothing to style.
            if (Control == null)
            {
                return;
            }

            Control.SetSelector(Android.Resource.Color.Transparent);
            Control.CacheColorHint = Android.Graphics.Color.Transparent;
        }
    }
}
