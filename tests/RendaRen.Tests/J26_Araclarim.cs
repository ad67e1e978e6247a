/*
 * Tests the "my vehicles" screen for a user created and logged in by the constructor, checking the
 * list on screen against rows in tFavoriAracMarkalar. Vehicles are added through the "Neu" popup
 * with its three pickers, deleted through a confirmed dialog, and in one test added and removed by
 * the star on Turler. Each test gets a fresh instance, so each starts with its own user and no
 * vehicles. Dispose deletes that user's vehicles and user and restarts the app.
 */
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>My vehicles, for a user made here and logged in through Mein Konto (not kept: "Eingeloggt bleiben" off).</summary>
    [Collection("Uygulama")]
    public class J26_Araclarim : IDisposable
    {
        /// <summary>
        /// "i6-" and 10 GUID hex digits keep each instance's user apart.
        /// </summary>
        readonly string eposta = "i6-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.org";
        readonly int id;

        public J26_Araclarim()
        {
            // The user gets a postal code, district, city and coordinates along with the log-in
            // fields.
            id = Convert.ToInt32(Uygulama.Db("INSERT INTO tUsers (AdiSoyadi, EPosta, Pass, Durumu, PostaKodu, Ilce, Sehir, Lat, Lng) " +
                "VALUES ('I6 Fahrer', @p0, 'geheim6', 'Aktif', '10178', 'Mitte', 'Berlin', '52.52', '13.41') RETURNING KayitId", eposta));
            try
            {
                // Log-in is started from the main page.
                Katalog.AnaSayfayaDon();
                Surucu.GirisYap(eposta, "geheim6", false);
                // Waiting for the vehicles row of the account menu confirms the log-in got
                // through.
                Surucu.Bul<Label>(l => l.Text == Kelimeler.Baslik_Araclarim);
                Assert.Equal(id, App.Global_KullaniciId);
            }
            catch { Dispose(); throw; }
        }

        public void Dispose()
        {
            Surucu.Temizle();
            // Vehicles are removed before the user they name.
            Uygulama.Db("DELETE FROM tFavoriAracMarkalar WHERE KullaniciId = @p0", id);
            Uygulama.Db("DELETE FROM tUsers WHERE KayitId = @p0", id);
            Uygulama.YenidenBaslat();
        }

        /// <summary>
        /// Newest KayitId for this exact vehicle, or 0 when there is none; a higher value after a
        /// second save means the row was replaced.
        /// </summary>
        int Satir(string marka, string model, string tip) => Uygulama.DbSayi("SELECT COALESCE(MAX(KayitId), 0) FROM tFavoriAracMarkalar " +
            "WHERE KullaniciId = @p0 AND AracMarka = @p1 AND AracModel = @p2 AND AracTip = @p3", id, marka, model, tip);

        int Araclar => Uygulama.DbSayi("SELECT COUNT(*) FROM tFavoriAracMarkalar WHERE KullaniciId = @p0", id);

        static void MenudenAc()
        {
            // The last ListView on screen is taken as the account menu.
            var menu = Surucu.Hepsi<ListView>().Last();
            Surucu.Satir(menu, Launcher.Invoke(() => menu.ItemsSource.Cast<Tab_Konto.ListView_ModelObjectimiz>().ToList().FindIndex(x => x.Metin == Kelimeler.Baslik_Araclarim)));
            Surucu.Gel<Araclarim>();
        }

        /// <summary>"Neu", the three pickers (null: leave it), "Speichern"; back on the list once saved.</summary>
        static Picker[] Neu(string marka, string model, string tip, bool kaydedilir = true)
        {
            // Pickers are in order brand, model, type.
            Surucu.Menu("Neu");
            Surucu.Gel<Rg.Plugins.Popup.Pages.PopupPage>();
            var p = Surucu.Hepsi<Picker>().ToArray();
            if (marka != null) Surucu.Sec(p[0], marka);
            if (model != null) Surucu.Sec(p[1], model);
            if (tip != null) Surucu.Sec(p[2], tip);
            Surucu.Dokun(Kelimeler.Kaydet);
            // With kaydedilir false the popup is expected to stay open (a warning or a failed
            // save), so the list is not waited for.
            if (kaydedilir) Surucu.Gel<Araclarim>();
            return p;
        }

        /// <summary>
        /// Turns a card row into a short string, e.g. "Marke|BMW|Modell|3er|Typ|320d" →
        /// "BMW|Modell|3er|Typ|320d" → "BMW 3er|Typ|320d" → "BMW 3er 320d".
        /// </summary>
        static string[] Liste() => Katalog.Satirlar<Araclarim>().Select(s => s.Replace("Marke|", "").Replace("|Modell|", " ").Replace("|Typ|", " ")).ToArray();

        [Fact]
        public void J26_MeineFahrzeuge_AddWithTheNeuPopup_OpenInTurler_Delete()
        {
            MenudenAc();
            Surucu.Bul<Label>(l => l.Text == "Keine Fahrzeuge vorhanden");

            // Saving with no brand chosen must warn and store nothing.
            Neu(null, null, null, kaydedilir: false);
            Assert.True(Surucu.Uyari(Kelimeler.Seciniz_Marka));
            Surucu.Dokun(Kelimeler.Vazgec);
            Surucu.Gel<Araclarim>();
            Assert.Equal(0, Araclar);

            // the server fails the save: the popup stays, saving can be tried again, cancelling closes it
            using (Uygulama.SunucuHatasi("tFavoriAracMarkalar", "INSERT"))
            {
                Neu("BMW", "3er", "320d", kaydedilir: false);
                Assert.True(Surucu.Uyari(Kelimeler.HataOlustu));
                // After the failed save the Kaydet button is enabled again, so the save can be
                // retried.
                Assert.True(Uygulama.Bekle(() => Surucu.Bul<Button>(b => b.Text == Kelimeler.Kaydet).IsEnabled));
            }
            Surucu.Dokun(Kelimeler.Vazgec);
            Surucu.Gel<Araclarim>();
            // Closing the popup after the failure must not have crashed the app.
            Assert.Null(Launcher.Crash);
            Assert.Equal(0, Araclar);

            Neu("BMW", "3er", "320d");
            Neu("Opel", "Corsa", "1.4");
            // The newest vehicle is listed first.
            Assert.Equal(new[] { "Opel Corsa 1.4", "BMW 3er 320d" }, Liste());
            Assert.NotEqual(0, Satir("BMW", "3er", "320d"));

            Katalog.Satira("320d");
            Assert.Equal(new[] { "Marke", "BMW", "Modell", "3er", "Typ", "320d" }, Katalog.Kart<Turler>());
            Surucu.Geri();

            // The confirmation is answered before the delete icon is tapped; the asserts show the
            // top row, Opel, is the one removed.
            Surucu.Cevapla("Ja");
            Surucu.Dokun("Sil.png");
            Assert.True(Surucu.Uyari(Kelimeler.FavoriAracSilinsinMi));
            Assert.True(Uygulama.Bekle(() => Liste().Length == 1));
            Assert.Equal(new[] { "BMW 3er 320d" }, Liste());
            Assert.Equal(0, Satir("Opel", "Corsa", "1.4"));
            Assert.Equal(1, Araclar);
        }

        [Fact]
        public void NeuPopup_BrandPreselectsAlle_SameVehicleAgainReplacesItsRow_DeleteCanBeDeclined_ListFilter()
        {
            MenudenAc();
            var p = Neu("Volkswagen", null, null);
            // Choosing only a brand leaves model and type on "Alle", and that is saved.
            Assert.Equal(new object[] { "Alle", "Alle" }, Launcher.Invoke(() => new[] { p[1].SelectedItem, p[2].SelectedItem }));
            Assert.Equal(new[] { "Volkswagen Alle Alle" }, Liste());

            Neu("BMW", "5er", "520d");
            int erste = Satir("BMW", "5er", "520d");
            Neu("BMW", "5er", "520d");
            int ikinci = Satir("BMW", "5er", "520d");
            // Saving the same vehicle again gives a new, higher KayitId while the count stays at
            // 2: the old row is replaced, not duplicated.
            Assert.True(ikinci > erste);
            Assert.Equal(2, Araclar);
            Assert.Equal(new[] { "BMW 5er 520d", "Volkswagen Alle Alle" }, Liste());
            // The replaced row moves to the top of the list.
            Assert.Equal(ikinci, Launcher.Invoke(() => Katalog.Liste().ItemsSource.Cast<ModelObject_FavoriAracMarkalar>().First().KayitId));

            // Declining the confirmation leaves both vehicles stored.
            Surucu.Cevapla("Nein");
            Surucu.Dokun("Sil.png");
            Assert.True(Surucu.Uyari(Kelimeler.FavoriAracSilinsinMi));
            Launcher.Invoke(() => { });
            Assert.Equal(2, Araclar);

            // "5er 52" matches only the BMW row; the empty filter brings both back.
            Katalog.Ara("5er 52");
            Assert.Equal(new[] { "BMW 5er 520d" }, Liste());
            Katalog.Ara("");
            Assert.Equal(2, Liste().Length);
        }

        [Fact]
        public void TurlerStar_ForALoggedInUsersFullVehicle_AddsThenRemovesIt()
        {
            // Opened with "Alle Typen", the vehicle is not full, so no star is shown.
            Surucu.Ac(() => new Turler("Arac_Markalar", "BMW", "3er", "Alle Typen"));
            Katalog.Kart<Turler>();
            Assert.Empty(Surucu.Hepsi<Image>().Where(i => i.Source is FileImageSource f && f.File.StartsWith("Fav")));

            // a type without a model: the star stands beside the rows there are
            Surucu.Ac(() => new Turler("Arac_Markalar", "Opel", "Alle Modellen", "1.6 CDTI"));
            // With "Alle Modellen" the card leaves out the Modell rows and still shows the star.
            Assert.Equal(new[] { "Marke", "Opel", "Typ", "1.6 CDTI" }, Katalog.Kart<Turler>());
            Surucu.Bul<Image>(i => i.Source is FileImageSource f && f.File == "FavHayirSari.png");

            Surucu.Ac(() => new Turler("Arac_Markalar", "Opel", "Astra", "1.6 CDTI"));
            Katalog.Kart<Turler>();
            // The first tap stores the vehicle and fills the star; the second removes the row
            // again.
            Surucu.Dokun("FavHayirSari.png");
            Surucu.Bul<Image>(i => i.Source is FileImageSource f && f.File == "FavEvetSari.png");
            Assert.NotEqual(0, Satir("Opel", "Astra", "1.6 CDTI"));
            Surucu.Dokun("FavEvetSari.png");
            Surucu.Bul<Image>(i => i.Source is FileImageSource f && f.File == "FavHayirSari.png");
            Assert.Equal(0, Araclar);
        }
    }
}
