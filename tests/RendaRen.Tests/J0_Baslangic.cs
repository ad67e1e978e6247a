/*
 * Checks a cold start: the navigation root holds the main tabbed page with its four tabs in order,
 * and every DependencyService registration resolves. It also checks that the reference lists and
 * the default postcode are loaded and that a guest log row is written.
 */
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    [Collection("Uygulama")]
    public class J0_Baslangic
    {
        [Fact]
        public void Start_ShowsTheMainPageWithItsFourTabs_AndLoadsTheReferenceData()
        {
            int loglar = Uygulama.WS.ExecScalar_Cmdint("SELECT COUNT(*) FROM tLogMobil");
            // The page, the tab titles and the service instances are all read inside one
            // Launcher.Invoke call and come back as a tuple for the asserts.
            var (sayfa, sekmeler, servisler) = Launcher.Invoke(() =>
            {
                var nav = (NavigationPage)Application.Current.MainPage;
                var ana = (AnaSayfa)nav.CurrentPage;
                return (ana, ana.Children.Select(c => c.Title).ToArray(), new object[]
                {
                    DependencyService.Get<WebServisimiz>(), DependencyService.Get<DS_DosyaIslemleri>(),
                    DependencyService.Get<DS_CihazBilgileri>(), DependencyService.Get<DS_AraEpostaMesaj>(),
                    DependencyService.Get<DS_LoadingYap>(), DependencyService.Get<DS_ResimResize>()
                });
            });

            Assert.NotNull(sayfa);
            Assert.Equal(new[] { "Suchen", "Kategorie", "Marke", "Mein Konto" }, sekmeler);
            Assert.All(servisler, Assert.NotNull);
            Assert.NotEmpty(Classlar._UrunGruplari1List_string);
            Assert.NotEmpty(Classlar._MarkaList_string);
            Assert.Equal("10178", App.Global_PostaKodu);
            // The guest log row is checked through Uygulama.Bekle with a condition, not through a
            // single query, and the row must carry a non-empty IMEI.
            Assert.True(Uygulama.Bekle(() => Uygulama.WS.ExecScalar_Cmdint("SELECT COUNT(*) FROM tLogMobil WHERE EPosta = 'Vatandaş' AND IMEI <> ''") > 0));
        }
    }
}
