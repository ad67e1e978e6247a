/*
 * Shows the signed-in user's own listings as a searchable card list and lets them edit, delete,
 * publish or unpublish, and share each one. The page fills the shared Classlar._IlanlarimList
 * through Classlar.IlanlarimSQLdenDoldur and then shows a search bar above a ListView. Each row is
 * a Cardimiz built by ListViewCustomCell. Typing in the search bar runs Filtrele, which narrows
 * that shared list into a copy. The tap handlers on each card send commands through the
 * WebServisimiz dependency service and, on success, change the same shared list, so later filters
 * see the changed records.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;

using Plugin.Share;
using Plugin.Share.Abstractions;

using Plugin.Connectivity;
using Xamarin.Forms.Maps;

using Syncfusion.SfAutoComplete.XForms;

using Newtonsoft.Json;


namespace RendaRen
{
    /// <summary>
    /// Page whose Content is first a loading page and then, once data has loaded, a StackLayout
    /// holding the search bar and the list, a no-records page, or an error page.
    /// </summary>
    public class Ilanlarim : ContentPage
    {
        /// <summary>
        /// Created with the page, so the same search bar and its TextChanged handler are kept
        /// across every call to VitrinDoldur.
        /// </summary>
        SearchBarOzel SearchBarimiz = new SearchBarOzel();
        ListView ListView_Ilanlarim;

        /// <summary>
        /// The page is returned before loading has finished, because VitrinDoldur is async void and
        /// is not awaited. The loading page shows until the fetch has finished.
        /// </summary>
        public Ilanlarim()
        {
            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_Ilanlarim;

            // Rows vary in height, so HasUnevenRows is needed for the cards to size themselves.
            // Separators are off because each card draws its own frame.
            ListView_Ilanlarim = new ListView()
            {
                BackgroundColor = App.Renk_SayfaArka,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
            };

            ListView_Ilanlarim.ItemTapped += ListView_Ilanlarim_ItemTapped;
            // Filtering runs on every keystroke and always starts from the full shared list, so
            // deleting text widens the results again.
            SearchBarimiz.TextChanged += (s, e) => { Filtrele(); };

            VitrinDoldur();
            BindingContext = this;
        }
        /// <summary>
        /// Clears the selection so the row loses its highlight and the same row can be tapped
        /// again. It then opens the detail page for the tapped record.
        /// </summary>
        async void ListView_Ilanlarim_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Task.Delay(100);
            var tappedItem = e.Item as ModelObject_Urunler;
            ListView_Ilanlarim.SelectedItem = null;

            await Navigation.PushAsync(new Ilan_Detay(tappedItem));
        }

        /// <summary>
        /// Filters the list shown against the search text. Words in the text are combined with AND,
        /// and the fields within one word are combined with OR.
        /// </summary>
        private void Filtrele()
        {
            string Anahtar = "";
            try
            {
                // A null Text makes ToLower throw, and the empty catch then leaves Anahtar as "",
                // which shows the whole list.
                Anahtar = SearchBarimiz.Text.ToLower();
            }
            catch
            {
            }

            if (string.IsNullOrWhiteSpace(Anahtar))
            {
                // With a blank key the ListView is bound to the shared list itself, not to a copy.
                ListView_Ilanlarim.ItemsSource = Classlar._IlanlarimList;
            }
            else
            {
                // This is a copy of the shared list, so narrowing it never removes records from
                // Classlar._IlanlarimList.
                List<ModelObject_Urunler> FList = Classlar._IlanlarimList.ToList<ModelObject_Urunler>();

                // Keys of one or two non-blank characters leave FList as the full copy, so no
                // narrowing happens until a third character is typed.
                if (Anahtar.Length > 2)
                {
                    // Splits on single spaces, so two spaces in a row give an empty word.
                    // Contains("") is always true, so that word filters nothing out.
                    var Kelimeler = Anahtar.Split(' ').ToList<string>();

                    for (int i = 0; i < Kelimeler.Count; i++)
                    {
                        // Each pass keeps only the items that contain the current word in at least
                        // one field. For example, "bmw 320" keeps an item whose AracMarka contains
                        // "bmw" and whose AracModel contains "320". ToList runs inside the loop,
                        // so the lambda reads i while it still holds this pass's value.
                        FList = FList.Where(x =>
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

                        ).ToList<ModelObject_Urunler>();
                    }
                }

                ListView_Ilanlarim.ItemsSource = FList;
            }
        }

        /// <summary>
        /// Public and async void, so callers cannot await it. Calling it again reloads from the
        /// data source and rebuilds the layout around the same search bar and ListView.
        /// </summary>
        public async void VitrinDoldur()
        {
            Content = App.PageYukleniyor("Meine Anzeigen" + App.Alm_Yukleniyor);

            // The status is a string, and only the literal "Başarılı" counts as success. Any other
            // value shows the error page.
            string Sonuc = await Classlar.IlanlarimSQLdenDoldur();
            if (Sonuc == "Başarılı")
            {
                // The search bar is shown only when there is at least one record. An empty result
                // shows the not-found page instead.
                if (Classlar._IlanlarimList.Count > 0)
                {
                    StackLayout FinalSL = new StackLayout()
                    {
                        Spacing = 0,
                    };
                    FinalSL.Children.Add(SearchBarimiz);
                    FinalSL.Children.Add(ListView_Ilanlarim);
                    Content = FinalSL;

                    // ItemsSource is set after the layout has been placed, and it is bound to the
                    // shared list itself.
                    ListView_Ilanlarim.ItemsSource = Classlar._IlanlarimList;
                }
                else
                {
                    Content = App.PageKayitBulunamadi("Keine Anzeigen vorhanden");
                }

            }
            else
            {
                Content = App.PageHata();
            }
        }

        /// <summary>
        /// Cell that rebuilds its whole view each time its binding context changes, so a reused
        /// cell never keeps the previous record's card.
        /// </summary>
        private class ListViewCustomCell : ViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                var Veriler = (ModelObject_Urunler)BindingContext;
                // A null context, such as one set while the cell is cleared, leaves the cell's old
                // view in place.
                if (Veriler == null)
                {
                    return;
                }

                var SL = new StackLayout();
                SL.Padding = 10;
                SL.Children.Add(new Cardimiz(Veriler));
                View = SL;
            }
        }

        /// <summary>
        /// Card for one listing inside a shadowed Frame. The grid's mid-grey background shows
        /// through the 1-unit spacing and padding between white child views, which draws thin grey
        /// borders.
        /// </summary>
        public class Cardimiz : ContentView
        {
            Grid grid;

            public Cardimiz(ModelObject_Urunler Veriler)
            {
                // There are six columns. Five have weight 1 and the last has weight 2, so the
                // price column takes 2/7 of the width and each icon column takes 1/7.
                grid = new Grid()
                {
                    Padding = new Thickness(0, 1, 1, 1),
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Kenarlik_OrtaGri_Renk,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        },

                    RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        },
                };

                // The top row holds the picture, title and group, spread across all six columns.
                BilgiViewimiz BilgiviewE = new BilgiViewimiz(Veriler);
                grid.Children.Add(BilgiviewE, 0, 0);
                Grid.SetColumnSpan(BilgiviewE, 6);

                // Only the edit, delete, publish and share cells get tap recognisers. The
                // view-count and price cells only show data.
                DuzenleView Duzenliview = new DuzenleView(Veriler);
                Duzenliview.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(DuzenleViewGesture),
                });
                grid.Children.Add(Duzenliview, 0, 1);

                SilView Silview = new SilView(Veriler);
                Silview.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(SilViewGesture),
                });
                grid.Children.Add(Silview, 1, 1);

                AktifleView aktifleview = new AktifleView(Veriler);
                aktifleview.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(AktifleViewGesture),
                });
                grid.Children.Add(aktifleview, 2, 1);

                PaylasView paylasview = new PaylasView(Veriler);
                paylasview.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(PaylasViewGesture),
                });
                grid.Children.Add(paylasview, 3, 1);

                GoruntulemeView Gorunview = new GoruntulemeView(Veriler);
                grid.Children.Add(Gorunview, 4, 1);

                ParaView Paraview = new ParaView(Veriler);
                grid.Children.Add(Paraview, 5, 1);

                var Holdimiz = new Frame()
                {
                    Padding = 0,
                    HasShadow = true,
                    Content = grid,
                };

                Content = Holdimiz;
                // The handlers below read the record back from BindingContext, so this must be the
                // ModelObject_Urunler that was passed in.
                BindingContext = Veriler;
            }

            /// <summary>
            /// Cardimiz is a view, not a page, so it pushes the edit page through the application's
            /// main page navigation.
            /// </summary>
            public async void DuzenleViewGesture()
            {
                var Veri = this.BindingContext as ModelObject_Urunler;
                await Application.Current.MainPage.Navigation.PushAsync(new Ilan_IlanDuzenle(Veri));
            }

            /// <summary>
            /// Asks for confirmation, then deletes the record by KayitId through the web service.
            /// The service call is synchronous and is not awaited.
            /// </summary>
            public async void SilViewGesture()
            {
                var Veri = this.BindingContext as ModelObject_Urunler;

                var CevapVer = await Application.Current.MainPage.DisplayAlert("", Kelimeler.IlanSilinsinmi, "Ja", "Nein");
                if (CevapVer)
                {
                    string Sonuc = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE FROM tIlanlar WHERE KayitId = '" + Veri.KayitId + "'");
                    if (Sonuc == "Başarılı")
                    {
                        // On success the matching record is removed from the shared list, so the
                        // next Filtrele or fresh binding no longer includes it.
                        var G = Classlar._IlanlarimList.Where(x => x.KayitId == Veri.KayitId).FirstOrDefault();
                        Classlar._IlanlarimList.Remove(G);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                    }
                }
            }


            /// <summary>
            /// Toggles publishing. Only the literal "Evet" counts as published, and any other value
            /// is treated as unpublished and offers to publish.
            /// </summary>
            public async void AktifleViewGesture()
            {
                var Veri = this.BindingContext as ModelObject_Urunler;

                if (Veri.YayindaMi == "Evet")
                {
                    var CevapVer = await Application.Current.MainPage.DisplayAlert("", Kelimeler.IlanDevreDisiBirak, "Ja", "Nein");
                    if (CevapVer)
                    {
                        string Sonuc = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tIlanlar SET YayindaMi = 'Hayır' WHERE KayitId = '" + Veri.KayitId + "'");
                        if (Sonuc == "Başarılı")
                        {
                            // The new state is written both to the matching record in the shared
                            // list and to the bound record. The card is not rebuilt here, and its
                            // icon is the same image either way.
                            Classlar._IlanlarimList.Where(x => x.KayitId == Veri.KayitId).FirstOrDefault().YayindaMi = "Hayır";
                            Veri.YayindaMi = "Hayır";
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        }
                    }
                }
                else
                {
                    var CevapVer = await Application.Current.MainPage.DisplayAlert("", Kelimeler.IlanEtkinlestir, "Ja", "Nein");
                    if (CevapVer)
                    {
                        string Sonuc = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tIlanlar SET YayindaMi = 'Evet' WHERE KayitId = '" + Veri.KayitId + "'");
                        if (Sonuc == "Başarılı")
                        {
                            Classlar._IlanlarimList.Where(x => x.KayitId == Veri.KayitId).FirstOrDefault().YayindaMi = "Evet";
                            Veri.YayindaMi = "Evet";
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        }
                    }
                }
            }

            /// <summary>
            /// Returns without any message on platforms where the share plugin is not supported.
            /// Otherwise it shares a detail link built from KayitId, with the listing title as the
            /// share title.
            /// </summary>
            public async void PaylasViewGesture()
            {
                var Veri = this.BindingContext as ModelObject_Urunler;

                if (!CrossShare.IsSupported) return;

                string URL = "http://parts-market.example/Detail.aspx?Id=" + Veri.KayitId.ToString();

                await CrossShare.Current.Share(new ShareMessage
                {
                    Title = Veri.Baslik,
                    Text = URL
                }, null);
            }
        }

        /// <summary>
        /// Top row of the card: the picture on the left, and on the right a vertical stack with the
        /// title above the product group line.
        /// </summary>
        public class BilgiViewimiz : ContentView
        {
            public BilgiViewimiz(ModelObject_Urunler Veriler)
            {
                this.BackgroundColor = Color.White;

                // KacSatir is set to 2. On iOS the font is "Avenir", on Android it is
                // "sans-serif", and on other platforms the default font is used, following
                // Device.OnPlatform's argument order.
                var BaslikLabel = new LabelSatirli
                {
                    Text = Veriler.Baslik,
                    FontFamily = Device.OnPlatform("Avenir", "sans-serif", null),
                    KacSatir = 2,
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    FontAttributes = FontAttributes.Bold,
                };

                // Fixed at 150×100 with AspectFill, so the picture is cropped to fill the frame.
                // DownsampleToViewSize decodes it at about that size, not at full resolution.
                var ResimView1 = new FFImage
                {
                    WidthRequest = 150,
                    HeightRequest = 100,
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true,
                };
                // Bound by name to "Resim1G". This resolves only after BindingContext is set at
                // the end of the constructor.
                ResimView1.SetBinding(CachedImage.SourceProperty, "Resim1G");

                // Shows the two group fields joined by " - ". For example, UrunGrup1 "Motor" and
                // UrunGrup2 "Filter" give "Motor - Filter".
                var GrupLabel = new Label
                {
                    Text = Veriler.UrunGrup1 + " - " + Veriler.UrunGrup2,
                    FontSize = 12,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                // VerticalOptions End pushes the group line to the bottom of the right-hand
                // column, below the title.
                var TextView = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    Spacing = 5,
                };
                TextView.Children.Add(GrupLabel);

                var SL2 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                };
                SL2.Children.Add(ResimView1);

                var SL = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 5,
                    Padding = 5,
                };
                SL.Children.Add(BaslikLabel);
                SL.Children.Add(TextView);
                SL2.Children.Add(SL);

                Content = SL2;
                BindingContext = Veriler;
            }
        }


        /// <summary>
        /// Edit button cell: a centred 15×15 icon on white. Its tap is handled in Cardimiz.
        /// </summary>
        public class DuzenleView : ContentView
        {
            public DuzenleView(ModelObject_Urunler Veriler)
            {
                this.BackgroundColor = Color.White;

                var SL = new StackLayout()
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image { Source = "Ilan_Duzenle.png", HeightRequest = 15, WidthRequest = 15 }
                    }
                };

                Content = SL;
            }
        }

        /// <summary>
        /// Delete button cell: a centred 15×15 icon. Its tap is handled by SilViewGesture.
        /// </summary>
        public class SilView : ContentView
        {
            public SilView(ModelObject_Urunler Veriler)
            {
                this.BackgroundColor = Color.White;

                var SL = new StackLayout()
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image { Source = "Ilan_Sil.png", HeightRequest = 15, WidthRequest = 15 }
                    }
                };

                Content = SL;
            }
        }

        /// <summary>
        /// Publish toggle cell: a centred 15×15 icon that stays the same whatever the value of
        /// YayindaMi.
        /// </summary>
        public class AktifleView : ContentView
        {
            public AktifleView(ModelObject_Urunler Veriler)
            {
                this.BackgroundColor = Color.White;

                var SL = new StackLayout()
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image { Source = "Ilan_Aktifle.png", HeightRequest = 15, WidthRequest = 15 }
                    }
                };

                Content = SL;
            }
        }

        /// <summary>
        /// Share button cell: a centred 15×15 icon. Its tap is handled by PaylasViewGesture.
        /// </summary>
        public class PaylasView : ContentView
        {
            public PaylasView(ModelObject_Urunler Veriler)
            {
                this.BackgroundColor = Color.White;

                var SL = new StackLayout()
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Image { Source = "Ilan_Paylas.png", HeightRequest = 15, WidthRequest = 15 }
                    }
                };

                Content = SL;
            }
        }

        /// <summary>
        /// Read-only cell showing the view count as a small bold label, followed by an icon.
        /// </summary>
        public class GoruntulemeView : ContentView
        {
            public GoruntulemeView(ModelObject_Urunler Veriler)
            {
                this.BackgroundColor = Color.White;

                var SL = new StackLayout()
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label
                        {
                            // Goruntuleme is shown through ToString with no formatting, so 1500
                            // shows as "1500".
                            Text = Veriler.Goruntuleme.ToString(),
                            FontSize = 10,
                            VerticalOptions = LayoutOptions.Center,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = App.Renk_KoyuGriYazi,
                        },

                        new Image { Source = "Ilan_Goruntuleme.png", HeightRequest = 15, WidthRequest = 15 }
                    }
                };

                Content = SL;
            }
        }

        /// <summary>
        /// Price cell in the wide last column. EndAndExpand keeps the price against the card's
        /// right edge.
        /// </summary>
        public class ParaView : ContentView
        {
            public ParaView(ModelObject_Urunler Veriler)
            {
                // The price arrives as text and is parsed with the current culture. A null string
                // gives 0, and text that does not parse throws FormatException while the card is
                // being built.
                decimal Fiyat = Convert.ToDecimal(Veriler.Fiyat);

                this.BackgroundColor = Color.White;

                var SL = new StackLayout()
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label
                        {
                            // N0 rounds to a whole number and adds the culture's group separators.
                            // For example, 1234.6 becomes "1,235 € " in en-US or "1.235 € " in
                            // de-DE, and FiyatVB is appended after the trailing space.
                            Text = String.Format("{0:N0} € ", Fiyat) + Veriler.FiyatVB,
                            FontFamily = Device.OnPlatform("Avenir", "sans-serif", null),
                            FontSize = 14,
                            VerticalOptions = LayoutOptions.Center,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = App.Renk_OfficialKirmizi,
                        },
                    }
                };

                Content = SL;
            }
        }
    }
}
