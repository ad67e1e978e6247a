/*
 * Walks the catalogue pages through the UI. The Kategorie tab goes from group to detail, brand,
 * model and type, and the Marke tab goes from brand to model, type, group and detail, both ending
 * on the listings of Ilan_Vitrin. The static Katalog helpers read what the visible page shows
 * (list rows, the card of chosen filters, the marked listings) and tap rows by their text. The
 * constructor inserts four marked listings before every test, and Dispose deletes them. Both
 * return to the first tab, so each test starts from the same screen.
 */
using System;
using System.Linq;
using Android.App;
using Xamarin.Forms;
using Xunit;

namespace RendaRen.Tests
{
    /// <summary>The catalogue pages as the user walks them: lists, cards, taps, the listings at the end.</summary>
    static class Katalog
    {
        /// <summary>
        /// The page is read again on every access inside Launcher.Invoke, taking the navigation
        /// root whatever page is on top of it.
        /// </summary>
        public static AnaSayfa Ana => Launcher.Invoke(() => (AnaSayfa)((NavigationPage)Application.Current.MainPage).RootPage);

        /// <summary>Back to the main page's first tab, no pages or popups left open.</summary>
        public static void AnaSayfayaDon() => Launcher.OnMainThread(async () =>
        {
            // Modal pages sit above the navigation stack, so they are popped first and the stack
            // is then cut back to its root, all without animation. The final Wait blocks until the
            // first tab is selected.
            var nav = (NavigationPage)Application.Current.MainPage;
            while (nav.Navigation.ModalStack.Count > 0) await nav.Navigation.PopModalAsync(false);
            await nav.PopToRootAsync(false);
            var ana = (TabbedPage)nav.RootPage;
            ana.CurrentPage = ana.Children[0];
        }).Wait();

        /// <summary>The visible page's list once it is filled.</summary>
        public static ListView Liste() => Surucu.Bul<ListView>(lv => lv.ItemsSource != null);

        /// <summary>The text of each row of the visible T's list.</summary>
        public static string[] Satirlar<T>() where T : Page
        {
            // Waits for a page of type T and then for its filled list. Each row becomes its
            // labels' texts joined by "|", so a row with a single label reads as that text alone,
            // which is what every expectation here uses.
            Surucu.Gel<T>();
            var lv = Liste();
            return Launcher.Invoke(() => Enumerable.Range(0, lv.ItemsSource.Cast<object>().Count())
                .Select(i => string.Join("|", Surucu.Agac(lv.TemplatedItems[i]).OfType<Label>().Select(l => l.Text))).ToArray());
        }

        /// <summary>Waits for a row that shows this text on the visible page, and taps it.</summary>
        public static void Satira(string yazi)
        {
            ListView lv = null;
            int i = -1;
            // The search repeats until some filled list has a row with a label that equals the
            // text exactly. lv and i keep the values from the last attempt, and i stays -1 if no
            // attempt succeeded.
            Uygulama.Bekle(() => Launcher.Invoke(() =>
            {
                lv = Surucu.Hepsi<ListView>().FirstOrDefault(l => l.ItemsSource != null);
                // DefaultIfEmpty(-1) turns "no such row" into -1; otherwise the index of the first
                // matching row is taken.
                i = lv == null ? -1 : Enumerable.Range(0, lv.ItemsSource.Cast<object>().Count())
                    .Where(k => Surucu.Agac(lv.TemplatedItems[k]).OfType<Label>().Any(l => l.Text == yazi)).DefaultIfEmpty(-1).First();
                return i >= 0;
            }));
            // On failure the message names the missing row text and the page showing at that
            // moment.
            Assert.True(i >= 0, "no row \"" + yazi + "\" on " + Surucu.Sayfa);
            Surucu.Satir(lv, i);
        }

        /// <summary>The card above the list: its labels, caption and value in turn.</summary>
        public static string[] Kart<T>() where T : Page
        {
            Surucu.Gel<T>();
            // Called for its wait, so the card's labels are read only after the list below the
            // card is filled. The labels come from the first Frame, in their order.
            Liste();
            return Surucu.Hepsi<Label>(Surucu.Bul<Frame>()).Select(l => l.Text).ToArray();
        }

        public static void Ara(string metin) => Surucu.Yaz(Surucu.Bul<SearchBar>(), metin);

