/*
 * Draws one circle on a Google map for HaritaDaireli. The circle is captured when the element
 * attaches and drawn in OnMapReady once GetMapAsync delivers the native map. Later Circle property
 * changes clear the map and draw the new circle. The circle field holds the latest circle for
 * whichever of these paths runs.
 */
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using RendaRen;
using RendaRen.Droid;
using System.ComponentModel;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(HaritaDaireli), typeof(Render_HaritaDaireli))]
namespace RendaRen.Droid
{
    public class Render_HaritaDaireli : MapRenderer
    {
        CustomCircle circle;
        public Render_HaritaDaireli(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var formsMap = (HaritaDaireli)e.NewElement;
                circle = formsMap.Circle;
                // GetMapAsync returns before the map exists; OnMapReady receives it later, and the
                // first drawing waits for that.
                Control.GetMapAsync(this);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Circle")
            {
                var formsMap = sender as HaritaDaireli;
                // Until the map is ready there is no native map: OnMapReady draws the newest circle.
                circle = formsMap.Circle;
                if (formsMap.Circle != null && NativeMap != null)
                {
                    // Clear removes every shape, marker and overlay on the map, not only the
                    // earlier circle.
                    NativeMap.Clear();

                    var Circle = formsMap.Circle;
                    var circleOptions = new CircleOptions();
                    circleOptions.InvokeCenter(new LatLng(Circle.Position.Latitude, Circle.Position.Longitude));
                    circleOptions.InvokeRadius(Circle.Radius);
                    // Fill and stroke use the same colour value as in OnMapReady, and with a
                    // stroke width of 0 only the fill shows.
                    circleOptions.InvokeFillColor(1728018809);
                    circleOptions.InvokeStrokeColor(1728018809);
                    circleOptions.InvokeStrokeWidth(0f);
                    NativeMap.AddCircle(circleOptions);
                }
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            // With no circle yet, nothing extra is drawn until a Circle property change arrives.
            if (circle == null)
                return;
            var circleOptions = new CircleOptions();
            circleOptions.InvokeCenter(new LatLng(circle.Position.Latitude, circle.Position.Longitude));
            circleOptions.InvokeRadius(circle.Radius);
            circleOptions.InvokeFillColor(1728018809);
            circleOptions.InvokeStrokeColor(1728018809);
            circleOptions.InvokeStrokeWidth(0f);
            NativeMap.AddCircle(circleOptions);
        }

    }
}
