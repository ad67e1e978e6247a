/*
 * Shows a searchable list of vehicle models for one brand and moves on to the next page when a
 * model is tapped. The constructor stores the page key, brand and two group values, wires the tap
 * and search handlers, and starts ModelleriDoldur. That method shows a loading page and awaits
 * AracMarkalari.ModelleriGetir. On the "Başarılı" reply it builds a summary card, the search bar
 * and a list bound to the shared Classlar._ModelList_obs collection. Filtrele narrows a copy of
 * that collection as the search text changes, and the nested views draw each row and the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RendaRen
{
    public class Arac_Modeller : ContentPage
    {
        /// <summary>
        /// Created in the constructor with the custom cell template, but placed in the layout only
        /// after ModelleriDoldur succeeds; its ItemsSource switches between the shared collection
        /// and filtered copies.
        /// </summary>
        private ListView ListView_Modeller;

        /// <summary>
        /// Added to the page only on a successful load with at least one model, so Filtrele can run
        /// only once the list is on screen.
        /// </summary>
        private SearchBarOzel SearchBarimiz = new SearchBarOzel();

        /// <summary>
        /// Page key from the caller; the value "Tab_Tur" changes where the "Alle Modellen" row
        /// leads in the tap handler, and the key is passed on to the next pages.
        /// </summary>
        private readonly string G_Sayfa = "";
        private readonly string G_AracMarka = "";

        /// <summary>
        /// Optional category values; an empty string keeps a value out of the summary card, and
        /// both are forwarded to Arac_Tipler and, from "Tab_Tur", to Ilan_Vitrin.
        /// </summary>
        private readonly string G_Grup1 = "";
        private readonly string G_Grup2 = "";

        /// <summary>
        /// The group arguments default to empty so callers without a category can omit them. The
        /// load started here is not awaited, so the constructor returns while the loading page is
        /// still shown.
        /// </summary>
        public Arac_Modeller(string GelenSayfa, string GelenAracMarka, string GelenGrup1 = "", string GelenGrup2 = "")
        {
            NavigationPage.SetBackButtonTitle(this, "Zurück");
            G_Sayfa = GelenSayfa;
            G_AracMarka = GelenAracMarka;
            G_Grup1 = GelenGrup1;
            G_Grup2 = GelenGrup2;
            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_Model;
            ListView_Modeller = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
                SeparatorVisibility = SeparatorVisibility.Default,
                BackgroundColor = App.Renk_SayfaArka
            };

            ListView_Modeller.ItemTapped += ListView_Modeller_ItemTapped;

            // Every keystroke filters again from the full collection rather than the current list,
            // so deleting characters widens the result again.
            SearchBarimiz.TextChanged += (s, e) =>
            {
                Filtrele();
            };

            ModelleriDoldur();

            BindingContext = this;
        }

        private async void ListView_Modeller_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Task.Delay(100);
            var MD = e.Item as ModelObject_AracMarkalari;
            // Clearing the selection removes the row highlight, so the list shows nothing selected
            // when the user comes back.
            ListView_Modeller.SelectedItem = null;

            // From "Tab_Tur", "Alle Modellen" goes straight to the listings; from the other flows it
            // opens the category page (Turler) without the group values. Any other model opens the
            // type choice.
            if (G_Sayfa == "Tab_Tur")
            {
                if (MD.Model == "Alle Modellen")
                {
                    // Passes "Alle Typen" as the type, so no type page is shown; the trailing
                    // empty strings and zero are handed to Ilan_Vitrin as they stand.
                    await Navigation.PushAsync(new Ilan_Vitrin(G_AracMarka, "Alle Modellen", "Alle Typen", G_Grup1, G_Grup2, "", "", "", "", "", "", 0));
                }
                else
                {
                    await Navigation.PushAsync(new Arac_Tipler(G_Sayfa, G_AracMarka, MD.Model, G_Grup1, G_Grup2));
                }
            }
            else
            {
                if (MD.Model == "Alle Modellen")
                {
                    await Navigation.PushAsync(new Turler(G_Sayfa, G_AracMarka, "Alle Modellen", "Alle Typen"));
                }
                else
                {
                    await Navigation.PushAsync(new Arac_Tipler(G_Sayfa, G_AracMarka, MD.Model, G_Grup1, G_Grup2));
                }
            }
        }

        /// <summary>
        /// Lowercases the query and the model names, so case does not matter, and each
        /// space-separated word must appear in the name. Example: "gol var" keeps "Golf Variant",
        /// because "golf variant" contains both "gol" and "var".
        /// </summary>
        private void Filtrele()
        {
            string Aranacak = "";
            // A null Text makes ToLower throw; the empty catch leaves Aranacak as "", which shows
            // the full collection.
            try { Aranacak = SearchBarimiz.Text.ToLower(); } catch { }
            if (string.IsNullOrWhiteSpace(Aranacak))
            {
                // Blank or whitespace-only text restores the shared collection itself, not a copy.
                ListView_Modeller.ItemsSource = Classlar._ModelList_obs;
                return;
            }

            // ToList makes a copy, so filtering never changes the shared source.
            List<ModelObject_AracMarkalari> Filtrelenen = Classlar._ModelList_obs.ToList();

            // Queries of one or two characters show the whole copy; a third character filters.
            if (Aranacak.Length > 2)
            {
                // Two spaces in a row give an empty word; Contains("") is true for every name, so
                // that word filters nothing.
                var Kelimeler = Aranacak.Split(' ').ToList();
                for (int i = 0; i < Kelimeler.Count; i++)
                {
                    // ToList runs the query at once, while i still points at this word. Each pass
                    // narrows the previous result, so all words must match.
                    Filtrelenen = Filtrelenen
                .Where(x => x.Model.ToLower().Contains(Kelimeler[i]))
                .ToList();
                }
            }

            ListView_Modeller.ItemsSource = Filtrelenen;
        }

        /// <summary>
        /// Sets Content in one of three ways. A "Başarılı" reply with a non-empty collection gives
        /// the grid with card, search bar and list. An empty collection gives a not-found page, and
        /// any other reply gives an error page.
        /// </summary>
        public async void ModelleriDoldur()
        {
            // The loading page stays until the awaited call returns.
            Content = App.PageYukleniyor("Alle " + G_AracMarka + " Modelle" + App.Alm_Yukleniyor);
            string Cevap = await AracMarkalari.ModelleriGetir(G_AracMarka);
            if (Cevap == "Başarılı")
            {
                if (Classlar._ModelList_obs.Count > 0)
                {
                    // Rows 0 and 1 hold the card and the search bar at their own heights, and row
                    // 2 gives the list the remaining space.
                    Grid _GridHSec = new Grid()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        RowSpacing = 3f,
                        ColumnSpacing = 3f
                    };

                    _GridHSec.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    _GridHSec.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    _GridHSec.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    _GridHSec.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                    Frame _Frame = new Frame
                    {
                        CornerRadius = 7,
                        BorderColor = App.Renk_GriOrta,
                        Margin = 7,
                        Padding = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        IsClippedToBounds = true,
                        Content = new Cardimiz(G_AracMarka, G_Grup1, G_Grup2)
                    };

                    _GridHSec.Children.Add(_Frame, 0, 0);
                    _GridHSec.Children.Add(SearchBarimiz, 0, 1);
                    _GridHSec.Children.Add(ListView_Modeller, 0, 2);

                    var Public_Layout = new StackLayout();
                    Public_Layout.Children.Add(_GridHSec);
                    // The ad view sits below the grid inside the stack.
                    Public_Layout.Children.Add(new AdMobView());

                    Content = Public_Layout;

                    // Bound after Content is set; the search bar starts empty, so the full
                    // collection is what Filtrele would show for it too.
                    ListView_Modeller.ItemsSource = Classlar._ModelList_obs;
                }
                else
                {
                    Content = App.PageKayitBulunamadi("Modell nicht gefunden");
                }
            }
            else
            {
                Content = App.PageHata();
            }
        }

        /// <summary>
        /// Rebuilds the row view on every binding change, since a cell can be reused for another
        /// item; a null context returns early and leaves View unchanged.
        /// </summary>
        private class ListViewCustomCell : OzelViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                if (BindingContext == null)
                {
                    return;
                }

                var MOb = (ModelObject_AracMarkalari)BindingContext;

                var Public_Layout = new StackLayout { Padding = 0 };
                Public_Layout.Children.Add(new View_Modeller(MOb));

                View = Public_Layout;
            }
        }

        //View Siniflari
        public class View_Modeller : ContentView
        {
            /// <summary>
            /// Builds one row, with the model name in a single-cell grid and the model object as
            /// the row's binding context.
            /// </summary>
            public View_Modeller(ModelObject_AracMarkalari Veriler)
            {
                Label _Modeller = new Label
                {
                    Text = Veriler.Model,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(5, 0, 0, 0),
                };

                // The "all models" row is shown in the official colour to set it apart from the real models.
                if (Veriler.Model == "Alle Modellen")
                {
                    _Modeller.TextColor = App.Renk_OfficialKirmizi;
                }

                Grid _Grid = new Grid
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 10,
                    RowDefinitions =
            {
                new RowDefinition {Height=new GridLength(1, GridUnitType.Star)},
            },
                    ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            }
                };

                _Grid.Children.Add(_Modeller, 0, 0);


                Content = _Grid;
                BindingContext = Veriler;
            }
        }

        /// <summary>
        /// Summary card of the selections passed in, one row for each non-empty value.
        /// </summary>
        public class Cardimiz : ContentView
        {
            private readonly Label SecilenUstKategori = new Label { FontSize = 14, Text = "" };
            private readonly Label SecilenAltKategori = new Label { FontSize = 14, Text = "" };
            private readonly Label SecilenAracMarka = new Label { FontSize = 14, Text = "" };

            public Cardimiz(string G_AracMarka, string G_Grup1, string G_Grup2)
            {
                // The grey background shows through the one-unit spacing between the white SolView
                // and SagView cells and draws the lines of a table. The left column sizes to its
                // captions and the right takes the rest.
                var _gridimiz = new Grid
                {
                    Padding = 0,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    },
                };

                // Satir is the next free row, so rows stay contiguous whichever values are
                // missing. Example: with G_Grup1 empty, G_Grup2 "X" and brand "Y", "Kategorie
                // Detail" lands in row 0 and "Marke" in row 1.
                int Satir = 0;
                if (!string.IsNullOrEmpty(G_Grup1))
                {
                    SecilenUstKategori.Text = G_Grup1;
                    _gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    Label _Etiket = new Label
                    {
                        Text = "Kategorie",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    _gridimiz.Children.Add(new SolView(_Etiket), 0, Satir);
                    _gridimiz.Children.Add(new SagView(SecilenUstKategori), 1, Satir);
                    Satir++;
                }

                if (!string.IsNullOrEmpty(G_Grup2))
                {
                    SecilenAltKategori.Text = G_Grup2;
                    _gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    Label _Etiket2 = new Label
                    {
                        Text = "Kategorie Detail",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    _gridimiz.Children.Add(new SolView(_Etiket2), 0, Satir);
                    _gridimiz.Children.Add(new SagView(SecilenAltKategori), 1, Satir);
                    Satir++;
                }

                if (!string.IsNullOrEmpty(G_AracMarka))
                {
                    SecilenAracMarka.Text = G_AracMarka;
                    _gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    Label _Etiket3 = new Label
                    {
                        Text = "Marke",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    _gridimiz.Children.Add(new SolView(_Etiket3), 0, Satir);
                    _gridimiz.Children.Add(new SagView(SecilenAracMarka), 1, Satir);
                    Satir++;
                }

                Content = _gridimiz;
            }
        }

        //Views

        public class SolView : ContentView
        {
            /// <summary>
            /// Left cell holding a bold caption; the padding inside the white background keeps the
            /// text off the grey lines.
            /// </summary>
            public SolView(Label lbl)
            {
                BackgroundColor = Color.White;
                Padding = 5;
                Content = lbl;
            }
        }

        public class SagView : ContentView
        {
            /// <summary>
            /// Right cell holding the selected value, styled the same as SolView.
            /// </summary>
            public SagView(Label lbl)
            {
                BackgroundColor = Color.White;
                Padding = 5;
                Content = lbl;
            }
        }
    }
}
