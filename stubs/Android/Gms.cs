// Stand-in for Google Play services' bindings: Android.Gms.Ads (AdMob) and Android.Gms.Maps(.Model) (Google Maps).
// The ad stand-in has no ad to serve: every LoadAd ends in OnAdFailedToLoad(3) (no fill), later on the main thread.
// The map stand-in draws nothing; it records the circles added and the clears (GoogleMap.Circles / ClearCount).
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Context context, string applicationCode) { }
    }

    public sealed class AdSize : Java.Lang.Object
    {
        readonly string name;
        AdSize(string name) { this.name = name; }
        public static readonly AdSize SmartBanner = new AdSize("SMART_BANNER");
        public override string ToString() => name;
    }

    public sealed class AdRequest : Java.Lang.Object
    {
        public const int ErrorCodeNoFill = 3;
        AdRequest() { }

        public sealed class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdClosed() { }
        public virtual void OnAdFailedToLoad(int errorCode) { }
        public virtual void OnAdLoaded() { }
    }

    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context) { }

        public AdSize AdSize { get; set; }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        /// <summary>Ad requests made on this view.</summary>
        public int RequestCount { get; private set; }

        public void LoadAd(AdRequest request)
        {
            RequestCount++;
            MainThread.Post(() =>
            {
                StandIn.Print("AdView: ad request" + (string.IsNullOrEmpty(AdUnitId) ? "" : " (" + AdUnitId + ")") + " -> no ad to serve: OnAdFailedToLoad(" + AdRequest.ErrorCodeNoFill + ", no fill)");
                AdListener?.OnAdFailedToLoad(AdRequest.ErrorCodeNoFill);
            });
        }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : ViewGroup
    {
        public MapView(Context context) : base(context) { }

        /// <summary>The map behind this view (stand-in: there from the start; handed out by GetMapAsync).</summary>
        public GoogleMap Map { get; } = new GoogleMap();

        /// <summary>As on Android, the callback comes later, on the main thread.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback) => MainThread.Post(() => callback.OnMapReady(Map));
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly List<Circle> circles = new List<Circle>();
        internal GoogleMap() { }

        /// <summary>The circles on the map now.</summary>
        public IReadOnlyList<Circle> Circles => circles;
        /// <summary>How many circles were ever added, and how many times the map was cleared.</summary>
        public int AddedCount { get; private set; }
        public int ClearCount { get; private set; }

        public Circle AddCircle(CircleOptions options)
        {
            var c = new Circle(options);
            circles.Add(c);
            AddedCount++;
            return c;
        }

        public void Clear()
        {
            circles.Clear();
            ClearCount++;
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    public sealed class CircleOptions : Java.Lang.Object
    {
        public LatLng Center { get; private set; }
        public double Radius { get; private set; }
        public int FillColor { get; private set; }
        public int StrokeColor { get; private set; } = unchecked((int)0xFF000000);
        public float StrokeWidth { get; private set; } = 10f;

        public CircleOptions InvokeCenter(LatLng center) { Center = center; return this; }
        public CircleOptions InvokeRadius(double radius) { Radius = radius; return this; }
        public CircleOptions InvokeFillColor(int color) { FillColor = color; return this; }
        public CircleOptions InvokeStrokeColor(int color) { StrokeColor = color; return this; }
        public CircleOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
    }

    public sealed class Circle : Java.Lang.Object
    {
        internal Circle(CircleOptions o)
        {
            Center = o.Center; Radius = o.Radius; FillColor = o.FillColor; StrokeColor = o.StrokeColor; StrokeWidth = o.StrokeWidth;
        }

        public LatLng Center { get; }
        /// <summary>Metres.</summary>
        public double Radius { get; }
        public int FillColor { get; }
        public int StrokeColor { get; }
        public float StrokeWidth { get; }
        public override string ToString() => $"circle {Center} r={Radius} m";
    }
}
