/*
 * Loads a set of listings through Classlar, either by location or by vehicle and category
 * criteria, and shows them in a list with a header card and a search bar. The user can narrow the
 * list with that search bar, reorder it from a toolbar action sheet, tap a row to open its detail
 * page, and toggle a favourite on each row. The constructor stores the criteria in fields and
 * starts VitrinDoldur without awaiting it. VitrinDoldur puts a loading view in place, then the
 * full layout once Classlar._UrunlerList is filled. Filtrele and Command_Sirala both read that
 * shared list and replace ListView_Urunler.ItemsSource, so a sort works on whatever the current
 * filter left. Each row's favourite icon sends a SQL statement through WebServisimiz and changes
 * the item's FavoriMi flag only when the call reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace RendaRen
{
    /// <summary>
    /// Listing page whose content is swapped by VitrinDoldur among a loading view, an empty-result
    /// view, an error view and the real list.
    /// </summary>
    public class Ilan_Vitrin : ContentPage
    {
        /// <summary>
        /// Created in the constructor so the search handler and the sort command can use it before
        /// loading finishes. Its ItemsSource is replaced by Filtrele, Command_Sirala and
        /// VitrinDoldur.
        /// </summary>
        ListView ListView_Urunler;

        /// <summary>
        /// Search radius. It is used only on the location path of VitrinDoldur.
        /// </summary>
        int G_Uzaklik;

        StackLayout stack;

        /// <summary>
        /// Created when the field is initialised so the constructor can attach TextChanged before
        /// VitrinDoldur places the bar in the layout.
        /// </summary>
        SearchBarOzel SearchBarimiz = new SearchBarOzel();

        /// <summary>
        /// Criteria for the non-location query and for the header card. An empty string means the
        /// criterion was not given.
        /// </summary>
        string G_AracMarka = "", G_AracModel = "", G_AracTip = "", G_UrunGrup1 = "", G_UrunGrup2 = "", G_HSN = "", G_TSN = "", G_Teilenummer = "";
        /// <summary>
        /// G_Lat and G_Lng must both be non-empty to choose the location query. G_AramaMetni is
        /// sent only with that query.
        /// </summary>
        string G_Lat = "", G_Lng = "", G_AramaMetni = "";
        /// <summary>
        /// Every parameter is optional, so callers pass only the criteria they have. The load
        /// starts before the constructor returns.
        /// </summary>
        public Ilan_Vitrin(string GelenAracMarka = "", string GelenAracModel = "", string GelenAracTip = "", string GelenUrunGrup1 = "", string GelenUrunGrup2 = "", string GelenHSN = "", string GelenTSN = "", string GelenLat = "", string GelenLng = "", string GelenTeilenummer = "", string GelenAramaMetni = "", int GelenUzaklik = 0)
        {
            NavigationPage.SetBackButtonTitle(this, "Zurück");
            this.BackgroundColor = App.Renk_SayfaArka;

            G_AracMarka = GelenAracMarka;
            G_AracModel = GelenAracModel;
            G_AracTip = GelenAracTip;
            G_UrunGrup1 = GelenUrunGrup1;
            G_UrunGrup2 = GelenUrunGrup2;
            G_HSN = GelenHSN;
            G_TSN = GelenTSN;
            G_Lat = GelenLat;
            G_Lng = GelenLng;
            G_Teilenummer = GelenTeilenummer;
            G_AramaMetni = GelenAramaMetni;
            G_Uzaklik = GelenUzaklik;

            Title = Kelimeler.Baslik_Ilanlar;

            #region ToolbarItems
            // A single toolbar button that opens the sort action sheet.
            ToolbarItems.Add(new ToolbarItem()
            {
                Icon = "Sirala.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 1,
                Command = new Command(Command_Sirala)
            });
            #endregion

            ListView_Urunler = new ListView
            {
                BackgroundColor = App.Renk_SayfaArka,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell))
            };

            ListView_Urunler.ItemTapped += ListView_Urunler_ItemTapped;

            // Re-filters on every keystroke, always starting again from the full loaded list.
            SearchBarimiz.TextChanged += (s, e) =>
            {
                Filtrele();
            };

            // This is async void and is not awaited, so the page is shown with the loading view
            // while the query runs.
            VitrinDoldur();
            BindingContext = this;
        }

        /// <summary>
        /// Asks the user for a sort order and applies it to the items currently shown. If the user
        /// cancels, the result is Kelimeler.Vazgec or null, no branch matches, and the list is left
        /// unchanged.
        /// </summary>
        public async void Command_Sirala()
        {
            var action = await DisplayActionSheet("Sortieren", Kelimeler.Vazgec, null, 
                "Standard",
                "Preis ab","Preis auf",
                "Datum ab","Datum auf",
                "Ansichten ab", "Ansichten auf");

            // the order applies to the list as the filter leaves it
            var Liste = (IEnumerable<ModelObject_Urunler>)ListView_Urunler.ItemsSource ?? Classlar._UrunlerList;

            // Filtrele rebuilds the list from the search text alone, which drops any earlier sort.
            if (action == "Standard")
            {
                Filtrele();
            }

            else if (action == "Preis ab")
            {
                // Fiyat is a string converted with Convert.ToDecimal under the current culture. A
                // value that does not parse throws here instead of sorting.
                ListView_Urunler.ItemsSource = Liste.OrderByDescending(x => Convert.ToDecimal(x.Fiyat));
            }

            else if (action == "Preis auf")
            {
                ListView_Urunler.ItemsSource = Liste.OrderBy(x => Convert.ToDecimal(x.Fiyat));
            }

            else if (action == "Datum ab")
            {
                // Dates are compared as typed values on KayitTarihi.
                ListView_Urunler.ItemsSource = Liste.OrderByDescending(x => x.KayitTarihi);
            }

            else if (action == "Datum auf")
            {
                ListView_Urunler.ItemsSource = Liste.OrderBy(x => x.KayitTarihi);
            }

            else if (action == "Ansichten ab")
            {
                // Orders by the view count in Goruntuleme.
                ListView_Urunler.ItemsSource = Liste.OrderByDescending(x => x.Goruntuleme);
            }

            else if (action == "Ansichten auf")
            {
                ListView_Urunler.ItemsSource = Liste.OrderBy(x => x.Goruntuleme);
            }
        }

        /// <summary>
        /// Opens the detail page for the tapped listing.
        /// </summary>
        async void ListView_Urunler_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A short pause before clearing the selection and navigating.
            await Task.Delay(100);

            // The as cast gives null for any item that is not a ModelObject_Urunler, and that null
            // is passed on to Ilan_Detay.
            ModelObject_Urunler Veriler = e.Item as ModelObject_Urunler;

            // Clearing the selection lets the same row be tapped again after coming back.
            ListView_Urunler.SelectedItem = null;

            await Navigation.PushAsync(new Ilan_Detay(Veriler));
        }

        /// <summary>
        /// Narrows Classlar._UrunlerList by the search text and shows the result. Words are
        /// combined with AND, and the fields inside each word are combined with OR.
        /// </summary>
        private void Filtrele()
        {
            string Arama = "";
            try
            {
                // When Text is null the exception is swallowed and Arama stays empty, which falls
                // into the full-list branch below.
                Arama = SearchBarimiz.Text.ToLower();
            }
            catch
            { }

            // Empty or whitespace-only text shows the shared list itself, not a copy.
            if (string.IsNullOrWhiteSpace(Arama))
            {
                ListView_Urunler.ItemsSource = Classlar._UrunlerList;
                return;
            }

            // A copy, so the narrowing below never changes the shared list.
            List<ModelObject_Urunler> gelen = Classlar._UrunlerList.ToList();

            // Text of one or two characters skips filtering, so the copy of the whole list is
            // shown. Example: "go" shows everything, while "gol" filters.
            if (Arama.Length > 2)
            {
                // This local Kelimeler shadows the Kelimeler class inside this block. The split is
                // on single spaces, so a double space gives an empty word, and Contains("") keeps
                // every item for that word. Example: "golf diesel" keeps items where some field
                // holds "golf" and some field holds "diesel".
                var Kelimeler = Arama.Split(' ').ToList();
                for (int i = 0; i < Kelimeler.Count; i++)
                {
                    // The lambda captures the loop variable i. ToList runs the filter inside the
                    // same iteration; with deferred evaluation every pass would read i after the
                    // loop ended and go out of range. Each field is lower-cased and tested with a
                    // substring match.
                    gelen = gelen.Where(x =>
                                             x.Baslik.ToLower().Contains(Kelimeler[i]) ||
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
                                             x.PostaKodu.ToLower().Contains(Kelimeler[i])
                                        ).ToList();
                }
            }
            // The filtered copy, or the unfiltered copy for short text.
            ListView_Urunler.ItemsSource = gelen;
        }

        /// <summary>
        /// Runs the query and then builds the page content from the result.
        /// </summary>
        public async void VitrinDoldur()
        {
            // Loading placeholder shown while the query is awaited.
            Content = App.PageYukleniyor("Inserat" + App.Alm_Yukleniyor);
            string Sonuc = "";

            // A location search uses only the text, the coordinates and the radius. The vehicle
            // and category fields are ignored on this path.
            if (!string.IsNullOrEmpty(G_Lat) && !string.IsNullOrEmpty(G_Lng))
            {
                Sonuc = await Classlar.UrunleriSQLdenDoldurByKonum(G_AramaMetni, G_Lat, G_Lng, G_Uzaklik);
            }
            else
            {
                // Non-location search by vehicle, category, HSN, TSN and part number.
                Sonuc = await Classlar.UrunleriSQLdenDoldur(G_AracMarka, G_AracModel, G_AracTip, G_UrunGrup1, G_UrunGrup2, G_HSN, G_TSN, G_Teilenummer);
            }
            
            // Any result other than this success string shows the error page, whatever the list
            // holds.
            if (Sonuc == "Başarılı")
            {
                #region KayitVar
                // Success with no rows shows the not-found page, and the search bar and list are
                // never attached.
                if (Classlar._UrunlerList.Count > 0)
                {
                    // Header card, search bar and list stacked with no spacing. The list fills the
                    // remaining height.
                    stack = new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 0,
                        Children =
                        {
                            new Frame()
                            {
                                // The frame clips the header grid to rounded corners.
                                CornerRadius = 7,
                                BorderColor = App.Renk_GriOrta,
                                Margin= 7,
                                 Padding=0,
                                HorizontalOptions =LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Fill,
                                IsClippedToBounds=true,
                                Content= new UstCard(G_AracMarka,G_AracModel,G_AracTip,G_UrunGrup1,G_UrunGrup2)
                            },
                            SearchBarimiz,
                            ListView_Urunler
                        }
                    };

                    // The ad view sits below the list area.
                    Content = new StackLayout()
                    {
                        Children =
                        {
                            stack,
                            new AdMobView()
                        }
                    };
                    // The first items shown. Filtrele and sorting later replace this source.
                    ListView_Urunler.ItemsSource = Classlar._UrunlerList;
                }
                else
                {
                    Content = App.PageKayitBulunamadi("Inserat nicht gefunden");
                }
                #endregion
            }
            else
            {
                Content = App.PageHata();
            }
        }

        /// <summary>
        /// Header summary with one row for the category and one for the vehicle. Each row is added
        /// only when its main value is given, so the grid has 0, 1 or 2 rows.
        /// </summary>
        public class UstCard : ContentView
        {
            readonly Label SecilenKategori = new Label
            {
                FontSize = 14,
                Text = "",
            };

            readonly Label SecilenAracMarka = new Label
            {
                FontSize = 14,
                Text = "",
            };

            public UstCard(string G_AracMarka, string G_AracModel, string G_AracTip, string G_Grup1, string G_Grup2)
            {
                // An auto-width caption column and a star value column. The grey background shows
                // through the 1-unit spacing as lines between the white cells.
                var spec_grid = new Grid()
                {
                    Padding = 0,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition()
                        {
                            Width = new GridLength(1,GridUnitType.Auto)
                        },
                        new ColumnDefinition()
                        {
                            Width = new GridLength(1,GridUnitType.Star)
                        }
                    }
                };

                // The next free grid row, moved forward after each row is added, so the vehicle
                // row lands in row 0 when there is no category.
                var index = 0;

                #region Kategori
                // The category row exists only when G_Grup1 is set.
                if (!string.IsNullOrEmpty(G_Grup1))
                {
                    SecilenKategori.Text = G_Grup1;

                    spec_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                    var lbl = new Label
                    {
                        Text = "Kategorie",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    spec_grid.Children.Add(new SolView(lbl), 0, index);
                    spec_grid.Children.Add(new SagView(SecilenKategori), 1, index);
                    index++;
                }

                // The subgroup is appended to the category label. If G_Grup1 is empty that label
                // is not in the grid, so the subgroup is not shown.
                if (!string.IsNullOrEmpty(G_Grup2))
                {
                    // The value "Alle" is not appended.
                    if (G_Grup2 != "Alle")
                    {
                        SecilenKategori.Text += "\n" + G_Grup2;
                    }
                }
                #endregion

                #region AracMarka
                // The vehicle row exists only when a make is given. Model and type are appended to
                // its label below.
                if (!string.IsNullOrEmpty(G_AracMarka))
                {
                    SecilenAracMarka.Text = G_AracMarka;

                    spec_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                    var lbl = new Label
                    {
                        Text = "Marke",
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                        VerticalTextAlignment = TextAlignment.Center
                    };

                    spec_grid.Children.Add(new SolView(lbl), 0, index);
                    spec_grid.Children.Add(new SagView(SecilenAracMarka), 1, index);
                    index++;
                }

                // "Alle Modellen" is not appended. Like the subgroup, a model shows only if the
                // make row was added.
                if (!string.IsNullOrEmpty(G_AracModel))
                {
                    if (G_AracModel != "Alle Modellen")
                    {
                        SecilenAracMarka.Text += "\n" + G_AracModel;
                    }
                }

                // "Alle Typen" is not appended. Example: make "A", model "B", type "Alle Typen"
                // shows "A" and "B" on two lines.
                if (!string.IsNullOrEmpty(G_AracTip))
                {
                    if (G_AracTip != "Alle Typen")
                    {
                        SecilenAracMarka.Text += "\n" + G_AracTip;
                    }
                }
                #endregion

                // An empty grid is still set as content when no criteria were given.
                Content = spec_grid;
            }

        }
        /// <summary>
        /// White padded cell for a caption label, so the grid's grey background reads as a border.
        /// </summary>
        public class SolView : ContentView
        {
            public SolView(Label lbl)
            {
                BackgroundColor = Color.White;
                Padding = 5;
                Content = lbl;
            }
        }

        /// <summary>
        /// Same wrapper as SolView, used for the value column.
        /// </summary>
        public class SagView : ContentView
        {
            public SagView(Label lbl)
            {
                BackgroundColor = Color.White;
                Padding = 5;
                Content = lbl;
            }
        }

        /// <summary>
        /// Builds the row view on each binding change. It returns early on a null context, which
        /// can happen when the cell is reused.
        /// </summary>
        private class ListViewCustomCell : ViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                if (BindingContext == null)
                {
                    return;
                }

                var Veriler = (ModelObject_Urunler)BindingContext;

                // A new view tree is created for every item the cell is bound to.
                View = new StackLayout()
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    Children =
                    {
                        new Cardimiz(Veriler),
                    }
                };
            }
        }

        /// <summary>
        /// One listing row: a fixed 150-unit image column beside an info column filling the rest.
        /// </summary>
        public class Cardimiz : ContentView
        {
            public Cardimiz(ModelObject_Urunler Veriler)
            {
                var spec_grid = new Grid()
                {
                    Padding = new Thickness(0, 1, 0, 1),
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Kenarlik_OrtaGri_Renk,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition()
                        {
                            // Matches the 150 width request of the image in BaslikGalerie.
                            Width=150
                        },
                        new ColumnDefinition()
                        {
                            Width = new GridLength(1,GridUnitType.Star)
                        }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition()
                        {
                            Height = new GridLength(1,GridUnitType.Auto)
                        }
                    }
                };

                // Image in column 0 and text in column 1 of the single auto-height row.
                spec_grid.Children.Add(new BaslikGalerie(Veriler), 0, 0);
                spec_grid.Children.Add(new BilgiViewimiz(Veriler), 1, 0);
                
                Content = new Frame()
                {
                    HasShadow = false,
                    Padding = 0,
                    Content = spec_grid
                };
                // Lets bindings inside the row resolve against the listing.
                BindingContext = Veriler;
            }
        }

        /// <summary>
        /// Listing thumbnail with a small photo-count badge over it.
        /// </summary>
        public class BaslikGalerie : ContentView
        {
            public BaslikGalerie(ModelObject_Urunler Veriler)
            {
                BackgroundColor = Color.White;
                Padding = 0;
                #region Resim
                // Scaled to fill 150 by 100, cropping as needed, and downsampled to that size.
                var resim = new FFImage()
                {
                    WidthRequest = 150,
                    HeightRequest = 100,
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true
                };
                // Resolves against the BindingContext set at the end of this constructor.
                resim.SetBinding(FFImage.SourceProperty, new Binding("Resim1G"));
                #endregion

                #region Resim Tutucu
                // Semi-transparent badge pinned bottom-right, with a camera icon and the number of
                // images.
                var resim_tutucu = new Frame()
                {
                    CornerRadius = 5,
                    BackgroundColor = Color.FromRgba(56, 56, 56, 0.4),
                    Margin = new Thickness(0, 0, 5, 5),
                    Padding = 3,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    IsClippedToBounds = true,
                    Content = new StackLayout() {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Padding=0,
                        Spacing=3,
                           Children = {
                                  new Image()
                                  {
                                      Source="Kamera.png",
                                      WidthRequest = 10,
                                      HeightRequest =10
                                  },
                                  new Label()
                                  {
                                      VerticalOptions= LayoutOptions.Center,
                                      Text= Convert.ToString(Veriler.ResimSayisi),
                                      TextColor= Color.White,
                                      FontSize=10
                                  }
                           },
                    }
                };
                #endregion

                // Both children share the only cell, so the badge is drawn over the image.
                Content = new Grid()
                {
                    Children =
                    {
                        resim,
                        resim_tutucu
                    }
                };
                BindingContext = Veriler;
            }
        }

        /// <summary>
        /// Text side of a row: title, location line, price and the favourite toggle.
        /// </summary>
        public class BilgiViewimiz : ContentView
        {
            public BilgiViewimiz(ModelObject_Urunler Veriler)
            {
                BackgroundColor = Color.White;

                #region Ilan Başlığı
                var BaslikLbl = new LabelSatirli()
                {
                    Text = Veriler.Baslik,
                    FontFamily = Device.OnPlatform("Avenir", "sans-serif", null),
                    KacSatir = 2,
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontAttributes = FontAttributes.Bold,
                };
                #endregion

                #region Adres
                var adres = new Label()
                {
                    FontSize = 12,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // Postcode first, then " - " and Ilce. When there is no postcode the text starts
                // with " - ".
                if (!string.IsNullOrEmpty(Veriler.PostaKodu))
                {
                    adres.Text = Veriler.PostaKodu;
                }

                if (!string.IsNullOrEmpty(Veriler.Ilce))
                {
                    adres.Text += " - " + Veriler.Ilce;
                }
                #endregion

                #region Fiyat
                // Fiyat is parsed as a decimal and shown with no decimals in the current culture,
                // then FiyatVB is appended. Example: "1234.4" gives "1,234 € " under en-US.
                var Fiyat = new Label()
                {
                    Text = string.Format("{0:N0} € ", Convert.ToDecimal(Veriler.Fiyat)) + Veriler.FiyatVB,
                    FontFamily = Device.OnPlatform("Avenir", "sans-serif", null),
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    TextColor = App.Renk_OfficialKirmizi
                };

                var Favoriya = new Image()
                {
                    Source = "Ilan_FavoriHayir.png",
                    HeightRequest = 20,
                    WidthRequest = 20
                };

                // The starting icon reflects the flag loaded with the listing.
                if(Veriler.FavoriMi)
                {
                    Favoriya.Source = "Ilan_FavoriEvet.png";
                }

                // The image itself is passed as the parameter so the handler can change its Source
                // and opacity.
                Favoriya.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(FavorileGesture),
                    CommandParameter = Favoriya,
                });
                #endregion

                Content = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Padding = 1,
                    Children =
                    {
                        new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 5,
                            Padding=5,
                                Orientation = StackOrientation.Vertical,
                                Children =
                                {
                                    BaslikLbl,

                                    new StackLayout()
                                    {
                                        HorizontalOptions=LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.End,
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 5,
                                                        Children =
                                                        {
                                                            adres,
                                                        }
                                    },

                                    new StackLayout()
                                    {
                                        HorizontalOptions=LayoutOptions.FillAndExpand,
                                        VerticalOptions = LayoutOptions.EndAndExpand,
                                        Orientation = StackOrientation.Horizontal,
                                        Spacing = 5,
                                        Children =
                                        {
                                        Fiyat,
                                            Favoriya,
                                        }
                                    },
                                }
                        }
                    }
                };
                // FavorileGesture reads the listing back from this context.
                BindingContext = Veriler;
            }

            /// <summary>
            /// Turns a value into text and doubles each single quote so it can sit inside a quoted
            /// SQL literal. Example: O'Brien becomes O''Brien.
            /// </summary>
            static string SqlMetin(object deger)
            {
                return Convert.ToString(deger).Replace("'", "''");
            }

            /// <summary>
            /// Flashes the icon, then deletes or inserts the favourite row depending on FavoriMi.
            /// The icon and the flag change only on success; on failure an alert is shown and both
            /// stay as they were.
            /// </summary>
            public async void FavorileGesture(object sender)
            {
                var imgmiz = sender as Image;

                // A half-opacity flash for 200 ms as tap feedback, shown before the web call.
                imgmiz.Opacity = 0.5;
                await Task.Delay(200);
                imgmiz.Opacity = 1;

                var Veriler = BindingContext as ModelObject_Urunler;

                if (Veriler.FavoriMi)
                {
                    var WebServis = DependencyService.Get<WebServisimiz>();
                    // Removes the current user's favourite for this listing. Success is judged by
                    // the returned string.
                    string Durum = WebServis.ExecScalar_CmdKontrollu("DELETE tFavoriIlanlar WHERE KullaniciId = '" + SqlMetin(App.Global_KullaniciId) + "' AND IlanId = '" + SqlMetin(Veriler.KayitId) + "'");
                    if (Durum == "Başarılı")
                    {
                        imgmiz.Source = "Ilan_FavoriHayir.png";
                        Veriler.FavoriMi = false;
                        return;
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                    }
                }
                else
                {
                    var WebServis = DependencyService.Get<WebServisimiz>();
                    // Adds the favourite with a timestamp taken from the database server's clock
                    // through sysdatetime().
                    string Durum = WebServis.ExecScalar_CmdKontrollu("INSERT INTO tFavoriIlanlar (KullaniciId, IlanId, KayitTarihi) VALUES ('" + SqlMetin(App.Global_KullaniciId) + "', '" + SqlMetin(Veriler.KayitId) + "', sysdatetime())");
                    if (Durum == "Başarılı")
                    {
                        imgmiz.Source = "Ilan_FavoriEvet.png";
                        Veriler.FavoriMi = true;
                        return;
                    }
                    else
                    {
                        // An alert on the main page. FavoriMi stays false, so the next tap tries
                        // the insert again.
                        await Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                    }
                }
            }
        }
    }
}
