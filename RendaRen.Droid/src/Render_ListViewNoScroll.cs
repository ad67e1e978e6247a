/*
 * Renders ListViewNoScroll with its vertical scrollbar hidden. It also consumes every touch move
 * event before it reaches the list, so dragging cannot scroll it while other touch actions still
 * pass through.
 */
using RendaRen;
using RendaRen.Droid;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;

[assembly: ExportRenderer(typeof(ListViewNoScroll), typeof(Render_ListViewNoScroll))]
namespace RendaRen.Droid
{
    public class Render_ListViewNoScroll : ListViewRenderer
    {
        public Render_ListViewNoScroll() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
                return;

            Control.VerticalScrollBarEnabled = false;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Returning true marks the move as handled without dispatching it to the list or its
            // children.
            if(e.ActionMasked==MotionEventActions.Move)
            {
                return true;
            }
            return base.DispatchTouchEvent(e);
        }
    }
}
