/*
 * Drives the app through end-to-end tests of favorite listings and messaging between users,
 * checking both the screens and the database tables. I9Oturum seeds users and listings tagged with
 * a random marker, logs users in and out through the account tab, and walks back to the main page.
 * Each test seeds its rows first, runs its steps inside try, and calls I9Oturum.Sil in finally, so
 * rows and the logged-in session are cleared even when an assert fails. IlanAc reaches a listing
 * by searching for the marker, so only this test's listings appear in the results.
 */
using System;
using System.Collections;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>Users and listings with a marker of their own, log-in and log-out through Mein Konto (issues 9, 10).</summary>
    static class I9Oturum
    {
        /// <summary>
        /// "i9" plus the first 8 hex digits of a new GUID gives a 10-character marker; it goes into
        /// e-mails and listing titles so searches and deletes touch only this run's rows.
        /// </summary>
        public static string Isaret() => "i9" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The e-mail is the name's first word lowercased, a dash and the marker, so two users with
        /// the same marker still get distinct addresses; returns the new KayitId.
        /// </summary>
        public static int Kullanici(string isaret, string ad, string ozelYetki = "") =>
            Uygulama.DbSayi("INSERT INTO tUsers (AdiSoyadi, EPosta, Pass, Durumu, OzelYetki) VALUES (@p0, @p1, 'geheim1', 'Aktif', @p2) RETURNING KayitId",
                ad, ad.Split(' ')[0].ToLower() + "-" + isaret + "@example.org", ozelYetki);

        /// <summary>
        /// Copies the seller's name from tUsers through INSERT … SELECT, so the listing carries the
        /// same AdSoyad as its user; any yayindaMi other than the default "Evet" (the tests pass
        /// "Hayır") seeds an unpublished listing.
        /// </summary>
        public static int Ilan(string baslik, int kaydeden, string yayindaMi = "Evet") =>
            Uygulama.DbSayi("INSERT INTO tIlanlar (Baslik, Metin, Fiyat, UrunGrup1, UrunGrup2, AdSoyad, PostaKodu, Ilce, Sehir, Lat, Lng, KaydedenId, YayindaMi) " +
                "SELECT @p0, 'Gebraucht, gut erhalten', '25', 'Motor', 'Anlasser', AdiSoyadi, '10178', 'Mitte', 'Berlin', '52.52', '13.41', KayitId, @p2 FROM tUsers WHERE KayitId = @p1 RETURNING KayitId",
                baslik, kaydeden, yayindaMi);

        /// <summary>Deletes the users and everything they made or that names them; after a failure, a guest on the main page again.</summary>
        public static void Sil(params int[] kullanicilar)
        {
            // A leftover session or stacked page would keep the next test from starting at the
            // main page as a guest, so the stored e-mail is blanked and the app restarted first.
            if (App.Global_KullaniciId != 0 || Derinlik() > 1)
            {
                DependencyService.Get<DS_DosyaIslemleri>().SaveString("Email", "");
                Uygulama.YenidenBaslat();
            }
            Surucu.Temizle();
            // Messages and favorites that name these users or their listings are deleted before
            // the listings and users they point at.
            Uygulama.Db("DELETE FROM tMesajlar WHERE GondericiId = ANY(@p0) OR AliciId = ANY(@p0)", kullanicilar);
            Uygulama.Db("DELETE FROM tFavoriIlanlar WHERE KullaniciId = ANY(@p0) OR IlanId IN (SELECT KayitId FROM tIlanlar WHERE KaydedenId = ANY(@p0))", kullanicilar);
            Uygulama.Db("DELETE FROM tIlanlar WHERE KaydedenId = ANY(@p0)", kullanicilar);
            Uygulama.Db("DELETE FROM tUsers WHERE KayitId = ANY(@p0)", kullanicilar);
        }

        /// <summary>From the main page's Mein Konto tab: e-mail, password, "Einloggen"; waits for the account menu.</summary>
        public static void Giris(int kullanici)
        {
            // Kok first, because log-in is only done from the main page.
            Kok();
            Surucu.GirisYap((string)Uygulama.Db("SELECT EPosta::text FROM tUsers WHERE KayitId = @p0", kullanici), "geheim1", false);
            // Waits both for the global user id and for the account menu, so callers can pick menu
            // rows straight away.
            Assert.True(Uygulama.Bekle(() => App.Global_KullaniciId == kullanici && MenuListesi() != null));
        }

        /// <summary>
        /// The account menu is told apart from other lists by holding the log-out row.
        /// </summary>
        static ListView MenuListesi() => Surucu.Hepsi<ListView>().FirstOrDefault(l =>
            l.ItemsSource is IEnumerable e && e.OfType<Tab_Konto.ListView_ModelObjectimiz>().Any(m => m.Metin == Kelimeler.Baslik_CikisYap));

        /// <summary>The rows of the account menu.</summary>
        public static string[] Menu() => Launcher.Invoke(() => ((IEnumerable)MenuListesi().ItemsSource).OfType<Tab_Konto.ListView_ModelObjectimiz>().Select(m => m.Metin).ToArray());

        /// <summary>
        /// IndexOf gives -1 if no row has this text.
        /// </summary>
        public static void MenuSec(string metin) => Surucu.Satir(MenuListesi(), Array.IndexOf(Menu(), metin));

        /// <summary>
        /// Counts pushed and modal pages together; the main page alone gives 1.
        /// </summary>
        static int Derinlik() => Launcher.Invoke(() => Application.Current.MainPage.Navigation.NavigationStack.Count + Application.Current.MainPage.Navigation.ModalStack.Count);

        /// <summary>Back until the main page shows.</summary>
        public static void Kok()
        {
            // Depth is read again after each back step, and the wait is for it to fall below the
            // value before that step.
            for (int d = Derinlik(); d > 1; d = Derinlik()) { Surucu.Geri(); Uygulama.Bekle(() => Derinlik() < d); }
        }

        /// <summary>Mein Konto, "Abmelden" → Ja: a guest with the log-in form again.</summary>
        public static void Cikis()
        {
            // Log-out is reached from the main page's tab 3, whose page is Tab_Konto.
            Kok();
            Surucu.Sekme(3);
            Surucu.Gel<Tab_Konto>();
            // The answer is given before the log-out row is tapped, so the confirmation that
            // follows is met with "Ja".
            Surucu.Cevapla("Ja");
            MenuSec(Kelimeler.Baslik_CikisYap);
            // Two CustomEntry fields on screen mark the log-in form shown again to a guest.
            Assert.True(Uygulama.Bekle(() => App.Global_KullaniciId == 0 && Surucu.Hepsi<CustomEntry>().Count == 2));
            Surucu.Temizle();
        }

        /// <summary>
        /// Snapshot of the list's items of type T, in list order.
        /// </summary>
        public static T[] Satirlar<T>(ListView lv) => Launcher.Invoke(() => ((IEnumerable)lv.ItemsSource).OfType<T>().ToArray());
    }

    /// <summary>
    /// xUnit runs tests of one collection one after another, so these tests do not share the app at
    /// the same time.
    /// </summary>
    [Collection("Uygulama")]
    public class J23_J25_FavorilerMesajlar
    {
        /// <summary>From the main page's Suchen tab: the marker in the search bar, search → Ilan_Vitrin, tap the listing with this title.</summary>
        static Ilan_Detay IlanAc(string isaret, string baslik)
        {
            I9Oturum.Kok();
            Surucu.Sekme(0);
            // The plain search bar is taken; SearchBarOzel is the filter bar, as used on
            // Favorilerim.
            var arama = Surucu.Bul<SearchBar>(s => !(s is SearchBarOzel));
            Surucu.Yaz(arama, isaret);
            // Pressing search through the controller starts the same search as the keyboard
            // button.
            Launcher.Invoke(() => ((ISearchBarController)arama).OnSearchButtonPressed());
            Surucu.Gel<Ilan_Vitrin>();
            var lv = Surucu.Bul<ListView>(l => l.ItemsSource is IEnumerable e && e.OfType<ModelObject_Urunler>().Any(u => u.Baslik == baslik));
            // The tap goes to the row index of the title, found in the same list.
            Surucu.Satir(lv, Array.FindIndex(I9Oturum.Satirlar<ModelObject_Urunler>(lv), u => u.Baslik == baslik));
            return Surucu.Gel<Ilan_Detay>();
        }

        /// <summary>Which side of the chat the bubble with this text sits on.</summary>
        static LayoutAlignment Taraf(string mesaj)
        {
            Element e = Surucu.Bul<Label>(l => l.Text == mesaj);
            // Climbs from the label to its nearest CardView; End means the bubble sits right,
            // Start left.
            return Launcher.Invoke(() => { while (!(e is CardView)) e = e.Parent; return ((CardView)e).HorizontalOptions.Alignment; });
        }

        [Fact]
        public void J23_Favorites_HeartOnListings_ListedFilteredOpened_OnlyMyPublishedOnes()
        {
            string isaret = I9Oturum.Isaret();
            int anna = I9Oturum.Kullanici(isaret, "Anna Alt"), bernd = I9Oturum.Kullanici(isaret, "Bernd Brot");
            string anlasser = "Anlasser " + isaret, bremse = "Bremse " + isaret;
            I9Oturum.Ilan(anlasser, bernd); I9Oturum.Ilan(bremse, bernd);
            // auspuff and the unpublished verkauft only exist to be left out of the favorites list
            // below.
            int auspuff = I9Oturum.Ilan("Auspuff " + isaret, bernd), verkauft = I9Oturum.Ilan("Kupplung " + isaret, bernd, "Hayır");
            // bernd favors auspuff and anna favors the unpublished one, so anna's list must show
            // neither.
            Uygulama.Db("INSERT INTO tFavoriIlanlar (KullaniciId, IlanId) VALUES (@p0, @p1), (@p2, @p3)", bernd, auspuff, anna, verkauft);
            try
            {
                I9Oturum.Giris(anna);
                foreach (var baslik in new[] { anlasser, bremse })
                {
                    var detay = IlanAc(isaret, baslik);
                    // The empty heart (FavHayir) is tapped; it must turn into FavEvet, toolbar
                    // item 1.
                    Surucu.Menu("FavHayir.png");
                    Assert.Equal("File: FavEvet.png", Launcher.Invoke(() => detay.ToolbarItems[1].IconImageSource.ToString()));
                    I9Oturum.Kok();
                }
                // Both taps must leave rows in tFavoriIlanlar, not only a changed icon.
                Assert.Equal(2, Uygulama.DbSayi("SELECT COUNT(*) FROM tFavoriIlanlar f JOIN tIlanlar i ON i.KayitId = f.IlanId WHERE f.KullaniciId = @p0 AND i.Baslik IN (@p1, @p2)", anna, anlasser, bremse));

                Surucu.Sekme(3);
                I9Oturum.MenuSec(Kelimeler.Baslik_Favorilerim);
                Surucu.Gel<Favorilerim>();
                var lv = Surucu.Bul<ListView>(l => l.ItemsSource != null);
                // Sorted before comparing, so the list's own order is not tested.
                Assert.Equal(new[] { anlasser, bremse }, I9Oturum.Satirlar<ModelObject_Urunler>(lv).Select(u => u.Baslik).OrderBy(b => b));
                var filtre = Surucu.Bul<SearchBarOzel>();
                Surucu.Yaz(filtre, "br");   // under three characters: no filter yet
                Assert.Equal(2, I9Oturum.Satirlar<ModelObject_Urunler>(lv).Length);
                Surucu.Yaz(filtre, "brem");
                Assert.Equal(new[] { bremse }, I9Oturum.Satirlar<ModelObject_Urunler>(lv).Select(u => u.Baslik));
                Surucu.Satir(lv, 0);
                var geoffnet = Surucu.Gel<Ilan_Detay>();
                // The detail page is waited for by the listing's title label before its icon is
                // read.
                Assert.True(Uygulama.Bekle(() => Surucu.Hepsi<Label>().Any(l => l.Text == bremse)));
                Assert.Equal("File: FavEvet.png", Launcher.Invoke(() => geoffnet.ToolbarItems[1].IconImageSource.ToString()));
                I9Oturum.Cikis();
            }
            finally { I9Oturum.Sil(anna, bernd); }
        }

        [Fact]
        public void J24_MessageTheSeller_StoredAndShownRight_PartnerReadsItLeftAndAnswers()
        {
            string isaret = I9Oturum.Isaret();
            int anna = I9Oturum.Kullanici(isaret, "Anna Alt"), bernd = I9Oturum.Kullanici(isaret, "Bernd Brot");
            string baslik = "Anlasser " + isaret;
            int ilan = I9Oturum.Ilan(baslik, bernd);
            try
            {
                I9Oturum.Giris(anna);
                IlanAc(isaret, baslik);
                Surucu.Dokun("Nachricht");
                // The chat page is titled with the seller's name.
                Assert.Equal("Bernd Brot", Surucu.Gel<Ilan_MesajGonder>().Title);
                var girdi = Surucu.Bul<Entry>();
                Surucu.Yaz(girdi, "  ");   // blank: nothing is sent
                Surucu.Dokun("Senden");
                Surucu.Yaz(girdi, "Ist der Anlasser noch da?");
                Surucu.Dokun("Senden");
                Assert.Equal(LayoutAlignment.End, Taraf("Ist der Anlasser noch da?"));
                // Anna is the sender and bernd the receiver, the listing's owner.
                Assert.Equal(1, Uygulama.DbSayi("SELECT COUNT(*) FROM tMesajlar WHERE IlanId = @p0 AND GondericiId = @p1 AND AliciId = @p2 AND Mesaj = 'Ist der Anlasser noch da?'", ilan, anna, bernd));
                // One message for the listing in all: the blank text sent first left no row.
                Assert.Equal(1, Uygulama.DbSayi("SELECT COUNT(*) FROM tMesajlar WHERE IlanId = @p0", ilan));
                I9Oturum.Cikis();

                I9Oturum.Giris(bernd);
                I9Oturum.MenuSec(Kelimeler.Baslik_Mesajlarim);
                Surucu.Gel<Mesajlarim>();
                // Row 0 is bernd's only conversation, the one anna started.
                Surucu.Satir(Surucu.Bul<ListView>(l => l.ItemsSource != null), 0);
                Assert.Equal("Anna Alt", Surucu.Gel<Ilan_MesajGonder>().Title);
                // The same message now sits left, because bernd is not its sender.
                Assert.Equal(LayoutAlignment.Start, Taraf("Ist der Anlasser noch da?"));
                Surucu.Yaz(Surucu.Bul<Entry>(), "Ja, 25 Euro.");
                Surucu.Dokun("Senden");
                Assert.Equal(LayoutAlignment.End, Taraf("Ja, 25 Euro."));
                // The reply is stored with sender and receiver swapped.
                Assert.Equal(1, Uygulama.DbSayi("SELECT COUNT(*) FROM tMesajlar WHERE IlanId = @p0 AND GondericiId = @p1 AND AliciId = @p2", ilan, bernd, anna));
                I9Oturum.Cikis();
            }
            finally { I9Oturum.Sil(anna, bernd); }
        }

        [Fact]
        public void J25_MyConversations_OneRowPerListingAndPartner_WithTheLastTime_TapOpensTheChat()
        {
            string isaret = I9Oturum.Isaret();
            int anna = I9Oturum.Kullanici(isaret, "Anna Alt"), bernd = I9Oturum.Kullanici(isaret, "Bernd Brot"), carl = I9Oturum.Kullanici(isaret, "Carl Cent");
            int anlasser = I9Oturum.Ilan("Anlasser " + isaret, anna), bremse = I9Oturum.Ilan("Bremse " + isaret, anna);
            // Five messages: on anlasser bernd→anna, then anna→bernd later, and carl→anna; on
            // bremse anna→bernd; and bernd→carl, which anna is not part of.
            Uygulama.Db("INSERT INTO tMesajlar (IlanId, GondericiId, AliciId, Mesaj, TarihSaat) VALUES " +
                "(@p0, @p2, @p3, 'Noch da?', '2026-03-01 10:00'), (@p0, @p3, @p2, 'Ja', '2026-03-01 10:05'), (@p0, @p4, @p3, 'Preis?', '2026-03-01 09:00'), " +
                "(@p1, @p3, @p2, 'Und die Bremse?', '2026-03-02 11:00'), (@p0, @p2, @p4, 'Nicht an Anna', '2026-03-03 12:00')", anlasser, bremse, bernd, anna, carl);
            try
            {
                I9Oturum.Giris(anna);
                Surucu.Menu("Nachrichten");   // the main page's overflow menu
                Surucu.Gel<Mesajlarim>();
                var lv = Surucu.Bul<ListView>(l => l.ItemsSource != null);
                var satirlar = I9Oturum.Satirlar<ModelObject_IlanMesajlari>(lv);
                // Expected: one row per listing and partner. The two anlasser messages with bernd
                // collapse to one row with the later time; carl's and the bremse conversation each
                // give a row; bernd→carl gives none. Split(' ')[0] drops the marker from the
                // title.
                Assert.Equal(new[] { "Anlasser|Bernd Brot|01.03.2026 10:05", "Anlasser|Carl Cent|01.03.2026 09:00", "Bremse|Bernd Brot|02.03.2026 11:00" },
                    satirlar.Select(m => m.Baslik.Split(' ')[0] + "|" + m.KarsiKisiAdiSoyadi + "|" + m.SonMesajTarihSaat.ToString("dd.MM.yyyy HH:mm")).OrderBy(s => s));
                // The last time is also shown as a label, formatted as in the expected rows.
                Assert.NotNull(Surucu.Bul<Label>(l => l.Text == "01.03.2026 10:05"));

                // The row is found by partner id, not position, since the list's order is not
                // asserted.
                Surucu.Satir(lv, Array.FindIndex(satirlar, m => m.KarsiKisiId == carl));
                Assert.Equal("Carl Cent", Surucu.Gel<Ilan_MesajGonder>().Title);
                Assert.Equal(LayoutAlignment.Start, Taraf("Preis?"));
                // The chat with carl holds none of bernd's messages and not bernd→carl.
                Assert.DoesNotContain(Surucu.Hepsi<Label>(), l => l.Text == "Noch da?" || l.Text == "Nicht an Anna");
                I9Oturum.Cikis();
            }
            finally { I9Oturum.Sil(anna, bernd, carl); }
        }

        [Fact]
        public void Message_AsAGuest_AsksToLogIn()
        {
            string isaret = I9Oturum.Isaret();
            int bernd = I9Oturum.Kullanici(isaret, "Bernd Brot");
            string baslik = "Anlasser " + isaret;
            I9Oturum.Ilan(baslik, bernd);
            try
            {
                // No log-in: the listing is opened as a guest.
                IlanAc(isaret, baslik);
                Surucu.Dokun("Nachricht");
                Assert.True(Surucu.Uyari(Kelimeler.HesabinlaGirisYap));
                // After the alert the detail page stays on screen rather than opening the chat.
                Assert.IsType<Ilan_Detay>(Surucu.Sayfa);
                I9Oturum.Kok();
                Surucu.Temizle();
            }
            finally { I9Oturum.Sil(bernd); }
        }
    }
}
