using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using RendaRen.SegmentedControlumuz;
using Syncfusion.SfAutoComplete.XForms;
using Xamarin.Forms;
using Xunit;
using Image = Xamarin.Forms.Image;
using Size = System.Drawing.Size;

namespace RendaRen.Tests
{
    /// <summary>
    /// J20–J22, J28: post a listing, my listings, edit a listing, the loading indicator. Each test logs in a user of
    /// its own (through Tab_Konto's form) and restarts the app as a guest at the end.
    /// </summary>
    [Collection("Uygulama")]
    public class J20_Ilanlarim : IDisposable
    {
        readonly string eposta = "i8-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@test.example";
        readonly string isaret = "I8" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant();
        readonly int kullanici;
        static string Depo => Path.Combine(Uygulama.Klasor, "storage", "Ilan");

        public J20_Ilanlarim()
        {
            kullanici = Uygulama.DbSayi("INSERT INTO tUsers (AdiSoyadi, EPosta, Tel, Pass, Adres, Ilce, PostaKodu, Sehir, Lat, Lng, Durumu) " +
                "VALUES ('Ilan Tester', @p0, '0151 8888', 'geheim1', 'Torstr. 1', 'Mitte', '10178', 'Berlin', '52.5234743092278', '13.4122033308763', 'Aktif') RETURNING KayitId", eposta);
            Launcher.Invoke(() => AnaSayfa.Sayfa.CurrentPage = AnaSayfa.Sayfa.Children[3]);
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "E-Mail"), eposta);
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Passwort"), "geheim1");
            Launcher.Invoke(() => Surucu.Bul<Switch>().IsToggled = false);
            Surucu.Dokun("Einloggen");
            Assert.True(Uygulama.Bekle(() => App.Global_KullaniciId == kullanici));
        }

        public void Dispose()
        {
            Uygulama.YenidenBaslat();
            Surucu.Temizle();
            Plugin.Media.MediaImplementation.DateiFragen = soru => Task.FromResult<string>(null);
            Uygulama.Db("DELETE FROM tIlanlar WHERE KaydedenId = @p0", kullanici);
            Uygulama.Db("DELETE FROM tUsers WHERE KayitId = @p0", kullanici);
        }

        [Fact]
        public void J20_NeueAnzeige_SavesTheListingWithItsPhotosVehicleAndPlace()
        {
            string galerie = Resim(2000, 1000), kamera = Resim(600, 900);
            Plugin.Media.MediaImplementation.DateiFragen = soru => Task.FromResult(soru == "Kamera" ? kamera : galerie);
            Surucu.Menu("Neue Anzeige");
            var sayfa = Surucu.Gel<Tab_IlanVer>();

            Surucu.Cevapla(Kelimeler.GaleridenSec);
            Surucu.Dokun("FotoSec.png");
            Assert.True(Uygulama.Bekle(() => sayfa.Resim1Byte != null));
            Surucu.Cevapla(Kelimeler.FotografCek);
            Surucu.Dokun("FotoSec.png");
            Assert.True(Uygulama.Bekle(() => sayfa.Resim2Byte != null));

            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Titel *"), "bremsscheiben vorne " + isaret);
            Surucu.Yaz(Surucu.Bul<Editor>(), "Zwei Scheiben, kaum gefahren.");
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "0"), "45,50");
            Segment("VB", 1);
            Segment("Gebraucht", 1);
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Bremsanlage")), "Bremsanlage");
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Bremsscheiben")), "Bremsscheiben");

            Fahrzeug("0603", "BJN");
            Assert.Equal("Volkswagen\nGolf\n1.4 TSI\n0603/BJN", Launcher.Invoke(() => Tab_IlanVer.lbl_Fahrzeug.Text));

            Dokun(Surucu.Hepsi<Image>().Where(i => (i.Source as FileImageSource)?.File == "Beyaz_Duzenle.png").Last());
            Surucu.Gel<Tab_IlanVer_Personlich>();
            var plz = Surucu.Bul<SfAutoComplete>();
            Launcher.Invoke(() => { var o = (ModelObject_PostaKodlari)plz.Oneriler("10405").Single(); plz.Text = o.PostaKoduTum; plz.SelectedItem = o; });
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Telefon"), "0151 4242");
            Surucu.Menu("Fertig");
            Surucu.Gel<Tab_IlanVer>();
            Assert.Equal("Ilan Tester - 0151 4242\nTorstr. 1\n10405 - Prenzlauer Berg", Launcher.Invoke(() => Tab_IlanVer.lbl_Adres.Text));

            string konsol = Yakala(() => Surucu.Dokun("Anzeige aufgeben"), k => k.Contains("AndHUD: dismissed"));
            Assert.True(Surucu.Uyari(Kelimeler.IlanKaydedildi));
            Surucu.Gel<Tab_Konto>();

            var id = Uygulama.DbSayi("SELECT KayitId FROM tIlanlar WHERE KaydedenId = @p0", kullanici);
            string Alan(string ad) => (string)Uygulama.Db("SELECT " + ad + "::text FROM tIlanlar WHERE KayitId = @p0", id);
            Assert.Equal("BREMSSCHEIBEN VORNE " + isaret, Alan("Baslik"));
            Assert.Equal(new[] { "45.50", " VB", "Bremsanlage", "Bremsscheiben", "Gebraucht", "Original" },
                new[] { "Fiyat", "FiyatVB", "UrunGrup1", "UrunGrup2", "UrunDurumu", "UretimDurumu" }.Select(Alan));
            Assert.Equal(new[] { "Volkswagen", "Golf", "1.4 TSI", "0603", "BJN" }, new[] { "AracMarka", "AracModel", "AracTip", "HSN", "TSN" }.Select(Alan));
            Assert.Equal(new[] { "10405", "Prenzlauer Berg", "Berlin", "52.5335", "0151 4242", "Evet" }, new[] { "PostaKodu", "Ilce", "Sehir", "Lat", "Tel", "YayindaMi" }.Select(Alan));

            // photos: resized to 1280 on the long side, stored as Ilan/<id>_<n>_<time>, the names the row holds
            Assert.Matches("^" + id + @"_1_\d{17}$", Alan("Resim1"));
            Assert.Matches("^" + id + @"_2_\d{17}$", Alan("Resim2"));
            Assert.Equal("", Alan("Resim3"));
            using (var b = new Bitmap(Path.Combine(Depo, Alan("Resim1")))) Assert.Equal(new Size(1280, 640), b.Size);
            using (var b = new Bitmap(Path.Combine(Depo, Alan("Resim2")))) Assert.Equal(new Size(853, 1280), b.Size);

            // J28 with it: the save shows the loading indicator and closes it
            Assert.Contains("AndHUD: Wird geladen...", konsol);
        }

        // ---- helpers of these jobs ----

        /// <summary>A picture file of this size.</summary>
        static string Resim(int en, int boy)
        {
            string yol = Path.Combine(Uygulama.Klasor, "resim-" + Guid.NewGuid().ToString("N") + ".jpg");
            Directory.CreateDirectory(Uygulama.Klasor);
            using (var b = new Bitmap(en, boy))
            {
                using (var g = Graphics.FromImage(b)) g.Clear(System.Drawing.Color.SteelBlue);
                b.Save(yol, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            return yol;
        }

        /// <summary>Taps the view (or its nearest parent) that has a tap gesture.</summary>
        static void Dokun(Element oge) => Launcher.Invoke(() =>
        {
            for (var x = oge; x != null; x = x.Parent)
                if (x is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer t) { t.SendTapped(v); return; }
        });

        /// <summary>Chooses segment i of the segmented control that offers this text.</summary>
        static void Segment(string metin, int i)
        {
            var s = Surucu.Bul<SegmentedControl>(x => x.Children.Any(c => c.Text == metin));
            Launcher.Invoke(() => s.SelectedSegment = i);
        }

        /// <summary>The vehicle popup: types HSN and TSN, "Speichern".</summary>
        static void Fahrzeug(string hsn, string tsn)
        {
            Surucu.Dokun("Beyaz_Duzenle.png");
            Surucu.Gel<Rg.Plugins.Popup.Pages.PopupPage>();
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder.StartsWith("HSN")), hsn);
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder.StartsWith("TSN")), tsn);
            Surucu.Dokun(Kelimeler.Kaydet);
            Assert.True(Uygulama.Bekle(() => !(Surucu.Sayfa is Rg.Plugins.Popup.Pages.PopupPage)));
        }

        /// <summary>Runs the steps with the console captured, until what it printed satisfies bitti (at most 10 s).</summary>
        static string Yakala(Action adimlar, Func<string, bool> bitti)
        {
            var eski = Console.Out;
            var yazi = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(yazi));
            try { adimlar(); Uygulama.Bekle(() => bitti(yazi.ToString())); return yazi.ToString(); }
            finally { Console.SetOut(eski); eski.Write(yazi.ToString()); }
        }
    }
}
