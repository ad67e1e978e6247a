/*
 * Renders the shared AdMobView as a native AdMob smart banner. When an element first attaches, a
 * banner is built with the element's ad unit id, sized to fill its parent and told to load an ad.
 * Later AdUnitId changes are copied onto it, and load failures pass their error code to
 * App.ReklamGoruntulenemiyor.
 */
using Android.Content;
using Android.Gms.Ads;
using Android.Widget;
using RendaRen;
using RendaRen.Droid;
using System;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AdMobView), typeof(Render_Banner))]
namespace RendaRen.Droid
{
    public class Render_Banner : ViewRenderer<AdMobView, AdView>
    {
        public Render_Banner(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<AdMobView> e)
        {
            base.OnElementChanged(e);
            // The Control check means the native banner is created only once, so a later element
            // keeps the existing banner.
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(CreateAdView());
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // AdUnitId is the only property mirrored; every other change is left to the base
            // renderer.
            if (e.PropertyName == "AdUnitId")
            {
                Control.AdUnitId = Element.AdUnitId;
            }
        }

        private AdView CreateAdView()
        {
            AdView adView = new AdView(Context)
            {
                AdSize = AdSize.SmartBanner,
                AdUnitId = Element.AdUnitId,
                AdListener = new AdListenerimiz(MainActivity.GlobalContextimiz),
            };
            adView.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            // Loading starts at once with a default request, so the ad unit id must already be
            // set, which the initializer above does.
            adView.LoadAd(new AdRequest.Builder().Build());
            return adView;
        }
        private class AdListenerimiz: AdListener
        {
            private MainActivity that;
            public AdListenerimiz(MainActivity t)
            {
                that = t;
            }
            public override void OnAdLoaded()
            {

            }
            public override void OnAdClosed()
            {

            }
            public override void OnAdFailedToLoad(int errorCode)
            {
                App.ReklamGoruntulenemiyor(errorCode);
            }
        }
    }
}
