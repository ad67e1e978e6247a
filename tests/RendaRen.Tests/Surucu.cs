using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace RendaRen.Tests
{
    /// <summary>
    /// Drives the app's pages as a user does on the screen: finds views on the visible page, taps, types, answers
    /// alerts. Everything touching Forms runs on the main thread.
    /// </summary>
    public static class Surucu
    {
        /// <summary>The alerts and action sheets shown since the last Temizle().</summary>
        public static readonly List<Dialog> Diyaloglar = new List<Dialog>();
        static readonly Queue<string> cevaplar = new Queue<string>();

        static Surucu()
        {
            Dialog.Handler = d =>
            {
                lock (Diyaloglar) Diyaloglar.Add(d);
                lock (cevaplar) return cevaplar.Count > 0 ? cevaplar.Dequeue() : Dialog.DefaultHandler(d);
            };
        }

        /// <summary>The next dialogs are answered with these buttons, in order.</summary>
        public static void Cevapla(params string[] butonlar)
        {
            lock (cevaplar) foreach (var b in butonlar) cevaplar.Enqueue(b);
        }

        public static void Temizle()
        {
            lock (Diyaloglar) Diyaloglar.Clear();
            lock (cevaplar) cevaplar.Clear();
        }

        /// <summary>Waits until some dialog's message (or title) holds the text.</summary>
        public static bool Uyari(string metin) =>
            Uygulama.Bekle(() => { lock (Diyaloglar) return Diyaloglar.Any(d => (d.Message ?? d.Title ?? "").Contains(metin)); });

        public static Page Sayfa => Launcher.Invoke(() => Platform.Current.VisiblePage);

        /// <summary>Waits until the visible page is a T.</summary>
        public static T Gel<T>() where T : Page
        {
            Uygulama.Bekle(() => Sayfa is T);
            return Assert(Sayfa as T, "page " + typeof(T).Name + ", but it is " + Sayfa);
        }

        /// <summary>Opens a page made on the main thread, as the app's own navigation does.</summary>
        public static void Ac(Func<Page> sayfa) => Launcher.OnMainThread(() => Platform.Current.VisiblePage.Navigation.PushAsync(sayfa())).Wait();

        public static void Geri() => Launcher.Invoke(() => Launcher.Activity.OnBackPressed());

        /// <summary>Every element below the root, with the views of a list's rows.</summary>
        public static IEnumerable<Element> Agac(Element kok)
        {
            yield return kok;
            IEnumerable<Element> cocuklar = ((IElementController)kok).LogicalChildren;
            if (kok is ListView lv && lv.ItemsSource != null)
                cocuklar = cocuklar.Concat(Enumerable.Range(0, lv.ItemsSource.Cast<object>().Count()).Select(i => (Element)lv.TemplatedItems[i]));
            if (kok is ViewCell vc && vc.View != null) cocuklar = cocuklar.Concat(new[] { vc.View });
            foreach (var c in cocuklar.Distinct().ToList())
                foreach (var e in Agac(c)) yield return e;
        }

        /// <summary>Waits until the visible page shows a T that holds the condition.</summary>
        public static T Bul<T>(Func<T, bool> kosul = null) where T : Element
        {
            T bulunan = null;
            Uygulama.Bekle(() => (bulunan = Launcher.Invoke(() => Agac(Platform.Current.VisiblePage).OfType<T>().Where(Gorunur).FirstOrDefault(x => kosul == null || kosul(x)))) != null);
            return Assert(bulunan, typeof(T).Name + " on " + Sayfa);
        }

        public static List<T> Hepsi<T>(Element kok = null) where T : Element =>
            Launcher.Invoke(() => Agac(kok ?? Platform.Current.VisiblePage).OfType<T>().Where(Gorunur).ToList());

        static bool Gorunur(Element e)
        {
            for (var x = e; x != null; x = x.Parent) if (x is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        /// <summary>Taps what shows this text: a button, a toolbar item, or a view (or its parent) with a tap gesture.</summary>
        public static void Dokun(string yazi) =>
            Dokun(Bul<Element>(e => e is Button b ? b.Text == yazi : e is Label l ? l.Text == yazi || l.FormattedText?.ToString() == yazi : e is Image i && i.Source is FileImageSource f && f.File == yazi));

        /// <summary>Taps the element: a button, else the nearest view with a tap gesture at it, above it or (first) below it.</summary>
        public static void Dokun(Element oge) => Launcher.Invoke(() =>
        {
            if (oge is Button b) { ((IButtonController)b).SendClicked(); return; }
            var adaylar = EnYakin(oge).Concat(Agac(oge)).OfType<View>();
            var v = adaylar.First(x => x.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            v.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(v);
        });

        static IEnumerable<Element> EnYakin(Element e) { for (var x = e; x != null; x = x.Parent) yield return x; }

        /// <summary>Opens the main page's tab i (0 Suchen … 3 Mein Konto).</summary>
        public static void Sekme(int i) => Launcher.Invoke(() => AnaSayfa.Sayfa.CurrentPage = AnaSayfa.Sayfa.Children[i]);

        /// <summary>Mein Konto's log-in form: e-mail, password, "Eingeloggt bleiben", "Einloggen".</summary>
        public static void GirisYap(string eposta, string pass, bool kalsin)
        {
            Sekme(3);
            Yaz(Bul<Entry>(x => x.Placeholder == "E-Mail"), eposta);
            Yaz(Bul<Entry>(x => x.Placeholder == "Passwort"), pass);
            var beniHatirla = Bul<Switch>();
            Launcher.Invoke(() => beniHatirla.IsToggled = kalsin);
            Dokun("Einloggen");
        }

        public static void Menu(string yazi) => Launcher.Invoke(() =>
            ((IMenuItemController)Platform.Current.VisiblePages.SelectMany(p => p.ToolbarItems).First(t => t.Text == yazi || t.IconImageSource is FileImageSource f && f.File == yazi)).Activate());

        public static void Satir(ListView lv, int i) => Launcher.Invoke(() => lv.NotifyRowTapped(i, lv.TemplatedItems[i]));

        public static void Yaz(InputView v, string metin) => Launcher.Invoke(() => v.Text = metin);

        public static void Sec(Picker p, string oge) => Launcher.Invoke(() => p.SelectedIndex = p.Items.IndexOf(oge));

        static T Assert<T>(T deger, string ne) where T : class => deger ?? throw new Xunit.Sdk.XunitException("Not found: " + ne);
    }
}
