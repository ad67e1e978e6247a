/*
 * Shows a searchable list of product groups from the shared Classlar._UrunGruplari1List_obs
 * collection, with a card above it for the chosen vehicle make, model and type. The constructor
 * builds the list and calls TurleriDoldur, which loads the groups if none are cached and lays out
 * the card, search bar and list. Typing in the search bar re-runs Filtrele over that same
 * collection. Tapping a row opens either Ilan_Vitrin or TurDetay with the stored vehicle values.
 * The card's star button adds or removes a favourite row for the current user through the
 * WebServisimiz dependency service.
 */
using FFImageLoading.Forms;
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace RendaRen
{
    public class Turler : ContentPage
    {
        /// <summary>
        /// Created in the constructor; TurleriDoldur places it in the grid, and both TurleriDoldur
        /// and Filtrele replace its ItemsSource.
        /// </summary>
        ListView ListView_Turler;
        readonly SearchBarOzel SearchBarimiz = new SearchBarOzel();

        /// <summary>
        /// Set once in the constructor from its arguments; the empty initial values are always
        /// overwritten.
        /// </summary>
        readonly string G_Sayfa = "";
        readonly string G_AracMarka = "";
        readonly string G_AracModel = "";
        readonly string G_AracTip = "";

        /// <summary>
        /// Row template for ListView_Turler. It rebuilds the whole row view each time the bound
        /// item changes.
        /// </summary>
        private class ListViewCustomCell : OzelViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                // A recycled or detached cell can carry a null context. The early return then
                // leaves the previous View in place.
                if (BindingContext == null)
                {
                    return;
                }
                // A direct cast, so the ListView must only hold ModelObject_UrunGruplari items.
                var Veriler = (ModelObject_UrunGruplari)BindingContext;

                // On iOS each row gets 15 units of padding above and below; other platforms get
                // none.
                StackLayout itemView = new StackLayout
                {
                    Padding = (Device.OS == TargetPlatform.iOS ? new Thickness(0, 15, 0, 15) : new Thickness(0, 0, 0, 0)),

                    Children =
                        {
                            new View_Turler(Veriler)
                        }
                };

                View = itemView;
            }
        }

        public Turler(string GelenSayfa, string GelenAracMarka, string GelenAracModel, string GelenAracTip)
        {
            NavigationPage.SetBackButtonTitle(this, "Zurück");

            G_Sayfa = GelenSayfa;
            G_AracMarka = GelenAracMarka;
            G_AracModel = GelenAracModel;
            G_AracTip = GelenAracTip;

            this.BackgroundColor = App.Renk_SayfaArka;
            this.Title = Kelimeler.Baslik_KategoriKatalog;

            ListView_Turler = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
                BackgroundColor = App.Renk_SayfaArka
            };

            // Handlers are wired before TurleriDoldur runs, so the search bar it places in the
            // grid already filters.
            ListView_Turler.ItemTapped += ListView_Turler_ItemTapped;
            SearchBarimiz.TextChanged += (s, e) => { Filtrele(); };
            TurleriDoldur();

            // Binds the page to itself; the list rows get their own context from ItemsSource.
            BindingContext = this;
        }

        /// <summary>
        /// Waits 100 ms, then clears the selection so the row loses its highlight. It then chooses
        /// the next page from the group name in the tapped row.
        /// </summary>
        async void ListView_Turler_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Task.Delay(100);

            var NesneVerisi = e.Item as ModelObject_UrunGruplari;

            ListView_Turler.SelectedItem = null;

            // The "Alle Kategorien" row skips the detail page and opens Ilan_Vitrin with "Alle" as
            // the second group. The remaining filters are empty and the last argument is 0.
            if (NesneVerisi.Grup1 == "Alle Kategorien")
            {
                await Navigation.PushAsync(new Ilan_Vitrin(G_AracMarka, G_AracModel, G_AracTip, NesneVerisi.Grup1, "Alle", "", "", "", "", "", "", 0));
            }
            else
            {
                await Navigation.PushAsync(new TurDetay(G_Sayfa, NesneVerisi.Grup1, G_AracMarka, G_AracModel, G_AracTip));
            }
        }

        /// <summary>
        /// Rebuilds ItemsSource from the search text. Empty or whitespace text restores the full
        /// shared collection. Text of one or two characters shows an unfiltered copy. Longer text
        /// keeps only rows whose lower-cased Grup1 contains every space-separated word. For
        /// example, "brake pad" becomes ["brake","pad"], and each word narrows the list in turn.
        /// </summary>
        void Filtrele()
        {
            string sonuc = "";
            try
            {
                // A null Text throws here; the empty catch then leaves sonuc as "" and the full
                // list is shown.
                sonuc = SearchBarimiz.Text.ToLower();
            }
            catch { }
            if (string.IsNullOrWhiteSpace(sonuc))
            {
                ListView_Turler.ItemsSource = Classlar._UrunGruplari1List_obs;
            }
            else
            {
                List<ModelObject_UrunGruplari> FiltrelenicekList = Classlar._UrunGruplari1List_obs.ToList();

                if (sonuc.Length > 2)
                {
                    // Two spaces in a row produce an empty word. Contains("") is true, so an empty
                    // word removes nothing.
                    var Kelimeler = sonuc.Split(' ').ToList();
                    for (int x = 0; x < Kelimeler.Count; x++)
                    {
                        // Each pass filters the result of the previous pass, so all words must
                        // match (AND), in any order.
                        FiltrelenicekList = FiltrelenicekList.Where(
                            x2 =>
                            x2.Grup1.ToLower().Contains(Kelimeler[x])
                            ).ToList();
                    }
                }

                ListView_Turler.ItemsSource = FiltrelenicekList;
            }
        }

        /// <summary>
        /// Shows a loading page first, then replaces Content with either the full layout or a "not
        /// found" page, depending on whether groups are available.
        /// </summary>
        public void TurleriDoldur()
        {
            Content = App.PageYukleniyor("Teile Katalog" + App.Alm_Yukleniyor);

            #region ..:: Kategorileri Getir ::..

            // Calls UrunGruplari.Getir only when the shared collection is empty, then checks the
            // count again below. Groups loaded on an earlier visit are reused.
            if (Classlar._UrunGruplari1List_obs.Count == 0)
                UrunGruplari.Getir();

            #endregion ..:: Kategorileri Getir ::..

            if (Classlar._UrunGruplari1List_obs.Count > 0)
            {
                Grid anaGrid = new Grid()
                {
                    RowSpacing = 3,
                    ColumnSpacing = 3,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // A single column with three rows: the card and search bar take their natural
                // height, and the list fills the rest.
                anaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var cardimiz = new Frame
                {
                    CornerRadius = 7,
                    BorderColor = App.Renk_GriOrta,
                    Margin = 7,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    Content = new Cardimiz(G_AracMarka, G_AracModel, G_AracTip)
                };

                anaGrid.Children.Add(cardimiz, 0, 0);
                anaGrid.Children.Add(SearchBarimiz, 0, 1);
                anaGrid.Children.Add(ListView_Turler, 0, 2);

                // The grid sits above an AdMobView in a vertical stack.
                Content = new StackLayout
                {
                    Children =
                    {
                        anaGrid,
                        new AdMobView()
                    },
                };

                ListView_Turler.ItemsSource = Classlar._UrunGruplari1List_obs;
            }
            else
                Content = App.PageKayitBulunamadi("Kategorie nicht gefunden");
        }

        /// <summary>
        /// One row of the list: a left-aligned label with the group name inside a padded one-cell
        /// grid.
        /// </summary>
        public class View_Turler : ContentView
        {
            public View_Turler(ModelObject_UrunGruplari Veriler)
            {
                var lblGrup = new Label
                {
                    Text = Veriler.Grup1,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(5, 0, 0, 0)
                };

                // The "Alle Kategorien" row is coloured red so it stands apart from real groups.
                if (Veriler.Grup1 == "Alle Kategorien")
                {
                    lblGrup.TextColor = App.Renk_OfficialKirmizi;
                }

                Grid gridColum = new Grid
                {
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,

                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    },

                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },

                    Children =
                    {
                        {
                            lblGrup,
                            0, 0
                        },
                    }
                };

                Content = gridColum;

                BindingContext = Veriler;
            }
        }

        /// <summary>
        /// Card listing the chosen make, model and type as label/value rows. When a type is shown
        /// and a user email is set, it also offers a favourite star.
        /// </summary>
        public class Cardimiz : ContentView
        {
            /// <summary>
            /// Assigned only in the constructor and only when the star is drawn; otherwise it stays
            /// null and no tap handler exists.
            /// </summary>
            readonly FavView FavYildizi;
            /// <summary>
            /// These labels start as "" and keep that value for any part not shown. The favourite
            /// SQL then uses "" for that column.
            /// </summary>
            readonly Label SecilenAracMarka = new Label { FontSize = 14, Text = "" };

            readonly Label SecilenAracModel = new Label { FontSize = 14, Text = "" };
            readonly Label SecilenAracTip = new Label { FontSize = 14, Text = "" };

            public Cardimiz(string G_AracMarka, string G_AracModel, string G_AracTip)
            {
                // The grid background is GriOrta with 1-unit spacing, and every cell is a white
                // SolView or SagView. The gaps therefore show as thin grey lines between cells.
                Grid anaGrid = new Grid()
                {
                    Padding = 0,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto)},
                        new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    }
                };

                // Index of the next free row. It grows only for parts that are actually shown, so
                // rows stay packed with no gaps.
                int RowTopla = 0;

                // Marka
                if (!string.IsNullOrEmpty(G_AracMarka))
                {
                    SecilenAracMarka.Text = G_AracMarka;

                    anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var lblMarkaSol = new Label
                    {
                        Text = "Marke",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    anaGrid.Children.Add(new SolView(lblMarkaSol), 0, RowTopla);
                    anaGrid.Children.Add(new SagView(SecilenAracMarka), 1, RowTopla);

                    RowTopla++;
                }

                // Model
                if (!string.IsNullOrEmpty(G_AracModel) && G_AracModel != "Alle Modellen")
                {
                    SecilenAracModel.Text = G_AracModel;

                    anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var lblModelSol = new Label
                    {
                        Text = "Modell",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    anaGrid.Children.Add(new SolView(lblModelSol), 0, RowTopla);
                    anaGrid.Children.Add(new SagView(SecilenAracModel), 1, RowTopla);

                    RowTopla++;
                }

                // Typ
                if (!string.IsNullOrEmpty(G_AracTip) && G_AracTip != "Alle Typen")
                {
                    SecilenAracTip.Text = G_AracTip;

                    anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    var lblTipSol = new Label
                    {
                        Text = "Typ",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    anaGrid.Children.Add(new SolView(lblTipSol), 0, RowTopla);
                    anaGrid.Children.Add(new SagView(SecilenAracTip), 1, RowTopla);

                    // Marka_Model_Typ varsa Favori yıldızını çiziyorum..

                    if (!string.IsNullOrEmpty(App.Global_Email))
                    {
                        // Adds a third column for the star only in this case. The other rows leave
                        // that column empty.
                        anaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                        FavYildizi = new FavView();

                        var tapGestureRecognizer_Favori = new TapGestureRecognizer();
                        tapGestureRecognizer_Favori.Tapped += FavYildizi_Tapped;
                        FavYildizi.GestureRecognizers.Add(tapGestureRecognizer_Favori);

                        // The star goes in row 0 and spans RowTopla + 1 rows, which reaches the
                        // type row because RowTopla has not been incremented yet. With make, model
                        // and type all shown, RowTopla is 2 here and the span is 3.
                        anaGrid.Children.Add(FavYildizi, 2, 0);
                        Grid.SetRowSpan(FavYildizi, RowTopla + 1);
                    }

                    RowTopla++;
                }

                Content = anaGrid;
            }

            /// <summary>
            /// Converts any value to text and doubles each single quote so it can sit inside a
            /// quoted SQL literal. For example, O'Neil becomes O''Neil. A null conversion result
            /// becomes "".
            /// </summary>
            static string SqlMetin(object deger)
            {
                string metin = Convert.ToString(deger);
                return metin == null ? "" : metin.Replace("'", "''");
            }

            /// <summary>
            /// Dims the star for 200 ms as tap feedback. The current image file name decides which
            /// way to toggle. The icon changes only when the service returns "Başarılı"; any other
            /// result shows an error alert and the icon stays as it was.
            /// </summary>
            private async void FavYildizi_Tapped(object sender, EventArgs e)
            {
                FavYildizi.Opacity = 0.5;
                await Task.Delay(200);
                FavYildizi.Opacity = 1;

                // The star's state lives only in its image source. FavView always starts with
                // FavHayirSari.png, so every new card shows "not favourite" until the star is
                // tapped.
                Image resim = FavYildizi.Content as Image;

                if ((resim.Source as FileImageSource).File == "FavEvetSari.png")
                {
                    // Removes the row for this user, make, model and type.
                    string resSil = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE FROM tFavoriAracMarkalar WHERE KullaniciId = '" + SqlMetin(App.Global_KullaniciId) + "' " +
                        "AND AracMarka = '" + SqlMetin(SecilenAracMarka.Text) + "' " +
                        "AND AracModel = '" + SqlMetin(SecilenAracModel.Text) + "' " +
                        "AND AracTip = '" + SqlMetin(SecilenAracTip.Text) + "'");

                    if (resSil == "Başarılı")
                        resim.Source = "FavHayirSari.png";
                    else
                        await App.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                }
                else
                {
                    // Deletes any matching row before inserting, so repeated taps never leave more
                    // than one favourite row for the same combination. The insert stamps the time
                    // with sysdatetime().
                    string res = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE FROM tFavoriAracMarkalar WHERE KullaniciId = '" + SqlMetin(App.Global_KullaniciId) + "' " +
                        "AND AracMarka = '" + SqlMetin(SecilenAracMarka.Text) + "' " +
                        "AND AracModel = '" + SqlMetin(SecilenAracModel.Text) + "' " +
                        "AND AracTip = '" + SqlMetin(SecilenAracTip.Text) + "'; " +
                        "INSERT INTO tFavoriAracMarkalar (KullaniciId, AracMarka, AracModel, AracTip, KayitTarihi) " +
                        "VALUES ('" + SqlMetin(App.Global_KullaniciId) + "', '" + SqlMetin(SecilenAracMarka.Text) + "', '" + SqlMetin(SecilenAracModel.Text) + "', '" + SqlMetin(SecilenAracTip.Text) + "', sysdatetime())");

                    if (res == "Başarılı")
                        resim.Source = "FavEvetSari.png";
                    else
                        await App.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                }
            }
        }

        /// <summary>
        /// White, padded wrapper for the left-hand field name in a card row.
        /// </summary>
        public class SolView : ContentView
        {
            public SolView(Label lbl)
            {
                this.BackgroundColor = Color.White;
                this.Padding = 5;

                Content = lbl;
            }
        }

        /// <summary>
        /// Same white, padded wrapper, used for the value column.
        /// </summary>
        public class SagView : ContentView
        {
            public SagView(Label lbl)
            {
                this.BackgroundColor = Color.White;
                this.Padding = 5;

                Content = lbl;
            }
        }

        /// <summary>
        /// White cell holding a 16×16 star image that starts in the "not favourite" state.
        /// FavYildizi_Tapped reads and swaps its Source.
        /// </summary>
        public class FavView : ContentView
        {
            public FavView()
            {
                this.BackgroundColor = Color.White;
                this.Padding = 5;

                Image img = new Image
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                            HorizontalOptions = LayoutOptions.Center,
                                            HeightRequest = 16,
                                            WidthRequest = 16,
                                            Source = "FavHayirSari.png",
                                        };

                Content = img;
            }
        }
    }
}
