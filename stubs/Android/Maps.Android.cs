// Stand-in for Xamarin.Forms.Maps.Android (Xamarin.Forms.Maps' Android platform): Xamarin.FormsMaps.Init and the
// MapRenderer that puts a Google MapView (Android.Gms.Maps stand-in) under a Xamarin.Forms.Maps.Map. The base renderer
// only creates the MapView; when a subclass asks GetMapAsync, OnMapReady sets NativeMap.
using global::Android.Gms.Maps;
using Xamarin.Forms.Platform.Android;
using AContext = global::Android.Content.Context;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Maps.Map), typeof(Xamarin.Forms.Maps.Android.MapRenderer))]

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        public MapRenderer(AContext context) : base(context) { }

        protected GoogleMap NativeMap { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null) SetNativeControl(new MapView(Context));
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map) => OnMapReady(map);

        protected virtual void OnMapReady(GoogleMap map)
        {
            if (map != null) NativeMap = map;
        }
    }
}
