/*
 * Shows a searchable list of vehicle brands and opens the next page for the tapped brand. The
 * constructor builds the list view and hooks the search bar and tap handlers. MarkalariDoldur then
 * fills the shared brand collection in Classlar if it is empty, puts an "ALLE MARKEN" row at its
 * head and lays out the page. Filtrele switches the list's ItemsSource between that shared
 * collection and a filtered copy as the search text changes. Each row is built by
 * ListViewCustomCell through View_Markalar, and when both groups are given, a Cardimiz card above
 * the search bar shows them.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace RendaRen
{
    public class Arac_Markalar : ContentPage
    {
        #region HEADER AREA
        /// <summary>
        /// Created in the constructor before MarkalariDoldur runs, because that method places it in
        /// the grid and sets its ItemsSource.
        /// </summary>
        private ListView ListView_Markalar;

        /// <summary>
        /// Name of the page that opened this one; ItemTapped compares it with "Tab_Tur" to choose
        /// where the "ALLE MARKEN" row leads.
        /// </summary>
        private readonly string G_Sayfa = "";
        /// <summary>
        /// Group values passed on to the next pages; when both are non-empty, MarkalariDoldur also
        /// shows them in a card above the search bar.
        /// </summary>
        private readonly string G_Grup1 = "";
        private readonly string G_Grup2 = "";

        #endregion
        public Arac_Markalar(string GelenSayfa, string GelenGrup1 = "", string GelenGrup2 = "")
        {
            // Sets the text of the back button shown on pages pushed on top of this one.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "Zurück");

            this.G_Sayfa = GelenSayfa;
            this.G_Grup1 = GelenGrup1;
            this.G_Grup2 = GelenGrup2;

            this.BackgroundColor = App.Renk_SayfaArka;
            this.Title = Kelimeler.Baslik_MarkaKatalog;

            //---------------------------------------------

            this.ListView_Markalar = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
                BackgroundColor = App.Renk_SayfaArka,
            };

            // Routing depends on G_Sayfa, so the G_ fields must be assigned before any tap can
            // arrive; they are set above, in the constructor.
            ListView_Markalar.ItemTapped += ListView_Markalar_ItemTapped;

            //---------------------------------------------

            SearchBarimiz.TextChanged += (s, e) => { this.Filtrele(); };

            //------------------------------------------------------------------

            MarkalariDoldur();

            //------------------------------------------------------------------

            this.BindingContext = this;
        }

        #region ARAMA ISLEMI
        /// <summary>
        /// Created by the field initializer, which runs before the constructor body, so the
        /// TextChanged handler can be attached there; MarkalariDoldur places it in the grid.
        /// </summary>
        SearchBarOzel SearchBarimiz = new SearchBarOzel();

        private async void ListView_Markalar_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing SelectedItem after a 100 ms wait removes the row's selection highlight once
            // it has been shown for that time.
            await Task.Delay(100);
            var Veriler = e.Item as ModelObject_AracMarkalari;
            ListView_Markalar.SelectedItem = null;

            // Only the "ALLE MARKEN" row depends on the source page: from Tab_Tur it opens
            // Ilan_Vitrin with "all models/types" values and both groups, otherwise Turler. A real
            // brand opens Arac_Modeller with the same arguments in both branches.
            if (G_Sayfa == "Tab_Tur")
            {
                if (Veriler.Marka == "ALLE MARKEN")
                {
                    await Navigation.PushAsync(new Ilan_Vitrin(Veriler.Marka, "Alle Modellen", "Alle Typen", G_Grup1, G_Grup2));
                }
                else
                {
                    await Navigation.PushAsync(new Arac_Modeller(GelenSayfa: G_Sayfa, GelenAracMarka: Veriler.Marka, GelenGrup1: G_Grup1, GelenGrup2: G_Grup2));
                }
            }
            else
            {
                if (Veriler.Marka == "ALLE MARKEN")
                {
                    await Navigation.PushAsync(new Turler(GelenSayfa: G_Sayfa, GelenAracMarka: Veriler.Marka, GelenAracModel: "Alle Modellen", GelenAracTip: "Alle Typen"));
                }
                else
                {
                    await Navigation.PushAsync(new Arac_Modeller(GelenSayfa: G_Sayfa, GelenAracMarka: Veriler.Marka, GelenGrup1: G_Grup1, GelenGrup2: G_Grup2));
                }
            }
        }

        /// <summary>
        /// Runs on every TextChanged. A null Text throws inside ToLower, which the catch swallows,
        /// leaving Kelime empty so the unfiltered list is shown.
        /// </summary>
        void Filtrele()
        {
            var Kelime = "";
            try { Kelime = SearchBarimiz.Text.ToLower(); } catch { }

            if (string.IsNullOrWhiteSpace(Kelime))
            {
                // Assigns the shared collection itself rather than a copy, so the list again
                // follows any later changes to it.
                ListView_Markalar.ItemsSource = Classlar._MarkaList_obs;
            }
            else
            {
                // A copy, so the filtering below narrows this list and never changes the shared
                // collection.
                var VeriTabanindakiler = Classlar._MarkaList_obs.ToList();

                // Terms of one or two characters show the whole list; e.g. "bm" shows every brand
                // while "bmw" filters.
                if (Kelime.Length > 2)
                {
                    // Splits on single spaces and keeps a brand only if its lowercase name
                    // contains every term; e.g. "mer benz" keeps only brands containing both "mer"
                    // and "benz". Two spaces in a row give an empty term, which every name
                    // contains. The length check above counts the whole text, spaces included.
                    var ListArama = Kelime.Split(' ').ToList();

                    for (int i = 0; i < ListArama.Count; i++)
                    {
                        VeriTabanindakiler = VeriTabanindakiler.Where(x => x.Marka.ToLower().Contains(ListArama[i])).ToList();
                    }
                }
                // When the text is one or two characters long, this is an unfiltered copy of the
                // shared collection.
                ListView_Markalar.ItemsSource = VeriTabanindakiler;
            }
        }
        #endregion

        /// <summary>
        /// Cell type for the list's DataTemplate; it builds its content in code instead of through
        /// bindings.
        /// </summary>
        private class ListViewCustomCell : OzelViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                // The view is rebuilt from scratch each time the binding context changes; a null
                // context leaves the previous View in place.
                if (this.BindingContext == null) return;

                var Veriler = (ModelObject_AracMarkalari)this.BindingContext;

                var StackAlani = new StackLayout
                {
                    Padding = 0,
                    Children = { new View_Markalar(Veriler) }
                };

                this.View = StackAlani;
            }
        }


        /// <summary>
        /// One list row: a 40x40 icon followed by the brand name, or only the name for the "ALLE
        /// MARKEN" entry.
        /// </summary>
        public class View_Markalar : ContentView
        {
            public View_Markalar(ModelObject_AracMarkalari Veriler)
            {
                // Built for every row, but added to the layout only in the brand branch below.
                var IconAlani = new Image
                {
                    Source = Veriler.Icon,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Margin = new Thickness(15, 0, 0, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start,
                };

                var LabelAlani = new Label
                {
                    Text = Veriler.Marka,
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(5, 0, 0, 0)
                };


                // The "ALLE MARKEN" row has no icon and uses the official colour to stand out from the
                // brands.
                if (Veriler.Marka == "ALLE MARKEN")
                {
                    LabelAlani.TextColor = App.Renk_OfficialKirmizi;

                    var sl1 = new StackLayout
                    {
                        Padding = 10,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,

                        Children = { LabelAlani }
                    };

                    this.Content = sl1;
                }
                else
                {
                    // Right padding only; the icon's own 15-unit left margin gives the gap on the
                    // left.
                    var sl2 = new StackLayout
                    {
                        Padding = new Thickness(0, 0, 10, 0),
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,

                        Children = { IconAlani, LabelAlani, }
                    };

                    this.Content = sl2;
                }


                this.BindingContext = Veriler;
            }
        }

        ///-----------------------------------------------------------------

        public class Cardimiz : ContentView
        {
            private readonly Label SecilenUstKategori = new Label { FontSize = 14, Text = "" };
            private readonly Label SecilenAltKategori = new Label { FontSize = 14, Text = "" };

            /// <summary>
            /// Two-column table of the selected groups: an auto-width bold caption column and a
            /// star-width value column. The grid's grey background and 1-unit spacing show through
            /// between the white SolView and SagView cells as divider lines.
            /// </summary>
            public Cardimiz(string G_Grup1, string G_Grup2)
            {
                var grid = new Grid
                {
                    Padding = 0,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                // Next free row index. An empty group adds no row, so with only G_Grup2 set, the
                // "Kategorie Detail" row goes to row 0.
                var RowSayisi = 0;

                //<---------------------------- Kategoriler 1

                if (!String.IsNullOrEmpty(G_Grup1))
                {
                    SecilenUstKategori.Text = G_Grup1;

                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var lbl_kategori1 = new Label { Text = "Kategorie", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
                    grid.Children.Add(new SolView(lbl_kategori1), 0, RowSayisi);
                    grid.Children.Add(new SagView(SecilenUstKategori), 1, RowSayisi);

                    RowSayisi = RowSayisi + 1;
                }


                //<---------------------------- Kategorieler 2

                if (!String.IsNullOrEmpty(G_Grup2))
                {
                    SecilenAltKategori.Text = G_Grup2;

                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var lbl_kategori2 = new Label { Text = "Kategorie Detail", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
                    grid.Children.Add(new SolView(lbl_kategori2), 0, RowSayisi);
                    grid.Children.Add(new SagView(SecilenAltKategori), 1, RowSayisi);

                    RowSayisi = RowSayisi + 1;
                }


                this.Content = grid;
            }
        }

        /// <summary>
        /// SolView and SagView both wrap a label in a white box with 5-unit padding; Cardimiz uses
        /// them for its caption and value cells.
        /// </summary>
        public class SolView : ContentView
        {
            public SolView(Label lbl)
            {
                this.BackgroundColor = Color.White;
                this.Padding = 5;

                this.Content = lbl;
            }
        }

        public class SagView : ContentView
        {
            public SagView(Label lbl)
            {
                this.BackgroundColor = Color.White;
                this.Padding = 5;

                this.Content = lbl;
            }
        }

        //---------------------------------------------

        public void MarkalariDoldur()
        {
            // This loading page is replaced at the end of the method by either the brand grid or
            // the not-found page.
            this.Content = App.PageYukleniyor("Marken" + App.Alm_Yukleniyor);

            //------------------------------------------------------------------

            if (Classlar._MarkaList_obs.Count == 0)
            {
                // Called only when the shared collection is empty. The count is checked again
                // afterwards, and if it is still zero, the not-found page is shown.
                AracMarkalari.Getir();
            }

            //------------------------------------------------------------------

            if (Classlar._MarkaList_obs.Count > 0)
            {
                // The collection is shared across page instances, so "ALLE MARKEN" is inserted at
                // index 0 only when absent, keeping a single copy at the top.
                if (Classlar._MarkaList_obs.FirstOrDefault(x => x.Marka == "ALLE MARKEN") == null)
                {
                    Classlar._MarkaList_obs.Insert(0, new ModelObject_AracMarkalari
                    {
                        Icon = "",
                        Marka = "ALLE MARKEN"
                    });
                }

                //--------------------------------------------------------------

                #region GRID KATEGORIE ALANI
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 3,
                    ColumnSpacing = 3,
                };

                //--------------------------------------------------------------

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // First row, auto height; it holds the card when both groups are set and the
                // search bar otherwise.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                //-- Kategorie - Bos degilse gosteriliyor uyarisi
                if (!String.IsNullOrEmpty(G_Grup1) && !String.IsNullOrEmpty(G_Grup2))
                {
                    // With both groups non-empty, the rows are card (auto), search bar (auto),
                    // list (star) and ad (auto). Otherwise there are only two rows: the search bar
                    // and the list.
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var CardimizVeriler = new Frame
                    {
                        Margin = 7,
                        Padding = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        CornerRadius = 7,
                        IsClippedToBounds = true,
                        BorderColor = App.Renk_GriOrta,
                        Content = new Cardimiz(G_Grup1, G_Grup2),
                    };

                    grid.Children.Add(CardimizVeriler, 0, 0);

                    //-------------------

                    grid.Children.Add(SearchBarimiz, 0, 1);
                    grid.Children.Add(ListView_Markalar, 0, 2);

                    grid.Children.Add(new AdMobView(), 0, 3);
                }
                else
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                    grid.Children.Add(SearchBarimiz, 0, 0);
                    grid.Children.Add(ListView_Markalar, 0, 1);
                }


                this.Content = grid;
                // Set after the layout is built; Filtrele later replaces it with a filtered copy
                // or with this same collection.
                this.ListView_Markalar.ItemsSource = Classlar._MarkaList_obs;
                #endregion
            }
            else
            {
                this.Content = App.PageKayitBulunamadi("Marke Katalog nicht gefunden");
            }
        }
    }
}
