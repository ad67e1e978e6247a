/*
 * Android launcher activity that sets up Xamarin.Forms, maps, popups, ads, image caching and
 * carousel views, then loads the shared App. It also hands the launching intent to the push
 * notification plugin. On Android 6.0 (M) and later it asks at runtime for phone state, camera and
 * storage permissions. The results are forwarded to the permissions plugin. The activity publishes
 * itself through a static property for code that needs it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Plugin.PushNotification;
using Android.Gms.Ads;
using Android.Content;
using Rg.Plugins.Popup;
using Xamarin.Forms.Platform.Android;


namespace RendaRen.Droid
{
    [Activity(Label = "RendaRen", MainLauncher = true, Theme = "@style/MyTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Assigned at the start of OnCreate, so it holds the most recently created instance and is
        /// null before that.
        /// </summary>
        internal static MainActivity GlobalContextimiz { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {

            // Assigned before base.OnCreate so the Forms activity uses these layouts for its tab
            // bar and toolbar.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            GlobalContextimiz = this;

            base.OnCreate(bundle);
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.FormsMaps.Init(this, bundle);
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            MobileAds.Initialize(ApplicationContext, "YOUR_ADMOB_AD_UNIT_ID");
            FFImageLoading.Forms.Droid.CachedImageRenderer.Init(true);
            CarouselView.FormsPlugin.Android.CarouselViewRenderer.Init();
            // The Init calls above come first so the shared App's pages can use those renderers
            // and plugins.
            LoadApplication(new App());
            // A notification that launched the activity is handled through this intent.
            PushNotificationManager.ProcessIntent(Intent, true);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                try
                {
                    // Uses request code 1, and any exception from the request is discarded.
                    RequestPermissions(new string[]
     {
                    Android.Manifest.Permission.ReadPhoneState,
                    Android.Manifest.Permission.Camera,
                    Android.Manifest.Permission.ReadExternalStorage,
                    Android.Manifest.Permission.WriteExternalStorage
     }, 1);
                }
                catch
                {
                }
            }

        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                // All request codes go to the plugin, and exceptions are discarded.
                Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            catch
            {
            }
        }
    }
}
