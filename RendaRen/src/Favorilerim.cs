/*
 * Shows the user's favorite listings. On construction it shows a loading view while Classlar fills
 * a shared favorites list, then puts up a search bar with a card list, a not-found view, or an
 * error view. Typing re-filters a copy of that shared list into the ListView. Tapping a row opens
 * its detail page. Each row builds a card from its bound item.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace RendaRen
{
    public class Favorilerim : ContentPage
    {
        public Favorilerim()
        {
            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_Favorilerim;

            ListView_FavoriIlanlar = new ListView
            {
                BackgroundColor = App.Renk_SayfaArka,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
            };
            ListView_FavoriIlanlar.ItemTapped += ListView_FavoriIlanlar_ItemTapped;

            SearchBarimiz.TextChanged += (s, e) => { Filtrele(); };

            // VitrinDoldur is async void, so the constructor returns before loading ends and the
            // loading view stays until the await completes.
            VitrinDoldur();
            BindingContext = this;
        }

        ListView ListView_FavoriIlanlar;
        SearchBarOzel SearchBarimiz = new SearchBarOzel();

        async void ListView_FavoriIlanlar_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Task.Delay(100);

            var detay = e.Item as ModelObject_Urunler;

            // Clearing the selection removes the row highlight before the detail page is pushed.
            ListView_FavoriIlanlar.SelectedItem = null;

            await Navigation.PushAsync(new Ilan_Detay(detay));
        }

        void Filtrele()
        {
            string filtre = "";

            // A null Text throws here, leaving filtre empty, which then restores the full list.
            try { filtre = SearchBarimiz.Text.ToLower(); } catch { }

            if (string.IsNullOrWhiteSpace(filtre))
            {
                // A blank query binds the shared list itself, not a copy.
                ListView_FavoriIlanlar.ItemsSource = Classlar._FavoriIlanlarimList; return;
            }

            var ListItems = Classlar._FavoriIlanlarimList.ToList();

            // Filtering only starts above two characters; a non-blank query of one or two
            // characters shows the whole copy.
            if (filtre.Length > 2)
            {
                // Words combine as AND while fields combine as OR. For example, "bmw golf" keeps
                // only items having "bmw" in some field and also "golf" in some field. An empty
                // word from a double space matches everything, so it narrows nothing.
                var Kelimeler = filtre.Split(' ').ToList();
                for (int i = 0; i < Kelimeler.Count; i++)
                {
                    // ToList on each pass evaluates the filter before i changes, so the lambda's
                    // captured i is the current word's index.
                    ListItems = ListItems.Where(x => x.Baslik.ToLower().Contains(Kelimeler[i]) ||
                        x.Metin.ToLower().Contains(Kelimeler[i]) ||
                        x.Fiyat.ToLower().Contains(Kelimeler[i]) ||
                        x.HSN.ToLower().Contains(Kelimeler[i]) ||
                        x.TSN.ToLower().Contains(Kelimeler[i]) ||
                        x.AracMarka.ToLower().Contains(Kelimeler[i]) ||
                        x.AracModel.ToLower().Contains(Kelimeler[i]) ||
                        x.AracTip.ToLower().Contains(Kelimeler[i]) ||
                        x.UrunGrup1.ToLower().Contains(Kelimeler[i]) ||
                        x.UrunGrup2.ToLower().Contains(Kelimeler[i]) ||
                        x.UrunMarka.ToLower().Contains(Kelimeler[i]) ||
                        x.UrunDurumu.ToLower().Contains(Kelimeler[i]) ||
                        x.UretimDurumu.ToLower().Contains(Kelimeler[i]) ||
                        x.Teilenummer.ToLower().Contains(Kelimeler[i]) ||
                        x.AdSoyad.ToLower().Contains(Kelimeler[i]) ||
                        x.Sehir.ToLower().Contains(Kelimeler[i]) ||
                        x.Ilce.ToLower().Contains(Kelimeler[i]) ||
                        x.Adres.ToLower().Contains(Kelimeler[i]) ||
                        x.PostaKodu.ToLower().Contains(Kelimeler[i])).ToList();
                }
            }

            ListView_FavoriIlanlar.ItemsSource = ListItems;
        }

        public async void VitrinDoldur()
        {
            Content = App.PageYukleniyor("Meine Favoriten" + App.Alm_Yukleniyor);

            // Fills Classlar._FavoriIlanlarimList before it is read below. Only the exact success
            // string leads to the list view.
            string Sonuc = await Classlar.FavoriIlanlariSQLdenDoldur();

            if (Sonuc == "Başarılı")
            {
                // The search bar and list are only placed on the page when there is at least one
                // favorite.
                if (Classlar._FavoriIlanlarimList.Count > 0)
                {
                    var layout = new StackLayout { Spacing = 0 };
                    layout.Children.Add(SearchBarimiz);
                    layout.Children.Add(ListView_FavoriIlanlar);
                    Content = layout;

                    ListView_FavoriIlanlar.ItemsSource = Classlar._FavoriIlanlarimList;
                }
                else
                {
                    Content = App.PageKayitBulunamadi("Favoriten nicht gefunden");
                }
            }
            else
            {
                Content = App.PageHata();
            }
        }

        class ListViewCustomCell : ViewCell
        {
            public ListViewCustomCell()
            {
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                if (BindingContext == null)
                    return;

                // The cast assumes every bound item is a ModelObject_Urunler. Any other type
                // throws.
                var detay = (ModelObject_Urunler)BindingContext;

                var layout = new StackLayout();
                layout.Padding = 0;

                // A new layout and card are built on every binding change, so a reused cell always
                // shows its current item.
                layout.Children.Add(new Ilan_Vitrin.Cardimiz(detay));

                View = layout;
            }
        }
    }
}
