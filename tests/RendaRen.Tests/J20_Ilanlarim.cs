/*
 * Posts, lists, edits and deletes listings through the app as a freshly created user, then checks
 * tIlanlar and the photo folder directly. The constructor inserts the user with a unique email and
 * waits until App.Global_KullaniciId holds its id. Dispose resets the photo-picker hook and
 * deletes the user's listings and the user. Photo picking goes through
 * Plugin.Media.MediaImplementation.DateiFragen, which the tests point at files made by Resim. The
 * Uygulama.SunucuHatasi and Uygulama.DepoKapali scopes make server deletes or photo storage fail
 * inside a using block.
 */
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
        /// <summary>
        /// This is new for each test instance, so no two tests log in as the same user.
        /// </summary>
        readonly string eposta = "i8-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@test.example";
        /// <summary>
        /// It is upper case because saved titles come back upper-cased, as J20 checks.
        /// </summary>
        readonly string isaret = "I8" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant();
        /// <summary>
        /// The user's KayitId; Dispose and the checks find the user's listings through KaydedenId =
        /// kullanici.
        /// </summary>
        readonly int kullanici;
        /// <summary>
        /// Stored listing photos land here; the checks open files in it by the names the row holds.
        /// </summary>
        static string Depo => Path.Combine(Uygulama.Klasor, "storage", "Ilan");

        public J20_Ilanlarim()
        {
            // The stored PLZ 10115 Mitte is what J20 expects the personal form to show.
            kullanici = Uygulama.DbSayi("INSERT INTO tUsers (AdiSoyadi, EPosta, Tel, Pass, Adres, Ilce, PostaKodu, Sehir, Lat, Lng, Durumu) " +
                "VALUES ('Ilan Tester', @p0, '0151 8888', 'geheim1', 'Torstr. 1', 'Mitte', '10115', 'Berlin', '52.5323', '13.3846', 'Aktif') RETURNING KayitId", eposta);
            Uygulama.YenidenBaslat();   // a guest on the main page, whatever a test before left
            Surucu.GirisYap(eposta, "geheim1", false);
            // The login is awaited until the app holds this user's id.
            Assert.True(Uygulama.Bekle(() => App.Global_KullaniciId == kullanici));
        }

        public void Dispose()
        {
            Uygulama.YenidenBaslat();
            Surucu.Temizle();
            // Later tests get a hook that picks nothing instead of this test's files.
            Plugin.Media.MediaImplementation.DateiFragen = soru => Task.FromResult<string>(null);
            // The listings go first, found by KaydedenId, and then the user.
            Uygulama.Db("DELETE FROM tIlanlar WHERE KaydedenId = @p0", kullanici);
            Uygulama.Db("DELETE FROM tUsers WHERE KayitId = @p0", kullanici);
        }

        [Fact]
        public void J20_NeueAnzeige_SavesTheListingWithItsPhotosVehicleAndPlace()
        {
            // One landscape picture for the gallery and one portrait picture for the camera, so
            // both resize directions are checked.
            string galerie = Resim(2000, 1000), kamera = Resim(600, 900);
            // The hook answers "Kamera" with the portrait file and any other question with the
            // landscape one.
            Plugin.Media.MediaImplementation.DateiFragen = soru => Task.FromResult(soru == "Kamera" ? kamera : galerie);
            Surucu.Menu("Neue Anzeige");
            var sayfa = Surucu.Gel<Tab_IlanVer>();

            // The source question is answered before each tap: the gallery fills Resim1, then the
            // camera fills Resim2.
            Surucu.Cevapla(Kelimeler.GaleridenSec);
            Surucu.Dokun("FotoSec.png");
            Assert.True(Uygulama.Bekle(() => sayfa.Resim1Byte != null));
            Surucu.Cevapla(Kelimeler.FotografCek);
            Surucu.Dokun("FotoSec.png");
            Assert.True(Uygulama.Bekle(() => sayfa.Resim2Byte != null));

            // The title is typed in lower case and saved upper-cased (see Baslik below).
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Titel *"), "bremsscheiben vorne " + isaret);
            Surucu.Yaz(Surucu.Bul<Editor>(), "Zwei Scheiben, kaum gefahren.");
            // With the comma decimal "45,50" typed here, the row is expected to hold "45.50".
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "0"), "45,50");
            // VB segment 1 is saved as " VB", leading space included.
            Segment("VB", 1);
            Segment("Gebraucht", 1);
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Bremsanlage")), "Bremsanlage");
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Bremsscheiben")), "Bremsscheiben");

            // HSN 0603 and TSN BJN fill the brand, model and type that lbl_Fahrzeug shows.
            Fahrzeug("0603", "BJN");
            Assert.Equal("Volkswagen\nGolf\n1.4 TSI\n0603/BJN", Launcher.Invoke(() => Tab_IlanVer.lbl_Fahrzeug.Text));

            // The last Beyaz_Duzenle.png icon opens the personal data page.
            Dokun(Surucu.Hepsi<Image>().Where(i => (i.Source as FileImageSource)?.File == "Beyaz_Duzenle.png").Last());
            Surucu.Gel<Tab_IlanVer_Personlich>();
            var plz = Surucu.Bul<SfAutoComplete>();
            Assert.Equal("10115 - Mitte, Berlin", Launcher.Invoke(() => plz.Text));   // the stored PLZ, shown without an alert
            Assert.DoesNotContain(Surucu.Diyaloglar, d => d.Page is Tab_IlanVer_Personlich);
            // Choosing 10405 changes the district and also the row's Lat, to 52.5335 rather than
            // the user's 52.5323.
            Launcher.Invoke(() => plz.SelectedItem = plz.Oneriler("10405").Single());
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Telefon"), "0151 4242");
            Surucu.Menu("Fertig");
            Surucu.Gel<Tab_IlanVer>();
            // The label shows the name and new phone, the street, then the new PLZ and district.
            Assert.Equal("Ilan Tester - 0151 4242\nTorstr. 1\n10405 - Prenzlauer Berg", Launcher.Invoke(() => Tab_IlanVer.lbl_Adres.Text));

            Surucu.Dokun("Anzeige aufgeben");
            Assert.True(Surucu.Uyari(Kelimeler.IlanKaydedildi));
            Surucu.Gel<Tab_Konto>();

            // DbSayi expects this user to have a single listing.
            var id = Uygulama.DbSayi("SELECT KayitId FROM tIlanlar WHERE KaydedenId = @p0", kullanici);
            // Reads one column as text. ad is spliced into the SQL, so only the fixed column names
            // used here may go in.
            string Alan(string ad) => (string)Uygulama.Db("SELECT " + ad + "::text FROM tIlanlar WHERE KayitId = @p0", id);
            Assert.Equal("BREMSSCHEIBEN VORNE " + isaret, Alan("Baslik"));
            // UretimDurumu is not set in this test, yet the row is expected to hold "Original".
            Assert.Equal(new[] { "45.50", " VB", "Bremsanlage", "Bremsscheiben", "Gebraucht", "Original" },
                new[] { "Fiyat", "FiyatVB", "UrunGrup1", "UrunGrup2", "UrunDurumu", "UretimDurumu" }.Select(Alan));
            Assert.Equal(new[] { "Volkswagen", "Golf", "1.4 TSI", "0603", "BJN" }, new[] { "AracMarka", "AracModel", "AracTip", "HSN", "TSN" }.Select(Alan));
            Assert.Equal(new[] { "10405", "Prenzlauer Berg", "Berlin", "52.5335", "0151 4242", "Evet" }, new[] { "PostaKodu", "Ilce", "Sehir", "Lat", "Tel", "YayindaMi" }.Select(Alan));

            // photos: resized to 1280 on the long side, stored as Ilan/<id>_<n>_<time>, the names the row holds
            Assert.Matches("^" + id + @"_1_\d{17}$", Alan("Resim1"));
            // The time part has 17 digits, the same width as the name J22 builds by hand.
            Assert.Matches("^" + id + @"_2_\d{17}$", Alan("Resim2"));
            // Two photos were chosen, so slot 3 stays empty.
            Assert.Equal("", Alan("Resim3"));
            // For 2000x1000 the long side 2000 becomes 1280, and the other becomes 1000 × 1280 /
            // 2000 = 640.
            using (var b = new Bitmap(Path.Combine(Depo, Alan("Resim1")))) Assert.Equal(new Size(1280, 640), b.Size);
            // For 600x900 the long side 900 becomes 1280, and the other becomes 600 × 1280 / 900 =
            // 853.3, stored as 853.
            using (var b = new Bitmap(Path.Combine(Depo, Alan("Resim2")))) Assert.Equal(new Size(853, 1280), b.Size);
        }

        [Fact]
        public void J21_MeineAnzeigen_ListsFiltersOpensAndSharesMyListings()
        {
            // Two listings of this user are made directly in the table.
            int a = Ilan("BREMSBELÄGE HINTEN " + isaret), b = Ilan("ZAHNRIEMEN SATZ " + isaret);
            var liste = MeineAnzeigen();
            // The ids are sorted, so the check ignores the list's order.
            Assert.Equal(new[] { a, b }, Satirlar(liste).OrderBy(x => x));

            // A lower-case filter matches the upper-case title.
            Surucu.Yaz(Surucu.Bul<SearchBar>(), "zahnriemen satz");
            Assert.Equal(new[] { b }, Satirlar(liste));
            Surucu.Yaz(Surucu.Bul<SearchBar>(), "");
            Assert.Equal(2, Satirlar(liste).Length);

            // Taps a's row by its index in the current list, then comes back.
            Surucu.Satir(liste, Array.IndexOf(Satirlar(liste), a));
            Surucu.Gel<Ilan_Detay>();
            Surucu.Geri();
            Surucu.Gel<Ilanlarim>();

            // Captures console output until a "[Teilen]" line appears; that line has to hold a's
            // title and its id in the detail address.
            string konsol = Yakala(() => Dokun(Kart(a), "Ilan_Paylas.png"), k => k.Contains("[Teilen]"));
            Assert.Contains("[Teilen] BREMSBELÄGE HINTEN " + isaret + ": http://parts-market.example/Detail.aspx?Id=" + a, konsol);
        }

        [Fact]
        public void MeineAnzeigen_DeactivateReactivateAndDelete_OnlyAfterJa_AndOnlyWhenTheServerDeletes()
        {
            int a = Ilan("ÖLFILTER MANN " + isaret);
            var liste = MeineAnzeigen();
            // Reads the published flag straight from the row.
            string YayindaMi() => (string)Uygulama.Db("SELECT YayindaMi::text FROM tIlanlar WHERE KayitId = @p0", a);

            // Declining shows the deactivate question, but the row stays published.
            Surucu.Cevapla("Nein");
            Dokun(Kart(a), "Ilan_Aktifle.png");
            Assert.True(Surucu.Uyari(Kelimeler.IlanDevreDisiBirak));
            Assert.Equal("Evet", YayindaMi());
            // Accepting unpublishes the row.
            Surucu.Cevapla("Ja");
            Dokun(Kart(a), "Ilan_Aktifle.png");
            Assert.True(Uygulama.Bekle(() => YayindaMi() == "Hayır"));
            // The same icon now asks the reactivate question, and yes publishes the row again.
            Surucu.Cevapla("Ja");
            Dokun(Kart(a), "Ilan_Aktifle.png");
            Assert.True(Surucu.Uyari(Kelimeler.IlanEtkinlestir));
            Assert.True(Uygulama.Bekle(() => YayindaMi() == "Evet"));

            // Declining the delete keeps the row listed.
            Surucu.Cevapla("Nein");
            Dokun(Kart(a), "Ilan_Sil.png");
            Assert.True(Surucu.Uyari(Kelimeler.IlanSilinsinmi));
            Assert.Equal(new[] { a }, Satirlar(liste));
            using (Uygulama.SunucuHatasi("tIlanlar", "DELETE"))   // the server cannot delete it: it stays listed
            {
                Surucu.Cevapla("Ja");
                Dokun(Kart(a), "Ilan_Sil.png");
                Assert.True(Surucu.Uyari(Kelimeler.HataOlustu));
            }
            // After the failed delete the list still holds the row.
            Assert.Equal(new[] { a }, Satirlar(liste));
            Surucu.Cevapla("Ja");
            Dokun(Kart(a), "Ilan_Sil.png");
            // A delete that the server carries out empties both the list and the table.
            Assert.True(Uygulama.Bekle(() => Satirlar(liste).Length == 0));
            Assert.Equal(0, Uygulama.DbSayi("SELECT COUNT(*) FROM tIlanlar WHERE KayitId = @p0", a));
        }

        [Fact]
        public void J22_InseratAktualisieren_UpdatesTheListing_AndReplacesItsPhoto_OnlyOnceTheNewOneIsStored()
        {
            int id = Ilan("SPIEGEL LINKS " + isaret, " VB");
            // The name has the stored <id>_<n>_<time> form, so the page treats it as this
            // listing's first photo.
            string alt = id + "_1_20200101120000000";
            // CreateDirectory makes Depo before the copy and does nothing if it already exists.
            Directory.CreateDirectory(Depo);
            File.Copy(Resim(100, 100), Path.Combine(Depo, alt));
            // Clearing HSN/TSN leaves only the brand, model and type on the vehicle.
            Uygulama.Db("UPDATE tIlanlar SET Resim1 = @p0, HSN = '', TSN = '' WHERE KayitId = @p1", alt, id);
            // Every pick returns a new 1600x1600 file.
            Plugin.Media.MediaImplementation.DateiFragen = soru => Task.FromResult(Resim(1600, 1600));
            MeineAnzeigen();
            Dokun(Kart(id), "Ilan_Duzenle.png");
            Surucu.Gel<Ilan_IlanDuzenle>();
            // a vehicle stored without HSN/TSN: loading them leaves its brand, model and type
            Assert.Equal(new object[] { "BMW", "3er", "320d" }, Launcher.Invoke(() => new[] { Ilan_IlanDuzenle.AracMarka.SelectedItem, Ilan_IlanDuzenle.AracModel.SelectedItem, Ilan_IlanDuzenle.AracTipleri.SelectedItem }));
            var baslik = Surucu.Bul<Entry>(e => e.Placeholder == "Titel *");
            Assert.Equal("SPIEGEL LINKS " + isaret, baslik.Text);
            // The stored " VB" shows as segment 1.
            Assert.Equal(1, Surucu.Bul<SegmentedControl>(x => x.Children.Any(c => c.Text == "VB")).SelectedSegment);

            Surucu.Yaz(baslik, "spiegel rechts " + isaret);
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "0"), "60");
            Segment("VB", 0);
            // Agrees in advance to the delete-photo question that the tap below raises.
            Surucu.Cevapla(Kelimeler.ResimSil, "Ja");
            Dokun(Surucu.Bul<Image>(i => i.Source is UriImageSource u && u.Uri.ToString().Contains(alt)));
            // The old photo, which was shown from its URI, is gone from the page.
            Assert.True(Uygulama.Bekle(() => Surucu.Hepsi<Image>().All(i => !(i.Source is UriImageSource))));
            Surucu.Cevapla(Kelimeler.GaleridenSec);
            Surucu.Dokun("FotoSec.png");
            // The new photo is shown from a stream until it is saved.
            Assert.True(Uygulama.Bekle(() => Surucu.Hepsi<Image>().Any(i => i.Source is StreamImageSource)));
            using (Uygulama.DepoKapali())   // the new photo cannot be stored: the old one stays, and the row names it
            {
                Surucu.Dokun("Inserat aktualisieren");
                Assert.True(Surucu.Uyari(Kelimeler.HataOlustu));
            }
            // After the failed save, both the old file and the row's Resim1 are unchanged.
            Assert.True(File.Exists(Path.Combine(Depo, alt)));
            Assert.Equal(alt, Uygulama.Db("SELECT Resim1::text FROM tIlanlar WHERE KayitId = @p0", id));
            Surucu.Dokun("Inserat aktualisieren");
            Assert.True(Surucu.Uyari(Kelimeler.IlanKaydedildi));

            string Alan(string ad) => (string)Uygulama.Db("SELECT " + ad + "::text FROM tIlanlar WHERE KayitId = @p0", id);
            // Segment 0 saves an empty FiyatVB.
            Assert.Equal(new[] { "SPIEGEL RECHTS " + isaret, "60", "" }, new[] { "Baslik", "Fiyat", "FiyatVB" }.Select(Alan));
            Assert.Matches("^" + id + @"_1_\d{17}$", Alan("Resim1"));
            // The old file is removed only after the new photo has been stored.
            Assert.False(File.Exists(Path.Combine(Depo, alt)));
            // 1600 on both sides becomes 1280 on both.
            using (var b = new Bitmap(Path.Combine(Depo, Alan("Resim1")))) Assert.Equal(new Size(1280, 1280), b.Size);
        }

        [Fact]
        public void AnzeigeAufgeben_APhotoThatCannotBeStored_LeavesNoListing()
        {
            // The picture is small (300x200), so the failure below comes from storage, not from
            // resizing.
            Plugin.Media.MediaImplementation.DateiFragen = soru => Task.FromResult(Resim(300, 200));
            Surucu.Menu("Neue Anzeige");
            var sayfa = Surucu.Gel<Tab_IlanVer>();
            Surucu.Cevapla(Kelimeler.GaleridenSec);
            Surucu.Dokun("FotoSec.png");
            Assert.True(Uygulama.Bekle(() => sayfa.Resim1Byte != null));
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Titel *"), "ZÜNDKERZEN SATZ " + isaret);
            Surucu.Yaz(Surucu.Bul<Editor>(), "Vier Stück.");
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "0"), "12");
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Motor")), "Motor");
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Zündkerzen")), "Zündkerzen");
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Teilenummer"), "0242236565");
            // No HSN/TSN is given, since the part number above is enough (see the order test).
            Fahrzeug("", "");
            using (Uygulama.DepoKapali())
            {
                Surucu.Dokun("Anzeige aufgeben");
                Assert.True(Surucu.Uyari(Kelimeler.HataOlustu));
            }
            // No listing row of this user is left after the failed post.
            Assert.True(Uygulama.Bekle(() => Uygulama.DbSayi("SELECT COUNT(*) FROM tIlanlar WHERE KaydedenId = @p0", kullanici) == 0));
        }

        [Fact]
        public void PersoenlicheDaten_FertigWhileThePostcodesLoad_AsksForTheAddress()
        {
            Surucu.Menu("Neue Anzeige");
            Surucu.Gel<Tab_IlanVer>();
            Launcher.Invoke(() => Classlar._PostaKodlariList.Clear());   // loaded again on opening
            Surucu.Ac(() => new Tab_IlanVer_Personlich("", "", "Yeni"));
            // Fertig is pressed right after opening, before the cleared postcodes are back.
            Surucu.Menu("Fertig");
            Assert.True(Surucu.Uyari(Kelimeler.Seciniz_Adres));
            Surucu.Bul<SfAutoComplete>();
            // The app must not have recorded a crash.
            Assert.Null(Launcher.Crash);
        }

        [Fact]
        public void J28_ASave_ShowsTheLoadingIndicator_AndClosesIt()
        {
            int id = Ilan("STOSSSTANGE VORNE " + isaret);
            MeineAnzeigen();
            Dokun(Kart(id), "Ilan_Duzenle.png");
            Surucu.Gel<Ilan_IlanDuzenle>();
            // Captures console output until the HUD reports that it was dismissed.
            string konsol = Yakala(() => Surucu.Dokun("Inserat aktualisieren"), k => k.Contains("AndHUD: dismissed"));
            // The indicator must be shown first and then dismissed, in that order.
            Assert.Contains("AndHUD: Wird geladen...\nAndHUD: dismissed (Wird geladen...)", konsol);
            Assert.False(AndroidHUD.AndHUD.Shared.IsShowing);
        }

        [Fact]
        public void AnzeigeAufgeben_ChecksItsFieldsInOrder_AndSavesNothingUntilTheyPass()
        {
            Surucu.Menu("Neue Anzeige");
            Surucu.Gel<Tab_IlanVer>();
            // Clears the driver, taps "Anzeige aufgeben" and requires this alert; uyari names the
            // failed step.
            void Pruefe(string uyari)
            {
                Surucu.Temizle();
                Surucu.Dokun("Anzeige aufgeben");
                Assert.True(Surucu.Uyari(uyari), uyari);
            }
            var baslik = Surucu.Bul<Entry>(e => e.Placeholder == "Titel *");
            // The empty title comes first. "KURZ" (4 letters) fails the same rule and 101 letters
            // fail the upper limit, so 10 to 100 letters pass.
            Pruefe(Kelimeler.BaslikEnaz10);
            Surucu.Yaz(baslik, "KURZ");
            Pruefe(Kelimeler.BaslikEnaz10);
            Surucu.Yaz(baslik, new string('X', 101));
            Pruefe(Kelimeler.BaslikEnfazla100);
            Surucu.Yaz(baslik, "ZÜNDKERZEN SATZ " + isaret);
            // A valid title moves the check on to the price.
            Pruefe(Kelimeler.Seciniz_Fiyat);
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "0"), "12");
            Pruefe(Kelimeler.Seciniz_Kategori);
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Motor")), "Motor");
            // One picker alone is not enough, because both category levels are required.
            Pruefe(Kelimeler.Seciniz_Kategori);
            Surucu.Sec(Surucu.Bul<Picker>(p => p.Items.Contains("Zündkerzen")), "Zündkerzen");
            Fahrzeug("", "");   // the popup's HSN/TSN entries keep the last listing's values
            // no part number, "Kein Marke", no HSN/TSN
            Pruefe(Kelimeler.Seciniz_TeilMarkeHSNTSNBirini);
            // HSN "06" alone still counts as none of part number, brand or HSN/TSN.
            Fahrzeug("06", "");
            Pruefe(Kelimeler.Seciniz_TeilMarkeHSNTSNBirini);
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder == "Teilenummer"), "0242236565");
            // Once a part number is set, the short HSN "06" is checked against its minimum of 4.
            Pruefe(Kelimeler.HSNenaz4);
            Fahrzeug("", "BJ");
            // TSN "BJ" fails the 3-character minimum.
            Pruefe(Kelimeler.TSNenaz3);
            // A valid HSN/TSN sets a brand, whose model is cleared next.
            Fahrzeug("0005", "CEP");
            Launcher.Invoke(() => Tab_IlanVer.AracModel.SelectedIndex = -1);   // a brand without a model: no user step leaves it so
            Pruefe(Kelimeler.Seciniz_AracModel);
            // With every field valid, the photo check comes last.
            Fahrzeug("", "");
            Pruefe(Kelimeler.FotografEkleyin);
            // None of the failed steps saved a row.
            Assert.Equal(0, Uygulama.DbSayi("SELECT COUNT(*) FROM tIlanlar WHERE KaydedenId = @p0", kullanici));
        }

        // ---- helpers of these jobs ----

        /// <summary>A listing of this user, as the post saves one.</summary>
        int Ilan(string baslik, string vb = "") => Uygulama.DbSayi(
            "INSERT INTO tIlanlar (Baslik, Metin, Fiyat, FiyatVB, HSN, TSN, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, UrunDurumu, UretimDurumu, " +
            "Teilenummer, AdSoyad, Sehir, Ilce, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, KaydedenId, YayindaMi) VALUES (@p0, 'Gut erhalten', '25', @p1, '0005', 'CEP', " +
            "'BMW', '3er', '320d', 'Karosserie', 'Spiegel', 'Gebraucht', 'Original', '', 'Ilan Tester', 'Berlin', 'Mitte', '10178', '0151 8888', 'Evet', " +
            "'52.5234743092278', '13.4122033308763', @p2, 'Evet') RETURNING KayitId", baslik, vb, kullanici);

        /// <summary>Mein Konto → "Meine Anzeigen"; the page's list once it is filled.</summary>
        static ListView MeineAnzeigen()
        {
            // The account menu list is found by its "Meine Anzeigen" item, and that item's row is
            // tapped by its index.
            var menu = Surucu.Bul<ListView>(l => l.ItemsSource is System.Collections.IEnumerable e && e.Cast<object>().Any(o => o is Tab_Konto.ListView_ModelObjectimiz m && m.Metin == Kelimeler.Baslik_Ilanlarim));
            Surucu.Satir(menu, menu.ItemsSource.Cast<Tab_Konto.ListView_ModelObjectimiz>().ToList().FindIndex(m => m.Metin == Kelimeler.Baslik_Ilanlarim));
            Surucu.Gel<Ilanlarim>();
            // The first ListView on Ilanlarim is taken as the listings list.
            return Surucu.Bul<ListView>();
        }

        /// <summary>The ids of the listings the list shows.</summary>
        static int[] Satirlar(ListView liste) => Launcher.Invoke(() => liste.ItemsSource.Cast<ModelObject_Urunler>().Select(u => u.KayitId).ToArray());

        /// <summary>
        /// Finds the card bound to the listing with this id; a card bound to another type makes the
        /// cast throw.
        /// </summary>
        static Ilanlarim.Cardimiz Kart(int id) => Surucu.Bul<Ilanlarim.Cardimiz>(k => ((ModelObject_Urunler)k.BindingContext).KayitId == id);

        /// <summary>
        /// Taps the first image under kok that shows this file, through the tap helper below.
        /// </summary>
        static void Dokun(Element kok, string resim) =>
            Dokun(Surucu.Hepsi<Image>(kok).First(i => (i.Source as FileImageSource)?.File == resim));


        /// <summary>A picture file of this size.</summary>
        static string Resim(int en, int boy)
        {
            // Each file has a unique name under Uygulama.Klasor, so tests never share a picture.
            string yol = Path.Combine(Uygulama.Klasor, "resim-" + Guid.NewGuid().ToString("N") + ".jpg");
            // The folder has to exist before Save writes to it.
            Directory.CreateDirectory(Uygulama.Klasor);
            using (var b = new Bitmap(en, boy))
            {
                // Fills the picture with one colour and saves it as JPEG.
                using (var g = Graphics.FromImage(b)) g.Clear(System.Drawing.Color.SteelBlue);
                b.Save(yol, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            return yol;
        }

        /// <summary>Taps the view (or its nearest parent) that has a tap gesture.</summary>
        static void Dokun(Element oge) => Launcher.Invoke(() =>
        {
            // Walks up from oge and fires the first TapGestureRecognizer it finds; if there is
            // none, nothing happens.
            for (var x = oge; x != null; x = x.Parent)
                if (x is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer t) { t.SendTapped(v); return; }
        });

        /// <summary>Chooses segment i of the segmented control that offers this text.</summary>
        static void Segment(string metin, int i)
        {
            // Picks the control by one of its segment texts, then selects segment i.
            var s = Surucu.Bul<SegmentedControl>(x => x.Children.Any(c => c.Text == metin));
            Launcher.Invoke(() => s.SelectedSegment = i);
        }

        /// <summary>The vehicle popup: types HSN and TSN, "Speichern".</summary>
        static void Fahrzeug(string hsn, string tsn)
        {
            // Opens the popup from the Beyaz_Duzenle.png icon that Surucu.Dokun finds by name.
            Surucu.Dokun("Beyaz_Duzenle.png");
            Surucu.Gel<Rg.Plugins.Popup.Pages.PopupPage>();
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder.StartsWith("HSN")), hsn);
            Surucu.Yaz(Surucu.Bul<Entry>(e => e.Placeholder.StartsWith("TSN")), tsn);
            Surucu.Dokun(Kelimeler.Kaydet);
            // Waits until the popup has closed.
            Assert.True(Uygulama.Bekle(() => !(Surucu.Sayfa is Rg.Plugins.Popup.Pages.PopupPage)));
        }

        /// <summary>Runs the steps with the console captured, until what it printed satisfies bitti (at most 10 s).</summary>
        static string Yakala(Action adimlar, Func<string, bool> bitti)
        {
            // The writer is wrapped in TextWriter.Synchronized because output may come from other
            // threads. In finally the old writer is restored and also receives the captured text.
            var eski = Console.Out;
            var yazi = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(yazi));
            // The result of Bekle is ignored, since callers assert on the returned text.
            try { adimlar(); Uygulama.Bekle(() => bitti(yazi.ToString())); return yazi.ToString(); }
            finally { Console.SetOut(eski); eski.Write(yazi.ToString()); }
        }
    }
}