        /// <summary>The listings (of this marker) that Ilan_Vitrin shows, or its empty text.</summary>
        public static string[] Ilanlar(string isaret)
        {
            Surucu.Gel<Ilan_Vitrin>();
            // The wait ends on whichever appears first: a filled list or the empty-result label.
            // && binds more tightly than ||, so each side is one complete test.
            var sonuc = Surucu.Bul<Element>(e => e is ListView lv && lv.ItemsSource != null || e is Label l && l.Text == "Inserat nicht gefunden");
            if (sonuc is Label bos) return new[] { bos.Text };
            // Only labels that start with the marker count, and they are sorted so the page's own
            // order doesn't matter; for example M + "B" comes before M + "D".
            return Surucu.Hepsi<Label>(sonuc).Select(l => l.Text).Where(t => t != null && t.StartsWith(isaret)).OrderBy(t => t).ToArray();
        }
    }

    [Collection("Uygulama")]
    public class J10_J11_Kataloglar : IDisposable
    {
        /// <summary>
        /// A prefix made for each run, "I6-" plus six hex characters and a space. This run's titles
        /// are found with StartsWith and removed with LIKE M + "%".
        /// </summary>
        static readonly string M = "I6-" + Guid.NewGuid().ToString("N").Substring(0, 6) + " ";
        /// <summary>
        /// These are the expected rows of the brand list, with ALLE MARKEN first, and they include
        /// brands that none of the inserted listings use.
        /// </summary>
        static readonly string[] Markalar = { "ALLE MARKEN", "BMW", "Mercedes-Benz", "Opel", "Volkswagen" };
        static readonly string[] Gruplar = { "Bremsanlage", "Karosserie", "Motor" };

        /// <summary>
        /// xUnit builds a new instance for every test, so the four listings are inserted fresh each
        /// time. All are in group Motor, published, with postcode 10178.
        /// </summary>
        public J10_J11_Kataloglar()
        {
            Katalog.AnaSayfayaDon();
            // A, B: BMW 3er (320d / 330i) timing belts; C: an Opel oil filter; D: a BMW 5er timing belt.
            foreach (var (ad, marka, model, tip, grup2) in new[] { ("A", "BMW", "3er", "320d", "Zahnriemen"),
                ("B", "BMW", "3er", "330i", "Zahnriemen"), ("C", "Opel", "Astra", "1.6 CDTI", "Ölfilter"), ("D", "BMW", "5er", "520d", "Zahnriemen") })
                Uygulama.Db("INSERT INTO tIlanlar (Baslik, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, Fiyat, PostaKodu, Ilce, YayindaMi) " +
                    "VALUES (@p0, @p1, @p2, @p3, 'Motor', @p4, '10', '10178', 'Mitte', 'Evet')", M + ad, marka, model, tip, grup2);
        }

        public void Dispose()
        {
            // Deletes by the marker prefix and then resets the screen, so a failed test leaves
            // behind neither rows nor open pages.
            Uygulama.Db("DELETE FROM tIlanlar WHERE Baslik LIKE @p0", M + "%");
            Katalog.AnaSayfayaDon();
        }

        [Fact]
        public void J10_KategorieTab_GroupDetailBrandModelType_ListsThatVehiclesListings()
        {
            // Tab index 1 is Kategorie, as the tab titles in the start test show.
            Surucu.Sekme(1);
            Surucu.Gel<Tab_Tur>();
            Assert.Equal(Gruplar, Surucu.Hepsi<LabelSatirli>().Select(l => l.Text));
            Surucu.Dokun("Motor");
            Assert.Equal(new[] { "Kategorie", "Motor" }, Katalog.Kart<TurDetay>());
            Assert.Equal(new[] { "Alle", "Ölfilter", "Zahnriemen", "Zündkerzen" }, Katalog.Satirlar<TurDetay>());
            Katalog.Satira("Zahnriemen");
            Assert.Equal(new[] { "Kategorie", "Motor", "Kategorie Detail", "Zahnriemen" }, Katalog.Kart<Arac_Markalar>());
            Assert.Equal(Markalar, Katalog.Satirlar<Arac_Markalar>());
            Katalog.Satira("BMW");
            // Only the models of the inserted BMW rows appear: 3er from A and B, and 5er from D.
            Assert.Equal(new[] { "Alle Modellen", "3er", "5er" }, Katalog.Satirlar<Arac_Modeller>());
            Katalog.Satira("3er");
            Assert.Equal(new[] { "Kategorie", "Motor", "Kategorie Detail", "Zahnriemen", "Marke", "BMW", "Modell", "3er" }, Katalog.Kart<Arac_Tipler>());
            Assert.Equal(new[] { "Alle Typen", "320d", "330i" }, Katalog.Satirlar<Arac_Tipler>());
            Katalog.Satira("320d");
            // Only A is a BMW 3er 320d with Zahnriemen.
            Assert.Equal(new[] { M + "A" }, Katalog.Ilanlar(M));
        }

