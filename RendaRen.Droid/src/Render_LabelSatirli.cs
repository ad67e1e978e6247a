/*
 * Limits a LabelSatirli's native text view to the number of lines in its KacSatir property, set
 * when a new element attaches.
 */
using RendaRen;
using RendaRen.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(LabelSatirli), typeof(Render_LabelSatirli))]
namespace RendaRen.Droid
{
    public class Render_LabelSatirli:LabelRenderer
    {
        public Render_LabelSatirli()
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement!=null)
            {
                var element = e.NewElement as LabelSatirli;
                Control.SetMaxLines(element.KacSatir);
            }
        }
    }
}
