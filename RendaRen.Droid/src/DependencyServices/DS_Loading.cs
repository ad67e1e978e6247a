/*
 * Shows and hides a loading indicator from shared code through AndHUD. Both calls use
 * MainActivity.GlobalContextimiz, so LoadingKapat dismisses the indicator that LoadingAc showed on
 * that context.
 */
using Xamarin.Forms;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(RendaRen.Droid.DependencyServices.DS_Loading))]
namespace RendaRen.Droid.DependencyServices
{
    class DS_Loading : DS_LoadingYap
    {
        public void LoadingAc(string GelenKelime)
        {
            // The Black mask type dims the screen behind the message while the indicator is shown.
            AndroidHUD.AndHUD.Shared.Show(MainActivity.GlobalContextimiz, GelenKelime, 100, AndroidHUD.MaskType.Black, null, null, true, null);
        }
        public void LoadingKapat()
        {
            AndroidHUD.AndHUD.Shared.Dismiss(MainActivity.GlobalContextimiz);
        }
    }
}
