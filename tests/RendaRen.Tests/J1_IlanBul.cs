/*
 * Drives the listing search screens as a guest and checks what they show against three rows
 * inserted straight into tIlanlar. The constructor clears old rows, inserts the nah, mittel and
 * fern listings at growing distances with different prices, vehicles, part number and HSN/TSN,
 * then restarts the app. Dispose deletes the rows, resets Tab_Arama's search statics and restarts
 * again. Every check keeps only titles that begin with Isaret, so other listings in the database
 * do not change the counts or orders. The "Uygulama" collection stops these tests from running in
 * parallel with the other classes in that collection, which share the app and its statics.
 */
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>Finding listings (J1–J9, J12), as a guest in Berlin 10178.</summary>
    [Collection("Uygulama")]
    public class J1_IlanBul : IDisposable
    {
        // the marker in every listing these tests make
        static readonly string Isaret = "Zq" + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test; Temizle comes
        /// first so that a test always starts from exactly these three rows.
        /// </summary>
        public J1_IlanBul()
        {
            Temizle();
            // nah: the closest and 40 €; its photo list leaves Resim1 empty and puts b.jpg in
            // Resim2, which J8 relies on.
            Ilan(Isaret + " Bremsscheibe nah", "52.5240", "13.4130", "40", fotolar: new[] { "", "b.jpg" });
            // mittel: 25 €, and the only row with a part number and HSN/TSN, so J5, J6 and
            // SearchFilters expect it alone.
            Ilan(Isaret + " Bremsscheibe mittel", "52.5500", "13.4500", "25", teilenummer: "ZQ-4711", hsn: "0603", tsn: "ZQA");
            // fern: the farthest, 9 €, and the only BMW; J2 expects a 5 km search to miss it.
            Ilan(Isaret + " Ölfilter fern", "52.6500", "13.6000", "9", marka: "BMW", model: "3er", tip: "320d");
            // The restart comes after the inserts; J1 expects the Suchen tab to list all three
            // without any other refresh.
            Uygulama.YenidenBaslat();
            Surucu.Temizle();
        }

        public void Dispose()
        {
            // The rows go first, so nothing of this test is left when the app restarts below.
            Temizle();
            // the search place and radius live in Tab_Arama's statics: back to the guest's Berlin 10178, 5 km
            Launcher.Invoke(() => { Tab_Arama.Lat = App.Global_Lat; Tab_Arama.Lng = App.Global_Lng; Tab_Arama.KacMetre = 5000; Tab_Arama.SPK = App.Global_PostaKodu; Tab_Arama.SIlce = App.Global_Ilce; Tab_Arama.SSehir = App.Global_Sehir; });
            // Restarting after the statics are reset lets the next test start from the guest's
            // place and radius.
            Uygulama.YenidenBaslat();
        }

        /// <summary>
        /// Isaret holds only letters and hex digits, so the pattern's only wildcard is the trailing
        /// %, and it matches titles by prefix.
        /// </summary>
        static void Temizle()
        {
            // Favourites go first because the subquery finds their listing ids in tIlanlar;
            // deleting the listings first would leave favourite rows (J7 adds one) that nothing
            // matches any more.
            Uygulama.Db("DELETE FROM tFavoriIlanlar WHERE IlanId IN (SELECT KayitId FROM tIlanlar WHERE Baslik LIKE @p0)", Isaret + "%");
            Uygulama.Db("DELETE FROM tIlanlar WHERE Baslik LIKE @p0", Isaret + "%");
        }

        static int Ilan(string baslik, string lat, string lng, string fiyat, string marka = "Volkswagen", string model = "Golf", string tip = "1.6 TDI",
            string teilenummer = "", string hsn = "", string tsn = "", string[] fotolar = null)
        {
            // No photo list means one photo, a.jpg, in Resim1; callers must pass at least one
            // entry, since fotolar[0] is always read.
            fotolar = fotolar ?? new[] { "a.jpg" };
            return Uygulama.DbSayi("INSERT INTO tIlanlar (Baslik, Metin, Fiyat, FiyatVB, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, Teilenummer, HSN, TSN, " +
                "AdSoyad, Sehir, Ilce, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, Resim1, Resim2, KaydedenId, YayindaMi) VALUES " +
                "(@p0, 'Sehr guter Zustand', @p1, '', @p2, @p3, @p4, 'Bremsanlage', 'Bremsscheiben', @p5, @p6, @p7, 'Test Verkäufer', 'Berlin', 'Mitte', '10178', '0301234567', 'Evet', @p8, @p9, @p10, @p11, -5, 'Evet') RETURNING KayitId",
                baslik, fiyat, marka, model, tip, teilenummer, hsn, tsn, lat, lng, fotolar[0], fotolar.Length > 1 ? fotolar[1] : "");
        }

        /// <summary>
        /// Keeps label texts that begin with Isaret, in the order Surucu.Hepsi returns them, which
        /// the order assertions depend on; a null text counts as "".
        /// </summary>
        static string[] Basliklar(Element kok) =>
            Surucu.Hepsi<Label>(kok).Select(l => l.Text ?? "").Where(t => t.StartsWith(Isaret)).ToArray();

        [Fact]
        public void J1_SuchenTab_ShowsTheNearestListingsAsCards_TapOpensTheDetail()
        {
            var sekme = Surucu.Gel<Tab_Arama>();
            // Waits until all three cards are there before comparing their order, nearest first:
            // nah, mittel, fern.
            Assert.True(Uygulama.Bekle(() => Basliklar(sekme).Length == 3));
            Assert.Equal(new[] { Isaret + " Bremsscheibe nah", Isaret + " Bremsscheibe mittel", Isaret + " Ölfilter fern" }, Basliklar(sekme));
            var kart = Surucu.Bul<Tab_Arama.CardimizGalerie>(k => Basliklar(k).Contains(Isaret + " Bremsscheibe mittel"));
            // The price and the "PLZ - district" text come from the row's Fiyat, PostaKodu and
            // Ilce.
            Assert.Contains("25 €", Surucu.Hepsi<Label>(kart).Select(l => l.Text));
            Assert.Contains("10178 - Mitte", Surucu.Hepsi<Label>(kart).Select(l => l.Text));

            Surucu.Dokun(kart);
            Surucu.Gel<Ilan_Detay>();
            Surucu.Bul<Label>(l => l.Text == Isaret + " Bremsscheibe mittel");

            // the load, awaited, ends once the listings are read
            Assert.True(Classlar.Ilk10UrunleriSQLdenDoldur(100, App.Global_Lat, App.Global_Lng).Wait(10000));
            Assert.Equal(3, Classlar._Ilk10UrunlerList.Count(u => u.Baslik.StartsWith(Isaret)));
        }

        /// <summary>
        /// Opens the page that sayfa builds and returns the Ilan_Vitrin that Surucu.Gel hands back.
        /// </summary>
        static Ilan_Vitrin Vitrin(Func<Ilan_Vitrin> sayfa)
        {
            Surucu.Ac(sayfa);
            return Surucu.Gel<Ilan_Vitrin>();
        }

        /// <summary>The titles of this test's listings in the list, in order (after the page has loaded).</summary>
        static string[] Sonuclar(Ilan_Vitrin vitrin)
        {
            // Either a list or the "not found" label ends the wait. The result of Bekle is not
            // checked, so a timeout just yields an empty array.
            Uygulama.Bekle(() => Surucu.Hepsi<ListView>(vitrin).Any() || Surucu.Hepsi<Label>(vitrin).Any(l => l.Text == "Inserat nicht gefunden"));
            var liste = Surucu.Hepsi<ListView>(vitrin).FirstOrDefault();
            // No ListView means the page found nothing: the result is an empty array, not null.
            return liste == null ? new string[0] : Basliklar(liste);
        }

        [Fact]
        public void J2_SearchByText_FindsMatchesInTheRadius_NearestFirst()
        {
            Surucu.Gel<Tab_Arama>();
            var arama = Surucu.Bul<SearchBar>(b => b == Tab_Arama.SearchBarimiz);
            // This is the guest default: PLZ 10178 Berlin with a 5 km radius.
            Assert.Equal("Suchen in 10178 Berlin (5 Km)", arama.Placeholder);
            Surucu.Yaz(arama, "bremsscheibe");
            Launcher.Invoke(() => arama.OnSearchButtonPressed());
            // The lower-case "bremsscheibe" finds both Bremsscheibe titles; fern's title does not
            // contain the word.
            Assert.Equal(new[] { Isaret + " Bremsscheibe nah", Isaret + " Bremsscheibe mittel" }, Sonuclar(Surucu.Gel<Ilan_Vitrin>()));

            Surucu.Geri();
            // This text matches fern's title, so the "Inserat nicht gefunden" label shows that
            // fern lies outside the 5 km radius.
            Surucu.Yaz(arama, Isaret + " Ölfilter");
            Launcher.Invoke(() => arama.OnSearchButtonPressed());
            Surucu.Gel<Ilan_Vitrin>();
            Surucu.Bul<Label>(l => l.Text == "Inserat nicht gefunden");
        }

        [Fact]
        public void J3_SearchPlaceAndRadius_SetThePlaceholder_TheMapCircle_AndTheNextSearch()
        {
            Surucu.Gel<Tab_Arama>();
            Surucu.Dokun("Beyaz_Konum.png");
            var detay = Surucu.Gel<Tab_Arama_Detay>();
            var plz = Surucu.Bul<Syncfusion.SfAutoComplete.XForms.SfAutoComplete>();
            // Single fails unless Oneriler gives exactly one suggestion for 1024.
            Launcher.Invoke(() => plz.SelectedItem = plz.Oneriler("1024").Single());
            // The test expects 20 km after fifteen taps from the guest's 5 km.
            for (int i = 0; i < 15; i++) Surucu.Dokun("+");
            var harita = Surucu.Bul<HaritaDaireli>();
            Assert.Equal(20000, harita.Circle.Radius);
            Assert.Equal(52.5126, harita.Circle.Position.Latitude);
            Surucu.Menu("Fertig");
            Surucu.Gel<Tab_Arama>();
            var arama = Surucu.Bul<SearchBar>(b => b == Tab_Arama.SearchBarimiz);
            // The placeholder now follows the chosen place and radius, as the map circle above
            // does.
            Assert.Equal("Suchen in 10243 Friedrichshain (20 Km)", arama.Placeholder);

            Surucu.Yaz(arama, Isaret);
            Launcher.Invoke(() => arama.OnSearchButtonPressed());
            // At 20 km all three are found, fern included, which the 5 km search in J2 misses.
            Assert.Equal(3, Sonuclar(Surucu.Gel<Ilan_Vitrin>()).Length);

            // an emptied km field: + and "Fertig" go on from the radius drawn last
            Surucu.Geri();
            Surucu.Dokun("Beyaz_Konum.png");
            Surucu.Gel<Tab_Arama_Detay>();
            // The km field is the numeric entry.
            var km = Surucu.Bul<Entry>(e => e.Keyboard == Keyboard.Numeric);
            Surucu.Yaz(km, "");
            Surucu.Dokun("+");
            // With the field empty, "+" starts from the 20 km drawn last, and the test expects 25.
            Assert.Equal("25", km.Text);
            Surucu.Yaz(km, "");
            Surucu.Menu("Fertig");
            Surucu.Gel<Tab_Arama>();
            Assert.Equal("Suchen in 10243 Friedrichshain (25 Km)", arama.Placeholder);
            // KacMetre is static, which is why Dispose sets it back to 5000.
            Assert.Equal(25000, Tab_Arama.KacMetre);

            // the platform draws a circle set before its map is ready, once it is
            var yeni = new HaritaDaireli();
            // The renderer is created first and the circle is set afterwards, so the circle exists
            // before the native map does; the wait then checks that it is drawn with radius 3000.
            var cizici = Launcher.Invoke(() =>
            {
                var r = (RendaRen.Droid.Render_HaritaDaireli)Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(yeni, Launcher.Activity);
                yeni.Circle = new CustomCircle { Position = new Xamarin.Forms.Maps.Position(52.5, 13.4), Radius = 3000 };
                return r;
            });
            Assert.True(Uygulama.Bekle(() => Launcher.Invoke(() => cizici.Control.Map.Circles.Count == 1 && cizici.Control.Map.Circles[0].Radius == 3000)));
        }

        [Fact]
        public void J4_SearchByVehicle_NeedsABrand_ThenListsThatVehiclesListings()
        {
            Surucu.Gel<Tab_Arama>();
            var icerik = Surucu.Bul<Tab_Arama.Icerik1>();
            // With no brand selected, "Suchen" has to stop with the brand alert.
            Launcher.Invoke(() => Tab_Arama.AracMarka.SelectedIndex = -1);
            Surucu.Dokun("Suchen");
            Assert.True(Surucu.Uyari("Bitte Marke wählen"));
            Surucu.Sec(Tab_Arama.AracMarka, "Volkswagen");
            // Sorting descending makes the check independent of page order: "… nah" sorts above "…
            // mittel" because n comes after m.
            Assert.Equal(new[] { Isaret + " Bremsscheibe nah", Isaret + " Bremsscheibe mittel" }, Sonuclar(VitrinAc(icerik)).OrderByDescending(t => t));
            Surucu.Geri();
            Surucu.Sec(Tab_Arama.AracMarka, "BMW");
            // Only fern is a BMW.
            Assert.Equal(new[] { Isaret + " Ölfilter fern" }, Sonuclar(VitrinAc(icerik)));
        }

        /// <summary>
        /// Taps the given search panel and returns the results page.
        /// </summary>
        static Ilan_Vitrin VitrinAc(View arama)
        {
            Surucu.Dokun(arama);
            return Surucu.Gel<Ilan_Vitrin>();
        }

        [Fact]
        public void J5_SearchByPartNumber_NeedsOne_ThenFindsExactMatches()
        {
            Surucu.Gel<Tab_Arama>();
            var icerik = Surucu.Bul<Tab_Arama.Icerik2>();
            // An empty part number raises the alert before any search runs.
            Surucu.Yaz(Tab_Arama.Entry_TeileNummer, "");
            Surucu.Dokun(icerik);
            Assert.True(Surucu.Uyari("Bitte eine gültige Artikelnummer eingeben"));
            Surucu.Yaz(Tab_Arama.Entry_TeileNummer, "ZQ-4711");
            // Only mittel carries ZQ-4711.
            Assert.Equal(new[] { Isaret + " Bremsscheibe mittel" }, Sonuclar(VitrinAc(icerik)));
        }

        [Fact]
        public void J6_SearchByHsnTsn_NeedsBoth_ThenFindsMatches_HelpOpens()
        {
            Surucu.Gel<Tab_Arama>();
            var icerik = Surucu.Bul<Tab_Arama.Icerik3>();
            Surucu.Yaz(Tab_Arama.Entry_HSN, "");
            Surucu.Yaz(Tab_Arama.Entry_TSN, "");
            // With both fields empty the HSN alert comes first; TSN is checked only once HSN is
            // filled.
            Surucu.Dokun(icerik);
            Assert.True(Surucu.Uyari("Bitte eine gültige HSN- Nummer eingeben"));
            Surucu.Yaz(Tab_Arama.Entry_HSN, "0603");
            Surucu.Dokun(icerik);
            Assert.True(Surucu.Uyari("Bitte eine gültige TSN- Nummer eingeben"));
            Surucu.Yaz(Tab_Arama.Entry_TSN, "zqa");
            // The entry turns typed text into upper case, which matches the stored 'ZQA'.
            Assert.Equal("ZQA", Tab_Arama.Entry_TSN.Text);
            Assert.Equal(new[] { Isaret + " Bremsscheibe mittel" }, Sonuclar(VitrinAc(icerik)));

            Surucu.Geri();
            // The help icon opens the HSN/TSN help page.
            Surucu.Dokun("Yardim.png");
            Surucu.Gel<Yardim_HSNTSN>();
        }

        [Fact]
        public void J7_ResultsPage_FiltersSortsAndTogglesTheHeart()
        {
            var vitrin = Vitrin(() => new Ilan_Vitrin("Volkswagen", "Alle Modellen", "Alle Typen"));
            // Volkswagen with the "Alle" markers gives nah and mittel; fern is a BMW.
            Assert.Equal(2, Sonuclar(vitrin).Length);
            var filtre = Surucu.Bul<SearchBarOzel>();
            Surucu.Yaz(filtre, "bremsscheibe nah");
            Assert.Equal(new[] { Isaret + " Bremsscheibe nah" }, Sonuclar(vitrin));
            // "zq" matches both titles through the "Zq" that begins Isaret, whatever the case.
            Surucu.Yaz(filtre, "zq");
            Assert.Equal(2, Sonuclar(vitrin).Length);
            // The filter also searches the body text, which every row shares.
            Surucu.Yaz(filtre, "sehr guter zustand");
            Assert.Equal(2, Sonuclar(vitrin).Length);
            Surucu.Yaz(filtre, "");

            // The answer is given before the tap on Sirala.png that asks for the sort order.
            Surucu.Cevapla("Preis auf");
            Surucu.Menu("Sirala.png");
            // Preis auf is ascending price, so mittel (25 €) comes before nah (40 €).
            Assert.True(Uygulama.Bekle(() => Sonuclar(vitrin).SequenceEqual(new[] { Isaret + " Bremsscheibe mittel", Isaret + " Bremsscheibe nah" })));

            int ilan = Uygulama.DbSayi("SELECT KayitId FROM tIlanlar WHERE Baslik = @p0", Isaret + " Bremsscheibe nah");
            var satir = Surucu.Bul<Ilan_Vitrin.BilgiViewimiz>(b => Basliklar(b).Contains(Isaret + " Bremsscheibe nah"));
            // The empty heart is Ilan_FavoriHayir.png; tapping it as a guest should store a
            // favourite with KullaniciId 0.
            Surucu.Dokun(Surucu.Hepsi<Image>(satir).Single(i => ((FileImageSource)i.Source).File == "Ilan_FavoriHayir.png"));
            Assert.True(Uygulama.Bekle(() => Uygulama.DbSayi("SELECT COUNT(*) FROM tFavoriIlanlar WHERE IlanId = @p0 AND KullaniciId = 0", ilan) == 1));
            // The heart now shows Ilan_FavoriEvet.png; tapping it again removes the row for any
            // user.
            Surucu.Dokun(Surucu.Hepsi<Image>(satir).Single(i => ((FileImageSource)i.Source).File == "Ilan_FavoriEvet.png"));
            Assert.True(Uygulama.Bekle(() => Uygulama.DbSayi("SELECT COUNT(*) FROM tFavoriIlanlar WHERE IlanId = @p0", ilan) == 0));
        }

        [Fact]
        public void EachSortOrder_OrdersTheResults()
        {
            // mittel gets 7 views and a date one day back, while nah keeps what its insert gave
            // it, so each order below puts one of the two first.
            Uygulama.Db("UPDATE tIlanlar SET Goruntuleme = 7, KayitTarihi = localtimestamp - interval '1 day' WHERE Baslik = @p0", Isaret + " Bremsscheibe mittel");
            var vitrin = Vitrin(() => new Ilan_Vitrin("Volkswagen"));
            Assert.Equal(2, Sonuclar(vitrin).Length);
            string nah = Isaret + " Bremsscheibe nah", mittel = Isaret + " Bremsscheibe mittel";
            // Each pair holds the answer and the expected order. Preis ab puts nah (40) before
            // mittel (25), Datum ab puts the newer nah first, and Ansichten ab puts mittel with
            // its 7 views first; each "auf" reverses the order.
            foreach (var (secim, sira) in new[] { ("Preis ab", new[] { nah, mittel }), ("Preis auf", new[] { mittel, nah }),
                ("Datum ab", new[] { nah, mittel }), ("Datum auf", new[] { mittel, nah }),
                ("Ansichten ab", new[] { mittel, nah }), ("Ansichten auf", new[] { nah, mittel }) })
            {
                Surucu.Cevapla(secim);
                Surucu.Menu("Sirala.png");
                // secim is the assertion's message, so a failure names the sort order that broke.
                Assert.True(Uygulama.Bekle(() => Sonuclar(vitrin).SequenceEqual(sira)), secim);
            }
        }

        [Fact]
        public void SearchFilters_EachNarrows_TheAlleMarkersMeanNone()
        {
            // Calls the load with these filters, requires "Başarılı" and returns this test's
            // titles sorted, so "… Bremsscheibe mittel" < "… Bremsscheibe nah" < "… Ölfilter
            // fern".
            string[] Bul(string marka = "", string model = "", string tip = "", string grup1 = "", string grup2 = "", string hsn = "", string tsn = "", string teile = "")
            {
                Assert.Equal("Başarılı", Classlar.UrunleriSQLdenDoldur(marka, model, tip, grup1, grup2, hsn, tsn, teile).Result);
                return Classlar._UrunlerList.Select(u => u.Baslik).Where(b => b.StartsWith(Isaret)).OrderBy(b => b).ToArray();
            }
            string nah = Isaret + " Bremsscheibe nah", mittel = Isaret + " Bremsscheibe mittel", fern = Isaret + " Ölfilter fern";
            Assert.Equal(new[] { mittel, nah, fern }, Bul());
            // Each "Alle" marker, in upper case or not, counts as no filter.
            Assert.Equal(new[] { mittel, nah, fern }, Bul("ALLE MARKEN", "Alle Modellen", "Alle Typen", "Alle Kategorien", "Alle"));
            Assert.Equal(new[] { mittel, nah }, Bul("Volkswagen", "Alle", "Alle"));
            Assert.Equal(new[] { fern }, Bul("BMW", "3er", "320d"));
            // A model or type that the rows do not carry finds nothing.
            Assert.Empty(Bul("Volkswagen", "Passat"));
            Assert.Empty(Bul("Volkswagen", "Golf", "2.0 TDI"));
            // All three rows share Bremsanlage/Bremsscheiben, so this category filter keeps all of
            // them.
            Assert.Equal(new[] { mittel, nah, fern }, Bul(grup1: "Bremsanlage", grup2: "Bremsscheiben"));
            Assert.Empty(Bul(grup1: "Motor"));
            Assert.Empty(Bul(grup2: "Bremsbeläge"));
            Assert.Equal(new[] { mittel }, Bul(hsn: "0603"));
            Assert.Equal(new[] { mittel }, Bul(tsn: "ZQA"));
            Assert.Equal(new[] { mittel }, Bul(teile: "ZQ-4711"));
            // A prefix of the part number finds nothing, because the match is exact.
            Assert.Empty(Bul(teile: "ZQ-471"));
        }

        /// <summary>
        /// Loads every listing with no filter, takes the one with this exact title (Single fails on
        /// none or two) and opens its detail page. It returns only after Surucu.Bul has found
        /// View_Kontakt on that page.
        /// </summary>
        static Ilan_Detay Detay(string baslik)
        {
            Assert.Equal("Başarılı", Classlar.UrunleriSQLdenDoldur().Result);
            var ilan = Classlar._UrunlerList.Single(u => u.Baslik == baslik);
            Surucu.Ac(() => new Ilan_Detay(ilan));
            var detay = Surucu.Gel<Ilan_Detay>();
            Surucu.Bul<Ilan_Detay.View_Kontakt>();
            return detay;
        }

        [Fact]
        public void J8_Detail_ShowsTheFields_ThePhoto_TheMap_AndCountsTheView()
        {
            string baslik = Isaret + " Bremsscheibe nah";
            var detay = Detay(baslik);
            var satirlar = Surucu.Hepsi<Label>(Surucu.Bul<ListViewNoScroll>()).Select(l => l.Text).ToList();
            // These are the first four labels of the field list: the price, then the row's date,
            // which is today because the constructor inserted the row.
            Assert.Equal(new[] { "Preis", "40 €", "Inserat Datum", DateTime.Today.ToString("dd.MM.yyyy") }, satirlar.Take(4));
            Assert.Contains("Bremsscheiben", satirlar);
            Assert.Contains("Sehr guter Zustand", Surucu.Hepsi<Label>().Select(l => l.Text));
            // Opening the page once is expected to count exactly one view.
            Assert.True(Uygulama.Bekle(() => Uygulama.DbSayi("SELECT Goruntuleme FROM tIlanlar WHERE Baslik = @p0", baslik) == 1));

            // The circle is centred on the row's Lat "52.5240" with a 2000 m radius.
            Assert.Equal(52.524, detay.map_Harita.Circle.Position.Latitude);
            Assert.Equal(2000, detay.map_Harita.Circle.Radius);
            // Segment 1 switches the map to Hybrid.
            Launcher.Invoke(() => Surucu.Bul<SegmentedControlumuz.SegmentedControl>().SelectedSegment = 1);
            Assert.Equal(Xamarin.Forms.Maps.MapType.Hybrid, detay.map_Harita.MapType);
            Surucu.Dokun("Beyaz_Expand.png");
            Surucu.Gel<Ilan_Detay_Harita>();
            Surucu.Geri();

            // a second detail page has its own map: back on this one, its circle is still this listing's
            Detay(Isaret + " Ölfilter fern");
            Surucu.Geri();
            // The first page is recognised by reference.
            Assert.True(Uygulama.Bekle(() => Surucu.Sayfa == detay));
            Assert.Equal(52.524, Surucu.Bul<HaritaDaireli>().Circle.Position.Latitude);

            // the only photo sits in slot 2: full screen opens on it
            var foto = (FFImage)Surucu.Bul<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>().ItemsSource.Cast<object>().Single();
            Surucu.Dokun(foto);
            var karusel = Surucu.Bul<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(k => k.Parent is Ilan_Detay_Resim);
            // The full-screen carousel's current position has to show that same photo, whose URI
            // ends with b.jpg followed by App.StorageAdresSon.
            var acilan = (FFImage)karusel.ItemsSource.Cast<object>().ElementAt(karusel.Position);
            Assert.EndsWith("b.jpg" + App.StorageAdresSon, ((UriImageSource)acilan.Source).Uri.ToString());
        }

        [Fact]
        public void J9_ShareAndCall_FromAListing()
        {
            string baslik = Isaret + " Bremsscheibe nah";
            Detay(baslik);
            var yazilan = new System.IO.StringWriter();
            var konsol = Console.Out;
            // The share text is expected on the console; the old writer is restored in finally
            // even if a step throws.
            Console.SetOut(yazilan);
            try { Surucu.Menu("Share.png"); Uygulama.Bekle(() => yazilan.ToString().Contains("Inserat Nummer")); }
            finally { Console.SetOut(konsol); }
            // The printed text carries the title followed by the listing number.
            Assert.Contains("Inserat von RendaRen; " + baslik + " Inserat Nummer: ", yazilan.ToString());

            // Counts the intents started so far, since the call has to add exactly one.
            int once = Launcher.StartedIntents.Count;
            // The first answer is no, so the prompt with the seller's name has to appear without
            // starting anything.
            Surucu.Cevapla("Nein");
            Surucu.Dokun("Anrufen");
            Assert.True(Surucu.Uyari("Test Verkäufer Anrufen?"));
            // Then the answer is yes, which should start a dial intent for the row's Tel.
            Surucu.Cevapla("Ja");
            Surucu.Dokun("Anrufen");
            Assert.True(Uygulama.Bekle(() => Launcher.StartedIntents.Count == once + 1));
            var niyet = Launcher.StartedIntents.Last();
            Assert.Equal(Android.Content.Intent.ActionDial, niyet.Action);
            Assert.Equal("tel:0301234567", niyet.Data.ToString());

            // a hidden phone number gets no call button
            Uygulama.Db("UPDATE tIlanlar SET TelGozuksunMu = 'Hayır' WHERE Baslik = @p0", baslik);
            // Going back and reopening builds the page again from the updated row.
            Surucu.Geri();
            Detay(baslik);
            Assert.DoesNotContain(Surucu.Hepsi<Button>(), b => b.Text == "Anrufen");
        }

        [Fact]
        public void J12_AdBanner_FindsNoAd_AndTheFailureIsLogged()
        {
            // Counts the earlier failures, so that exactly one new row can be checked.
            int once = Uygulama.DbSayi("SELECT COUNT(*) FROM tHatalarReklam WHERE HataKodu = 3");
            var vitrin = Vitrin(() => new Ilan_Vitrin("Volkswagen"));
            var reklam = Surucu.Bul<AdMobView>();
            // the platform draws the banner with its registered renderer (Render_Banner)
            Launcher.Invoke(() => Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(reklam, Launcher.Activity));
            // Drawing the banner is expected to log one failure row with HataKodu 3.
            Assert.True(Uygulama.Bekle(() => Uygulama.DbSayi("SELECT COUNT(*) FROM tHatalarReklam WHERE HataKodu = 3") == once + 1));
            // The newest row, by KayitId, has to name the Android platform.
            Assert.Equal("Android", Uygulama.Db("SELECT CihazPlatform::text FROM tHatalarReklam ORDER BY KayitId DESC LIMIT 1"));
        }
    }
}
