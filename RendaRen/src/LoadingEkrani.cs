/*
 * Shows and hides a platform loading overlay through a dependency service; Ac is async void, so
 * callers cannot await its 100 ms delay.
 */
namespace RendaRen
{
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class LoadingEkrani
    {
        public static async void Ac()
        {
            DependencyService.Get<DS_LoadingYap>().LoadingAc("Wird geladen...");
            await Task.Delay(100);
        }

        public static void Kapat()
        {
            DependencyService.Get<DS_LoadingYap>().LoadingKapat();
        }
    }
}
