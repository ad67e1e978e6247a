/*
 * Builds a search tab that offers four ways to find listings. The first is a free-text search bar,
 * with a location icon beside it that opens Tab_Arama_Detay. The others are cards for a brand,
 * model and type picker cascade, a part-number entry, and HSN plus TSN entries, followed by a
 * gallery header. The input controls are static fields created once in the static constructor; the
 * nested card classes place those same controls and read them in their Command_Ara methods. Each
 * search pushes an Ilan_Vitrin page with only its own argument positions filled and the rest
 * empty. Location, postcode and distance are copied from App globals once, at static
 * initialisation.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RendaRen
{
    /// <summary>
    /// A ContentPage whose static fields hold the shared search inputs and layout grids, while
    /// nested ContentView classes build each card around those fields.
    /// </summary>
    public class Tab_Arama : ContentPage
    {
        /// <summary>
        /// Replaced by a new SearchBar in the instance constructor, so the bar built by the static
        /// constructor is not the one that ends up on screen.
        /// </summary>
        public static SearchBar SearchBarimiz;
        /// <summary>
        /// Lat and Lng are captured once from App.Global_Lat and App.Global_Lng, and SPK, SIlce and
        /// SSehir from the App postcode, district and city globals; later changes to the App
        /// globals are not picked up here.
        /// </summary>
        public static string Lat, Lng, SPK, SIlce, SSehir;
        /// <summary>
        /// Search radius in metres. It is shown in kilometres in the placeholder and passed on
        /// unchanged as the last Ilan_Vitrin argument of a search-bar search.
        /// </summary>
        public static int KacMetre;
        /// <summary>
        /// Item source of ListViewimiz. Nothing in this page adds items to it, so the list shows
        /// whatever other code puts there.
        /// </summary>
        private ObservableCollection<string> _Listemiz = new ObservableCollection<string>();
        /// <summary>
        /// Created in the instance constructor and used again by SadeceVerileriYenile and
        /// ListView_Markalar_ItemTapped.
        /// </summary>
        private ListView ListViewimiz;

        //-->Araç arama
        public static Picker AracMarka, AracModel, AracMotor;
        //-->Parçanın numarasıyla arama
        public static Entry Entry_TeileNummer;
        //-->HSN TSN ile arama
        public static Entry Entry_HSN, Entry_TSN;
        //-->Aramaya yakınlık
        public static Picker Picker_Yakinlik;
        /// <summary>
        /// The card column built in the instance constructor. It is static so that Cardimiz can
        /// reach it through Tab_Arama.grid, and it is replaced each time a Tab_Arama is
        /// constructed.
        /// </summary>
        public static Grid grid;
        /// <summary>
        /// An empty Grid created once in the static constructor and placed in the fifth row of
        /// grid, below the four cards.
        /// </summary>
        public static Grid grid2;

        /// <summary>
        /// Runs before any static member is first used, so the nested card classes can rely on
        /// these controls existing when they reference Tab_Arama.AracMarka, Entry_HSN and the rest.
        /// </summary>
        static Tab_Arama()
        {
            // A placeholder instance; the instance constructor assigns the SearchBar that is
            // actually shown and wired to the search handler.
            SearchBarimiz = new SearchBar();
            // Lat and Lng are kept with a comma as the decimal separator, for example "52.52"
            // becomes "52,52". The search bar's search passes these strings on to Ilan_Vitrin as
            // they are.
            Lat = App.Global_Lat.Replace(".", ",");
            Lng = App.Global_Lng.Replace(".", ",");
            // The default radius is 5000 m, which the placeholder shows as "5 Km".
            KacMetre = 5000;
            // Postcode and district appear in the search bar placeholder; SSehir is stored but not
            // used in this page.
            SPK = App.Global_PostaKodu;
            SIlce = App.Global_Ilce;
            SSehir = App.Global_Sehir;

            // The brand picker starts enabled. It is filled by MarkalariDoldur and drives
            // ModelleriDoldur through its SelectedIndexChanged handler.
            AracMarka = new Picker
            {
                Title = "Bitte Marke wählen",
                FontSize = 14
            };
            // The model and type pickers start disabled and are only enabled once the previous
            // level of the cascade has been filled.
            AracModel = new Picker
            {
                Title = "Bitte Modell wählen",
                FontSize = 14,
                IsEnabled = false
            };
            AracMotor = new Picker
            {
                Title = "Bitte Typ wählen",
                FontSize = 14,
                IsEnabled = false
            };
            Entry_TeileNummer = new Entry
            {
                Placeholder = "Geben Sie die Artikelnummer an",
                FontSize = 14,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The length limits of 4 characters for HSN and 3 for TSN are enforced by the Entry
            // itself through MaxLength.
            Entry_HSN = new Entry
            {
                Placeholder = "zu 2 oder zu 2.1",
                FontSize = 14,
                MaxLength = 4,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Entry_TSN = new Entry
            {
                Placeholder = "zu 3 oder zu 2.2",
                FontSize = 14,
                MaxLength = 3,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Created here with only a title and no items; nothing in this page places it in a
            // layout.
            Picker_Yakinlik = new Picker
            {
                Title = "km",
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Created here rather than in the instance constructor, so every Tab_Arama places the
            // same grid2 object in row 4.
            grid2 = new Grid();
        }

        /// <summary>
        /// Builds the visible page. There is a fixed top row holding the search bar and the
        /// location control, and below it a scrolling column with the card grid followed by the
        /// list view. It also attaches handlers to the static inputs and starts the brand load
        /// through MarkalariDoldur.
        /// </summary>
        public Tab_Arama()
        {
            // The title comes from Kelimeler, like the alert texts further down.
            Title = Kelimeler.Baslik_Ara;
            BackgroundColor = App.Renk_GriAcik;
            #region HERŞEYİ BİRLEŞTİREN STACKLAYOUT VE ARAMA İÇİN GEREKEN ŞEYLERİN HEPSİ

            //Üstteki search bar'ın gereksinimleri
            SearchBarimiz = new SearchBar
            {
                Margin = new Thickness(0, 0, 0, 0),
                Placeholder = "Suchen in " + SPK + " " + SIlce + " (" + (KacMetre / 1000) + " Km)",
                CancelButtonColor = Color.White,
                HeightRequest = 40,
                BackgroundColor = App.Renk_OfficialKirmizi,
                TextColor = App.Renk_OfficialKirmizi
            };
            // On Android the bar sits on the light grey background, so the placeholder and cancel
            // colours switch to the official colour used elsewhere. On iOS the surrounding row has
            // that colour instead (see gridUsten).
            if (Device.RuntimePlatform == Device.Android)
            {
                // These three Android settings override the initialiser values, which are suited
                // to the coloured background used on iOS.
                SearchBarimiz.BackgroundColor = App.Renk_GriAcik;
                SearchBarimiz.PlaceholderColor = App.Renk_OfficialKirmizi;
                SearchBarimiz.CancelButtonColor = App.Renk_OfficialKirmizi;
            }

            //Arama iconuna basınca olacaklar
            SearchBarimiz.SearchButtonPressed += async (s, e) =>
            {
                // The free-text search fills only positions 8 and 9 (Lat, Lng), 11 (the bar's
                // text) and 12 (the radius). All other Ilan_Vitrin string arguments are passed as
                // empty strings.
                await Navigation.PushAsync(
                    new Ilan_Vitrin("", "", "", "", "", "", "", Tab_Arama.Lat, Tab_Arama.Lng, "", SearchBarimiz.Text, Tab_Arama.KacMetre)
                );

            };

            // Keeps HSN text in capitals as it is typed, for example "ab12" becomes "AB12". Null,
            // empty or whitespace-only text is left unchanged.
            Entry_HSN.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrWhiteSpace(Entry_HSN.Text))
                {
                    Entry_HSN.Text = Entry_HSN.Text.ToUpper();
                }
            };
            // Same upper-casing as for HSN, applied to the three-character TSN entry.
            Entry_TSN.TextChanged += (s, e) =>
            {
                if (!string.IsNullOrWhiteSpace(Entry_TSN.Text))
                {
                    Entry_TSN.Text = Entry_TSN.Text.ToUpper();
                }
            };

            // One row of height 50 with two columns. The star column gives the search bar all the
            // width left over after the auto column, which sizes itself to the location control.
            Grid gridUsten = new Grid
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions = { new RowDefinition { Height = 50 } },
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) } }
            };
            // On iOS only, the top row is painted in the official colour so that it matches the
            // SearchBar background.
            if (Device.RuntimePlatform == Device.iOS) gridUsten.BackgroundColor = App.Renk_OfficialKirmizi;
            // The search bar occupies column 0; the platform branch below puts the location
            // control in column 1.
            gridUsten.Children.Add(SearchBarimiz, 0, 0);
            // iOS gets a bare white location icon on the coloured row. Other platforms get the same
            // icon inside a rounded frame of that colour, because their row is not coloured.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The negative left margin of 7 pulls the icon slightly towards the search bar.
                Image img = new Image
                {
                    Source = "Beyaz_Konum.png",
                    WidthRequest = 50,
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(-7, 0, 0, 0)
                };
                // Each tap dims the icon to half opacity for 200 ms as visual feedback, restores
                // it, and only then opens Tab_Arama_Detay.
                TapGestureRecognizer ImgTab = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(async () =>
                    {
                        img.Opacity = 0.5;
                        await Task.Delay(200);
                        img.Opacity = 1;
                        await Navigation.PushAsync(new Tab_Arama_Detay());
                    }),
                };
                img.GestureRecognizers.Add(ImgTab);
                gridUsten.Children.Add(img, 1, 0);
            }
            else
            {
                // The rounded frame carries the colour behind the white icon, because on this
                // branch the row itself keeps the default background.
                Frame Frame_SuchenAra = new Frame
                {
                    BackgroundColor = App.Renk_OfficialKirmizi,
                    BorderColor = App.Renk_OfficialKirmizi,
                    Margin = new Thickness(-7, 0, 10, 0),
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 10,
                    IsClippedToBounds = true,
                    Content = new Image
                    {
                        Source = "Beyaz_Konum.png",
                        WidthRequest = 20,
                        HeightRequest = 20
                    }
                };
                // Same 200 ms dim-and-restore feedback as on iOS, applied to the frame, before
                // Tab_Arama_Detay is pushed.
                TapGestureRecognizer FraTab = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(async () =>
                    {
                        Frame_SuchenAra.Opacity = 0.5;
                        await Task.Delay(200);
                        Frame_SuchenAra.Opacity = 1;
                        await Navigation.PushAsync(new Tab_Arama_Detay());
                    }),
                };
                Frame_SuchenAra.GestureRecognizers.Add(FraTab);
                gridUsten.Children.Add(Frame_SuchenAra, 1, 0);
            }

            //Buttonlar
            grid = new Grid
            {
                RowSpacing = 10,
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // Called with 100 and the comma-formatted coordinates while the page is being built;
            // SadeceVerileriYenile repeats the same call later.
            Classlar.Ilk10Task(100, Lat, Lng);
            // A single star column and five auto-height rows. Rows 0 to 3 hold the four cards and
            // row 4 holds grid2.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            // Cardimiz1 (vehicle pickers), Cardimiz2 (part number), Cardimiz3 (HSN/TSN) and
            // Cardimiz4 (gallery header) are stacked in that order.
            grid.Children.Add(new Cardimiz1(), 0, 0);
            grid.Children.Add(new Cardimiz2(), 0, 1);
            grid.Children.Add(new Cardimiz3(), 0, 2);
            grid.Children.Add(new Cardimiz4(), 0, 3);
            grid.Children.Add(grid2, 0, 4);

            //Bunlar Arama özgü olan eventlar

            #region Picker kontrolleri - Değiştiğinde vs olacak şeyler
            MarkalariDoldur();
            // Choosing a brand rebuilds the model list for that brand. Index -1 means nothing is
            // selected, and the guard skips the rebuild in that case.
            AracMarka.SelectedIndexChanged += (s, e) =>
            {
                if (AracMarka.SelectedIndex > -1)
                {
                    string GelenMarka = Convert.ToString(AracMarka.SelectedItem);
                    ModelleriDoldur(GelenMarka);
                }
            };
            // Choosing a model rebuilds the type list. The brand is read again from AracMarka,
            // because TipleriDoldur needs both the brand and the model.
            AracModel.SelectedIndexChanged += (s, e) =>
            {
                if (AracModel.SelectedIndex > -1)
                {
                    string GelenMarka = Convert.ToString(AracMarka.SelectedItem);
                    string GelenModel = Convert.ToString(AracModel.SelectedItem);
                    TipleriDoldur(GelenMarka, GelenModel);
                }
            };
            #endregion

            // The rows are built by ListViewCustomCell. HasUnevenRows lets each row take the
            // height of its card rather than a fixed row height.
            ListViewimiz = new ListView
            {
                BackgroundColor = App.Renk_GriAcik,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.Fill,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
            };
            ListViewimiz.ItemsSource = _Listemiz;
            // With the page itself as binding context, bindings declared on child views resolve
            // against Tab_Arama unless a child sets its own context.
            BindingContext = this;

            //Güzel stack
            StackLayout SL_Final = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = {
                        grid,ListViewimiz
                    }
            };
            // Keeping gridUsten outside the ScrollView leaves the search row fixed at the top
            // while the cards and list scroll beneath it. The scroll padding is 10 on the sides
            // and top and 0 at the bottom.
            StackLayout SL_Final2 = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children ={
                        gridUsten,
                        new ScrollView
                        {
                            Padding = new Thickness(10,10,10,0),
                            Content = SL_Final
                        },
                    }
            };

            Content = SL_Final2;
            #endregion
        }

        /// <summary>
        /// Reloads data with the same arguments used at construction. The list's refresh indicator
        /// is switched on just before the call and off directly after it returns.
        /// </summary>
        public void SadeceVerileriYenile()
        {
            ListViewimiz.IsRefreshing = true;
            Classlar.Ilk10Task(100, Lat, Lng);
            ListViewimiz.IsRefreshing = false;
        }

        #region Lisete olabilecek şeyler
        /// <summary>
        /// Setting SelectedItem back to null removes the selection highlight after a row is tapped.
        /// </summary>
        private void ListView_Markalar_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListViewimiz.SelectedItem = null;
        }
        #endregion

        #region Araç arama olanlar

        //Burası picker'ı doldurur.
        private void MarkalariDoldur()
        {
            // The brand list is detached first so the picker sees a change when the list is
            // attached again. The model and type pickers are emptied at the same time, because the
            // old entries belong to a previous brand.
            AracMarka.ItemsSource = null;
            AracModel.Items.Clear();
            AracMotor.Items.Clear();
            // The load is only started when the observable brand collection is empty; the picker
            // is then bound to _MarkaList_string.
            if (Classlar._MarkaList_obs.Count == 0)
            {
                //Markalar henüz yüklenmediyse getiriyoruz.
                AracMarkalari.Getir();
            }

            AracMarka.ItemsSource = Classlar._MarkaList_string;
        }
        /// <summary>
        /// Rebuilds the model picker for one brand. Both dependent pickers are disabled and emptied
        /// before the fill. Only the model picker is enabled again afterwards, so the type picker
        /// stays disabled until a model is picked.
        /// </summary>
        private void ModelleriDoldur(string GelenMarka)
        {
            AracModel.IsEnabled = false;
            AracMotor.IsEnabled = false;
            AracModel.Items.Clear();
            AracMotor.Items.Clear();

            // Fills AracModel.Items directly for the given brand.
            AracMarkalari.ModelleriGetirPickere(GelenMarka, AracModel);

            AracModel.IsEnabled = true;
        }
        /// <summary>
        /// The last step of the cascade: it empties the type picker, refills it for the chosen
        /// brand and model, and enables it.
        /// </summary>
        private void TipleriDoldur(string GelenMarka, string GelenModel)
        {
            AracMotor.IsEnabled = false;
            AracMotor.Items.Clear();

            AracMarkalari.TipleriGetirPickere(GelenMarka, GelenModel, AracMotor);

            AracMotor.IsEnabled = true;
        }

        #endregion

        #region DataTemplate Şeyleri

        /// <summary>
        /// A list row that builds a new view each time its binding context changes; the view does
        /// not use the bound item.
        /// </summary>
        private class ListViewCustomCell : ViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                // A null binding context leaves the previous view in place, so no card is built
                // for a row without data.
                if (BindingContext == null) return;
                // Each row is a Cardimiz inside padding of 10 on the sides and top.
                StackLayout SlDurum = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    Children =
                    {
                        new Cardimiz()
                    }
                };
                View = SlDurum;
            }
        }
        #endregion

        #region > Kutu 1 > Arama Kategorisi > SEARCHBAR OLAYI
        /// <summary>
        /// A light-grey box whose content is the static Tab_Arama.grid, the same card column that
        /// the page builds.
        /// </summary>
        public class Cardimiz : ContentView
        {
            public Cardimiz()
            {
                //ListView içindeki kutu

                //Kocaman kutumuz
                BackgroundColor = App.Renk_GriAcik;
                Content = Tab_Arama.grid;
            }
        }
        #endregion
        #region > Kutu 1 > Arama Kategorisi
        /// <summary>
        /// Vehicle search card: a grey one-pixel border built from grid padding and spacing of 1,
        /// with a header row from Baslik1 and a picker row from Icerik1, inside a frame with corner
        /// radius 7.
        /// </summary>
        public class Cardimiz1 : ContentView
        {
            public Cardimiz1()
            {
                // Padding and spacing of 1 on a grey background show as thin grey lines around and
                // between the white header and body rows.
                Grid gridimiz = new Grid
                {
                    Padding = 1,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    }
                };
                gridimiz.Children.Add(new Baslik1(), 0, 0);
                gridimiz.Children.Add(new Icerik1(), 0, 1);

                Frame Frame1 = new Frame()
                {
                    CornerRadius = 7,
                    BackgroundColor = App.Renk_GriOrta,
                    BorderColor = App.Renk_GriOrta,
                    Margin = 0,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    Content = gridimiz
                };
                //Kocaman kutumuz
                Content = Frame1;
            }
        }
        #endregion
        #region > Arama 1 > Arama Kategorisi
        /// <summary>
        /// Header strip with a 20×20 vehicle icon and a bold label in the official colour.
        /// </summary>
        public class Baslik1 : ContentView
        {
            public Baslik1()
            {
                BackgroundColor = Color.White;
                Image img = new Image
                {
                    Source = "Fahrzeug.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };

                Label lbl = new Label
                {
                    Text = "Fahrzeugauswahl",
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = App.Renk_OfficialKirmizi,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                StackLayout SLTarih = new StackLayout
                {
                    BackgroundColor = App.Renk_GriAcik,
                    Orientation = StackOrientation.Horizontal,
                    Padding = 5,
                    Spacing = 5,
                    Children = { img, lbl }
                };
                Content = SLTarih;
            }
        }
        #endregion
        #region > Arama 1 > Arama Kategorisi2
        /// <summary>
        /// Stacks the three shared vehicle pickers above a red "Suchen" button and runs the vehicle
        /// search when the button is tapped.
        /// </summary>
        public class Icerik1 : ContentView
        {
            /// <summary>
            /// Kept as a field so Command_Ara can dim and restore the same frame that was tapped.
            /// </summary>
            private readonly Frame Frame_Ara;
            public Icerik1()
            {
                BackgroundColor = Color.White;
                Frame Frame1 = new Frame()
                {
                    CornerRadius = 10,
                    BackgroundColor = App.Renk_OfficialKirmizi,
                    BorderColor = App.Renk_OfficialKirmizi,
                    Margin = 0,
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    IsClippedToBounds = true,
                    Content = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Padding = 0,
                        Spacing = 10,
                        Children =
                         {
                            new Image
                            {
                                Source = "Ara_Beyaz.png",
                                WidthRequest=20,
                                HeightRequest=20,
                            },
                            new Label
                            {VerticalOptions = LayoutOptions.Center, Text="Suchen",TextColor=Color.White,FontSize=14}
                        }
                    }
                };
                Frame_Ara = Frame1;

                // The tap command calls Command_Ara, which is async void, so the command returns
                // at once while the search carries on.
                TapGestureRecognizer FraTab = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(() => Command_Ara()),
                };

                Frame_Ara.GestureRecognizers.Add(FraTab);

                // The static pickers are added straight from Tab_Arama, so this card shows the
                // same picker objects whose handlers the page constructor attached.
                StackLayout SLTarih = new StackLayout
                {
                    Padding = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { Tab_Arama.AracMarka, Tab_Arama.AracModel, Tab_Arama.AracMotor, Frame_Ara }
                };
                Content = SLTarih;
            }

            /// <summary>
            /// Flashes the button for 200 ms before validating, so the feedback shows even when an
            /// alert follows. Brand and model are required and each missing one raises its own
            /// alert. Type is optional.
            /// </summary>
            public async void Command_Ara()
            {
                Frame_Ara.Opacity = 0.5;
                await Task.Delay(200);
                Frame_Ara.Opacity = 1;

                // Brand is checked before model, so with neither chosen only the brand alert is
                // shown.
                if (Tab_Arama.AracMarka.SelectedIndex == -1)
                {
                    await Application.Current.MainPage.DisplayAlert("", Kelimeler.Seciniz_Marka, "OK");
                    return;
                }
                if (Tab_Arama.AracModel.SelectedIndex == -1)
                {
                    await Application.Current.MainPage.DisplayAlert("", Kelimeler.Seciniz_Model, "OK");
                    return;
                }
                string Marka = Convert.ToString(Tab_Arama.AracMarka.SelectedItem);
                string Model = Convert.ToString(Tab_Arama.AracModel.SelectedItem);
                // Tip stays null when no type is chosen; Ilan_Vitrin then receives null in its
                // third position instead of an empty string.
                string Tip = null;
                if (Tab_Arama.AracMotor.SelectedIndex != -1)
                {
                    Tip = Convert.ToString(Tab_Arama.AracMotor.SelectedItem);
                }
                // Brand, model and type fill the first three positions. The location slots are
                // empty and the radius is 0, unlike the search-bar search.
                await Application.Current.MainPage.Navigation.PushAsync(new Ilan_Vitrin(Marka, Model, Tip, "", "", "", "", "", "", "", "", 0));
            }
        }
        #endregion

        #region > Kutu 2 > Arama Parça Numarası
        /// <summary>
        /// Part-number card built the same way as Cardimiz1: one-pixel grey border, Baslik2 header
        /// and Icerik2 body inside a frame with radius 7.
        /// </summary>
        public class Cardimiz2 : ContentView
        {
            public Cardimiz2()
            {
                Grid gridimiz = new Grid
                {
                    Padding = 1,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    }
                };
                gridimiz.Children.Add(new Baslik2(), 0, 0);
                gridimiz.Children.Add(new Icerik2(), 0, 1);

                Frame Frame1 = new Frame()
                {
                    CornerRadius = 7,
                    BackgroundColor = App.Renk_GriOrta,
                    BorderColor = App.Renk_GriOrta,
                    Margin = 0,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    Content = gridimiz
                };
                //Kocaman kutumuz
                Content = Frame1;
            }
        }
        #endregion
        #region > Arama 1 > Arama Parça Numarası
        /// <summary>
        /// Header strip for the part-number card with its own icon and label.
        /// </summary>
        public class Baslik2 : ContentView
        {
            public Baslik2()
            {
                BackgroundColor = Color.White;
                Image img = new Image
                {
                    Source = "Teilenummer.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };

                Label lbl = new Label
                {
                    Text = "Teilenummer",
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = App.Renk_OfficialKirmizi,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                StackLayout SLTarih = new StackLayout
                {
                    BackgroundColor = App.Renk_GriAcik,
                    Orientation = StackOrientation.Horizontal,
                    Padding = 5,
                    Spacing = 5,
                    Children = { img, lbl }
                };
                Content = SLTarih;
            }
        }
        #endregion
        #region > Arama 2 > Arama Parça Numarası 2.0
        /// <summary>
        /// Places the shared part-number entry beside a square search button and pushes Ilan_Vitrin
        /// with the entered number when the button is tapped.
        /// </summary>
        public class Icerik2 : ContentView
        {
            private readonly Frame Frame_Ara;

            public Icerik2()
            {
                BackgroundColor = Color.White;
                Frame Frame1 = new Frame()
                {
                    CornerRadius = 10,
                    BackgroundColor = App.Renk_OfficialKirmizi,
                    BorderColor = App.Renk_OfficialKirmizi,
                    Margin = 0,
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true,
                    Content = new Image
                    {
                        Source = "Ara_Beyaz.png",
                        WidthRequest = 20,
                        HeightRequest = 20
                    }
                };
                Frame_Ara = Frame1;
                TapGestureRecognizer FraTab = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(() => Command_Ara()),
                };

                Frame_Ara.GestureRecognizers.Add(FraTab);

                // Horizontal layout: the entry expands to fill the row and the centred button
                // keeps its 20×20 image plus padding of 10.
                StackLayout SLTarih = new StackLayout
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { Tab_Arama.Entry_TeileNummer, Frame_Ara }
                };
                Content = SLTarih;
            }

            /// <summary>
            /// Flashes the button for 200 ms, then requires a non-empty part number.
            /// Whitespace-only text passes this check, because IsNullOrEmpty does not trim.
            /// </summary>
            public async void Command_Ara()
            {
                Frame_Ara.Opacity = 0.5;
                await Task.Delay(200);
                Frame_Ara.Opacity = 1;
                if (string.IsNullOrEmpty(Tab_Arama.Entry_TeileNummer.Text))
                {
                    await Application.Current.MainPage.DisplayAlert("", Kelimeler.Seciniz_Artikelnummer, "Ok");
                    return;
                }
                string UrunNumarasi = Tab_Arama.Entry_TeileNummer.Text;
                // The part number goes in position 10. Every other string position is empty and
                // the radius is 0.
                await Application.Current.MainPage.Navigation.PushAsync(new Ilan_Vitrin("", "", "", "", "", "", "", "", "", UrunNumarasi, "", 0));
            }

        }
        #endregion

        #region > Kutu 3 > Arama HSN TSN
        /// <summary>
        /// HSN/TSN card built the same way as the other cards: Baslik3 header above Icerik3 body,
        /// inside a grey-bordered frame with radius 7.
        /// </summary>
        public class Cardimiz3 : ContentView
        {
            public Cardimiz3()
            {
                Grid gridimiz = new Grid
                {
                    Padding = 1,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    }
                };
                gridimiz.Children.Add(new Baslik3(), 0, 0);
                gridimiz.Children.Add(new Icerik3(), 0, 1);

                Frame Frame1 = new Frame()
                {
                    CornerRadius = 7,
                    BackgroundColor = App.Renk_GriOrta,
                    BorderColor = App.Renk_GriOrta,
                    Margin = 0,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    Content = gridimiz
                };
                //Kocaman kutumuz
                Content = Frame1;
            }
        }
        #endregion
        #region > Arama 1 > Arama HSN TSN
        /// <summary>
        /// Header strip with a key-number icon, a bold label and a help icon at the right end.
        /// </summary>
        public class Baslik3 : ContentView
        {
            public Baslik3()
            {
                BackgroundColor = Color.White;
                Image img = new Image
                {
                    Source = "Schlusselnummer.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };

                Label lbl = new Label
                {
                    Text = "Schlüsselnummer",
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = App.Renk_OfficialKirmizi,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                // End alignment pushes the help icon to the right of the expanding label.
                Image imgYardim = new Image
                {
                    Source = "Yardim.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.End
                };
                // The help icon is dimmed for 100 ms, half the delay used by the search buttons,
                // before Yardim_HSNTSN is pushed.
                TapGestureRecognizer ImgTab = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(async () =>
                    {
                        imgYardim.Opacity = 0.5;
                        await Task.Delay(100);
                        imgYardim.Opacity = 1;
                        await App.Current.MainPage.Navigation.PushAsync(new Yardim_HSNTSN());
                    }
                    ),
                }; ;
                imgYardim.GestureRecognizers.Add(ImgTab);


                StackLayout SLTarih = new StackLayout
                {
                    BackgroundColor = App.Renk_GriAcik,
                    Orientation = StackOrientation.Horizontal,
                    Padding = 5,
                    Spacing = 5,
                    Children = { img, lbl, imgYardim }
                };
                Content = SLTarih;
            }
        }
        #endregion
        #region > Arama 3 > Arama Parça HSNTSN
        /// <summary>
        /// Lays out the HSN and TSN entries under their labels, with a search button beside them,
        /// and pushes Ilan_Vitrin with both codes.
        /// </summary>
        public class Icerik3 : ContentView
        {
            private readonly Frame Frame_Ara;
            public Icerik3()
            {
                BackgroundColor = Color.White;

                //Görsel Ayarlar
                Grid grid = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 5,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) },
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width=new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition {Width=new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto) },
                    }
                };
                // Row 0 holds the two labels. Row 1 holds the shared entries in the two equal star
                // columns and, in the auto column, the search button.
                grid.Children.Add(new Label { Text = "HSN", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center }, 0, 0);
                grid.Children.Add(new Label { Text = "TSN", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center }, 1, 0);
                grid.Children.Add(Tab_Arama.Entry_HSN, 0, 1);
                grid.Children.Add(Tab_Arama.Entry_TSN, 1, 1);

                Frame Frame1 = new Frame()
                {
                    CornerRadius = 10,
                    BackgroundColor = App.Renk_OfficialKirmizi,
                    BorderColor = App.Renk_OfficialKirmizi,
                    Margin = 0,
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true,
                    Content = new Image
                    {
                        Source = "Ara_Beyaz.png",
                        WidthRequest = 20,
                        HeightRequest = 20
                    }
                };
                Frame_Ara = Frame1;
                TapGestureRecognizer FraTab = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    Command = new Command(() => Command_Ara()),
                };

                Frame_Ara.GestureRecognizers.Add(FraTab);

                // The button goes in column 2 of row 1, so it lines up with the entries rather
                // than with the labels.
                grid.Children.Add(Frame_Ara, 2, 1);

                StackLayout SLTarih = new StackLayout
                {
                    Padding = 5,
                    Spacing = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { grid }
                };
                Content = SLTarih;
            }

            /// <summary>
            /// Both codes are required. HSN is checked first, so with both empty only the HSN alert
            /// appears.
            /// </summary>
            public async void Command_Ara()
            {
                Frame_Ara.Opacity = 0.5;
                await Task.Delay(200);
                Frame_Ara.Opacity = 1;
                if (string.IsNullOrEmpty(Tab_Arama.Entry_HSN.Text))
                {
                    await Application.Current.MainPage.DisplayAlert("", Kelimeler.HSNYaziniz, "Ok");
                    return;
                }
                if (string.IsNullOrEmpty(Tab_Arama.Entry_TSN.Text))
                {
                    await Application.Current.MainPage.DisplayAlert("", Kelimeler.TSNYaziniz, "Ok");
                    return;
                }

                string HSN = Tab_Arama.Entry_HSN.Text;
                string TSN = Tab_Arama.Entry_TSN.Text;
                // HSN and TSN fill positions 6 and 7. By then the TextChanged handlers have
                // already upper-cased them.
                await App.Current.MainPage.Navigation.PushAsync(new Ilan_Vitrin("", "", "", "", "", HSN, TSN, "", "", "", "", 0));
            }

        }
        #endregion

        #region > Kutu 4 > Galeri
        /// <summary>
        /// Gallery card: only a Baslik4 header row, inside the same grey-bordered frame as the
        /// other cards.
        /// </summary>
        public class Cardimiz4 : ContentView
        {
            public Cardimiz4()
            {
                Grid gridimiz = new Grid
                {
                    Padding = 1,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                    RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }
                };
                gridimiz.Children.Add(new Baslik4(), 0, 0);

                // The bottom padding of -9 is set on this ContentView, not on the frame inside it.
                Padding = new Thickness(0, 0, 0, -9);
                Frame Frame1 = new Frame()
                {
                    CornerRadius = 7,
                    BackgroundColor = App.Renk_GriOrta,
                    BorderColor = App.Renk_GriOrta,
                    Margin = 0,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsClippedToBounds = true,
                    Content = gridimiz
                };
                //Kocaman kutumuz
                Content = Frame1;
            }
        }
        #endregion
        #region > Arama 3 > Galeri
        /// <summary>
        /// Header strip for the gallery card with its own icon and label.
        /// </summary>
        public class Baslik4 : ContentView
        {
            public Baslik4()
            {
                BackgroundColor = Color.White;
                Image img = new Image
                {
                    Source = "Galerie.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Start
                };

                Label lbl = new Label
                {
                    Text = "Galerie",
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = App.Renk_OfficialKirmizi,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                StackLayout SLTarih = new StackLayout
                {
                    BackgroundColor = App.Renk_GriAcik,
                    Orientation = StackOrientation.Horizontal,
                    Padding = 5,
                    Spacing = 5,
                    Children = { img, lbl }
                };
                Content = SLTarih;
            }
        }
        /// <summary>
        /// One gallery tile for a single ModelObject_Urunler. It has a 120-high photo row from
        /// BaslikGalerie above a 45-high text row from IcerikGalerie, inside a centred frame with
        /// corner radius 7.
        /// </summary>
        public class CardimizGalerie : ContentView
        {
            public CardimizGalerie(ModelObject_Urunler Veriler)
            {
                // The fixed row heights give every tile the same size, whatever the length of its
                // title or the size of its picture.
                Grid grid = new Grid
                {
                    Padding = 0,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = 120 },
                        new RowDefinition{Height=45 }
                    }
                };
                grid.Children.Add(new BaslikGalerie(Veriler), 0, 0);
                grid.Children.Add(new IcerikGalerie(Veriler), 0, 1);

                Frame Frame1 = new Frame()
                {
                    CornerRadius = 7,
                    BackgroundColor = App.Renk_GriOrta,
                    Margin = 0,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true,
                    Content = grid
                };
                //Kocaman kutumuz
                Content = Frame1;
            }
        }
        /// <summary>
        /// Shows the item's photo filling its area, with a small photo-count badge in the
        /// bottom-right corner.
        /// </summary>
        public class BaslikGalerie : ContentView
        {
            public BaslikGalerie(ModelObject_Urunler Veriler)
            {
                BackgroundColor = Color.White;
                Padding = 0;

                Image imgica = new Image
                {
                    Aspect = Aspect.AspectFill
                };
                // The image source comes from the Resim1G property of the item through binding,
                // with BindingContext set to the item on the next line.
                imgica.SetBinding(Image.SourceProperty, "Resim1G");
                BindingContext = Veriler;


                // A grey background with alpha 0.4 keeps the badge readable on top of the photo.
                // The margin keeps it 5 units clear of the right and bottom edges.
                Frame Frame1 = new Frame()
                {
                    CornerRadius = 5,
                    BackgroundColor = Color.FromRgba(56, 56, 56, 0.4),
                    Margin = new Thickness(0, 0, 5, 5),
                    Padding = 3,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    IsClippedToBounds = true,
                    Content = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Padding = 0,
                        Spacing = 3,
                        Children =
                         {
                            new Image
                            {
                                Source = "Kamera.png",
                                WidthRequest=10,
                                HeightRequest=10,
                            },
                            new Label{VerticalOptions = LayoutOptions.Center, Text= Convert.ToString(Veriler.ResimSayisi),TextColor=Color.White,FontSize=10}
                        }
                    }
                };
                Grid grid = new Grid();
                grid.Children.Add(imgica, 0, 0);
                // The photo and the badge share cell 0,0. The badge is added last, so it is drawn
                // on top of the photo.
                grid.Children.Add(Frame1, 0, 0);
                Content = grid;
            }
        }
        /// <summary>
        /// Text part of a tile: a title limited to two lines, then a row with postcode and district
        /// on the left and the price on the right.
        /// </summary>
        public class IcerikGalerie : ContentView
        {
            public IcerikGalerie(ModelObject_Urunler Veriler)
            {
                BackgroundColor = Color.White;
                // Fiyat is converted to decimal so the price can be shown with no decimals through
                // N0.
                decimal fiyatim = Convert.ToDecimal(Veriler.Fiyat);
                // KacSatir is 2 for the title, and the title sits at the top of the row.
                LabelSatirli lblBaslik = new LabelSatirli
                {
                    Text = Veriler.Baslik,
                    KacSatir = 2,
                    FontSize = 10,
                    TextColor = App.Renk_GriKoyuYazi,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // Postcode and district are joined as "PostaKodu - Ilce". Tail truncation cuts
                // long text on the right instead of wrapping, which leaves room for the price.
                Label lblYer = new Label
                {
                    Text = Veriler.PostaKodu + " - " + Veriler.Ilce,
                    FontSize = 10,
                    TextColor = App.Renk_Gri64,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // N0 rounds to whole units and groups thousands by the current culture, for
                // example 1234.5 becomes "1,235 €" or "1.235 €".
                Label lblfiyat = new Label
                {
                    Text = string.Format("{0:N0} €", fiyatim),
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = App.Renk_OfficialKirmizi,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End
                };

                // The outer stack has no spacing, and its padding of 3 keeps the text off the tile
                // edge inside the 45-high row.
                StackLayout stackden = new StackLayout
                {
                    Spacing = 0,
                    Padding = 3,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                        lblBaslik,

                        new StackLayout
                        {
                            Orientation =StackOrientation.Horizontal,
                            HorizontalOptions=LayoutOptions.FillAndExpand,
                            Spacing=5,
                            Padding=0,
                            Children={ lblYer,lblfiyat }
                        }
                    }
                };
                Content = stackden;
            }
        }
        #endregion

    }
}