        [Fact]
        public void J11_MarkeTab_BrandModelTypeGroupDetail_ListsThatVehiclesListings_GuestGetsNoStar()
        {
            // Tab index 2 is Marke, and this path starts straight at the brand list.
            Surucu.Sekme(2);
            Assert.Equal(Markalar, Katalog.Satirlar<Arac_Markalar>());
            Katalog.Satira("BMW");
            Assert.Equal(new[] { "Marke", "BMW" }, Katalog.Kart<Arac_Modeller>());
            Katalog.Satira("3er");
            Katalog.Satira("330i");
            Assert.Equal(new[] { "Marke", "BMW", "Modell", "3er", "Typ", "330i" }, Katalog.Kart<Turler>());
            Assert.Equal(Gruplar, Katalog.Satirlar<Turler>());
            // A guest sees no favourite star, meaning no Image whose file name starts with "Fav".
            Assert.Empty(Surucu.Hepsi<Image>().Where(i => i.Source is FileImageSource f && f.File.StartsWith("Fav")));
            Katalog.Satira("Motor");
            Assert.Equal(new[] { "Marke", "BMW", "Modell", "3er", "Typ", "330i", "Kategorie", "Motor" }, Katalog.Kart<TurDetay>());
            Katalog.Satira("Zahnriemen");
            Assert.Equal(new[] { M + "B" }, Katalog.Ilanlar(M));
        }

        [Fact]
        public void Shortcuts_AlleMarkenModellenTypenAndAlleDetail_DropThatFilter()
        {
            // category first: "Alle" detail, then ALLE MARKEN / Alle Modellen / Alle Typen lead straight to the listings
            Surucu.Ac(() => new TurDetay("Tab_Tur", "Motor"));
            Katalog.Satira("Alle");
            Assert.Equal(new[] { "Kategorie", "Motor", "Kategorie Detail", "Alle" }, Katalog.Kart<Arac_Markalar>());
            Katalog.Satira("ALLE MARKEN");
            // ALLE MARKEN after the Alle detail drops both filters and keeps only group Motor, so
            // all four listings appear.
            Assert.Equal(new[] { M + "A", M + "B", M + "C", M + "D" }, Katalog.Ilanlar(M));
            Surucu.Ac(() => new Arac_Markalar("Tab_Tur", "Motor", "Zahnriemen"));
            Katalog.Satira("ALLE MARKEN");
            // With Zahnriemen still chosen, C (the Opel Ölfilter) drops out.
            Assert.Equal(new[] { M + "A", M + "B", M + "D" }, Katalog.Ilanlar(M));
            Surucu.Ac(() => new Arac_Modeller("Tab_Tur", "Opel", "Motor", "Ölfilter"));
            Katalog.Satira("Alle Modellen");
            // Alle Modellen keeps the brand, group and detail, so only C matches.
            Assert.Equal(new[] { M + "C" }, Katalog.Ilanlar(M));
            Surucu.Ac(() => new Arac_Tipler("Tab_Tur", "BMW", "3er", "Motor", "Alle"));
            Katalog.Satira("Alle Typen");
            // Alle Typen with detail Alle keeps BMW 3er in group Motor: A and B, but not D, which
            // is a 5er.
            Assert.Equal(new[] { M + "A", M + "B" }, Katalog.Ilanlar(M));

            // brand first: the shortcuts lead to the categories, their card leaves out what is "Alle"
            Surucu.Ac(() => new Arac_Markalar("Arac_Markalar"));
            Katalog.Satira("ALLE MARKEN");
            // On the brand path the shortcut leads to the group list, and the card still names
            // ALLE MARKEN.
            Assert.Equal(new[] { "Marke", "ALLE MARKEN" }, Katalog.Kart<Turler>());
            Katalog.Satira("Motor");
            Katalog.Satira("Zahnriemen");
            Assert.Equal(new[] { M + "A", M + "B", M + "D" }, Katalog.Ilanlar(M));
            Surucu.Ac(() => new Arac_Modeller("Arac_Markalar", "BMW"));
            Katalog.Satira("Alle Modellen");
            Assert.Equal(new[] { "Marke", "BMW" }, Katalog.Kart<Turler>());
            Katalog.Satira("Motor");
            Katalog.Satira("Alle");
            // The filters here are BMW, any model, group Motor and any detail, so A, B and D
            // match.
            Assert.Equal(new[] { M + "A", M + "B", M + "D" }, Katalog.Ilanlar(M));
            Surucu.Ac(() => new Arac_Tipler("Arac_Markalar", "BMW", "3er"));
            Katalog.Satira("Alle Typen");
            Assert.Equal(new[] { "Marke", "BMW", "Modell", "3er" }, Katalog.Kart<Turler>());
            Katalog.Satira("Motor");
            Katalog.Satira("Zahnriemen");
            Assert.Equal(new[] { M + "A", M + "B" }, Katalog.Ilanlar(M));
        }

