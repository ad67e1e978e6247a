/*
 * Gives the Android editor for EditorOzel a hint text and hint colour, taken from the element's
 * Placeholder and PlaceholderColor when the element attaches.
 */
using System.ComponentModel;
using RendaRen;
using RendaRen.Droid;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(EditorOzel), typeof(Render_EditorPlaceHolder))]
namespace RendaRen.Droid
{
    
    public class Render_EditorPlaceHolder : EditorRenderer
    {
        public Render_EditorPlaceHolder(Context context) : base(context) { }
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (Element == null)
                return;
            // The export attribute registers this renderer for EditorOzel, so the cast matches the
            // element it receives.
            var element = (EditorOzel)Element;
            Control.Hint = element.Placeholder;
            Control.SetHintTextColor(element.PlaceholderColor.ToAndroid());
        }
    }
}