        [Fact]
        public void EmptyLevels_ListOnlyTheirAlleRow_NoListingsShowsItsText()
        {
            // The marker matches no group, brand or model, so each level lists only its Alle row.
            Surucu.Ac(() => new TurDetay("Tab_Tur", M));
            Assert.Equal(new[] { "Alle" }, Katalog.Satirlar<TurDetay>());
            Surucu.Ac(() => new Arac_Modeller("Arac_Markalar", M));
            Assert.Equal(new[] { "Alle Modellen" }, Katalog.Satirlar<Arac_Modeller>());
            Surucu.Ac(() => new Arac_Tipler("Arac_Markalar", "BMW", M));
            Assert.Equal(new[] { "Alle Typen" }, Katalog.Satirlar<Arac_Tipler>());
            Surucu.Ac(() => new Arac_Tipler("Tab_Tur", "BMW", "5er", "Motor", "Zahnriemen"));
            // D is a 520d, so the 530i row leads to no marked listing.
            Katalog.Satira("530i");
            Assert.Equal(new[] { "Inserat nicht gefunden" }, Katalog.Ilanlar(M));
        }

        [Fact]
        public void ListFilters_EveryWordMustMatch_AnyCase_ShortTextShowsTheWholeList_EmptyRestoresIt()
        {
            Surucu.Ac(() => new Arac_Markalar("Arac_Markalar"));
            // Matching ignores case, so MER finds only Mercedes-Benz.
            Katalog.Ara("MER");
            Assert.Equal(new[] { "Mercedes-Benz" }, Katalog.Satirlar<Arac_Markalar>());
            // Two characters are too short to filter, so the whole list shows.
            Katalog.Ara("me");
            Assert.Equal(Markalar, Katalog.Satirlar<Arac_Markalar>());
            Katalog.Ara("");
            Assert.Equal(Markalar, Katalog.Satirlar<Arac_Markalar>());

            Surucu.Ac(() => new Arac_Modeller("Arac_Markalar", "Mercedes-Benz"));
            Katalog.Ara("klasse");
            Assert.Equal(new[] { "C-Klasse", "E-Klasse" }, Katalog.Satirlar<Arac_Modeller>());
            Surucu.Ac(() => new Arac_Tipler("Arac_Markalar", "Mercedes-Benz", "C-Klasse"));
            // Every word must occur somewhere in the row, in any order, and d, c and 2 all occur
            // in C 220 d.
            Katalog.Ara("d c 2");
            Assert.Equal(new[] { "C 220 d" }, Katalog.Satirlar<Arac_Tipler>());
            Surucu.Ac(() => new Turler("Arac_Markalar", "BMW", "3er", "320d"));
            Katalog.Ara("MOT");
            Assert.Equal(new[] { "Motor" }, Katalog.Satirlar<Turler>());
            Surucu.Ac(() => new TurDetay("Tab_Tur", "Motor"));
            Katalog.Ara("riemen");
            Assert.Equal(new[] { "Zahnriemen" }, Katalog.Satirlar<TurDetay>());
        }
    }
}
