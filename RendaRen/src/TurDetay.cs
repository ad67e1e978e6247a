/*
 * Shows the entries of one group as a searchable list under a summary card, and opens the next
 * page when an entry is tapped. The constructor stores the values it is given, builds the list and
 * the search bar, and starts TurDetaylariDoldur. That method shows a loading view, awaits
 * UrunGruplari.UrunGrupDetayGetir, and then lays out the card, the search bar and the list over
 * Classlar._UrunGruplariDetayList. Filtrele reads that same shared list whenever the search text
 * changes and swaps the list's ItemsSource. The tap handler uses G_Sayfa to choose the next page,
 * and the nested views draw each row and the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

//----------------- Tür Detay Sayfasımız ---------------
namespace RendaRen
{
    //======================== TurDetay Class ========================
    public class TurDetay : ContentPage
    {
        /// <summary>
        /// Created in the constructor before loading starts, so the tap and filter handlers always
        /// have it, but it only appears on screen once loading succeeds with at least one row.
        /// </summary>
        ListView ListView_TurDetay;
        /// <summary>
        /// Created when the field is initialised; its TextChanged event drives Filtrele, and the
        /// same instance is placed in row 1 of the page grid.
        /// </summary>
        SearchBarOzel SearchBarimiz = new SearchBarOzel();

        /// <summary>
        /// Chooses where a tap goes: "Arac_Markalar" leads to Ilan_Vitrin and "Tab_Tur" leads to
        /// Arac_Markalar; with any other value a tap only clears the selection.
        /// </summary>
        readonly string G_Sayfa = "";
        /// <summary>
        /// Used as the page title, as the key for the data fetch, and as the Kategorie row of the
        /// card.
        /// </summary>
        readonly string G_Grup1 = "";
        /// <summary>
        /// The three vehicle values default to empty; empty ones are left out of the card but are
        /// still passed on to Ilan_Vitrin.
        /// </summary>
        readonly string G_AracMarka = "";
        readonly string G_AracModel = "";
        readonly string G_AracTip = "";

        //----------------- Kurucu ---------------
        public TurDetay(string GelenSayfa, string GelenGrup1, string GelenAracMarka = "", string GelenAracModel = "", string GelenAracTip = "")
        {
            // Sets the back-button text that pages pushed on top of this one show for returning
            // here.
            NavigationPage.SetBackButtonTitle(this, "Zurück");

            G_Sayfa = GelenSayfa;
            G_Grup1 = GelenGrup1;
            G_AracMarka = GelenAracMarka;
            G_AracModel = GelenAracModel;
            G_AracTip = GelenAracTip;

            //----------------- Zemin Rengi Ayarla ---------------
            BackgroundColor = App.Renk_SayfaArka;

            //----------------- Başlık Ayarla ---------------
            Title = G_Grup1;

            //----------------- Listeyi Hazırla ---------------
            ListView_TurDetay = new ListView()
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
                BackgroundColor = App.Renk_SayfaArka
            };
            // Taps are handled in code rather than through SelectedItem, because the handler
            // clears the selection each time.
            ListView_TurDetay.ItemTapped += ListView_TurDetay_ItemTapped;

            //----------------- Arama Kutusunu Hazırla ---------------
            SearchBarimiz.TextChanged += (object s, TextChangedEventArgs e) => { Filtrele(); };

            //----------------- Verileri Getir ---------------
            TurDetaylariDoldur();

            BindingContext = this;
        }
        //----------------- Satır Tıklama ---------------
        async void ListView_TurDetay_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped row is read from the event args rather than from SelectedItem, so
            // clearing the selection below does not lose it.
            await Task.Delay(100);
            var NesneVerisi = e.Item as ModelObject_UrunGruplari;
            // Removes the highlight so the row does not stay marked when the user comes back to
            // this page.
            ListView_TurDetay.SelectedItem = null;

            if (G_Sayfa == "Arac_Markalar")
            {
                // Passes all three vehicle values, the group and the tapped row's Grup2 to
                // Ilan_Vitrin.
                await Navigation.PushAsync(new Ilan_Vitrin(G_AracMarka, G_AracModel, G_AracTip, G_Grup1, NesneVerisi.Grup2));
            }
            else if (G_Sayfa == "Tab_Tur")
            {
                // Passes the page name on as well, so Arac_Markalar knows which flow opened it.
                await Navigation.PushAsync(new Arac_Markalar(G_Sayfa, G_Grup1, NesneVerisi.Grup2));
            }

            
        }

        //----------------- Filtrele ---------------
        void Filtrele()
        {
            // If Text is null, ToLower throws and the empty catch leaves this value empty, so the
            // full list is shown again.
            string searchText = "";
            try
            {
                searchText = SearchBarimiz.Text.ToLower();
            }
            catch
            {
                //Yok
            }
            // Empty or whitespace text restores the shared list itself instead of a filtered copy.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                ListView_TurDetay.ItemsSource = Classlar._UrunGruplariDetayList;
            }
            else
            {
                //Aranan metni kelimelere ayırıp her kelimeye göre ayrı ayrı ara
                List<ModelObject_UrunGruplari> EskiList = Classlar._UrunGruplariDetayList.ToList();

                //Arama metni 2 karakterden uzunsa kelimelere göre arat
                if (searchText.Length > 2)
                {
                    // Each space-separated word narrows the list further, so every word must
                    // match. For "ab cd", a row with Grup2 "ABxCD" stays and "ABxy" is dropped. A
                    // double space yields an empty word, and Contains("") is true, so it removes
                    // nothing. The length test counts the whole text, spaces included.
                    List<string> Kelimeler = searchText.Split(' ').ToList();
                    for (int i = 0; i < Kelimeler.Count; i++)
                    {
                        // Matching ignores case because both sides are lowercased. The ToList at
                        // each step runs the Where immediately, while i still holds this word's
                        // index; if execution were deferred, i would equal Kelimeler.Count by then
                        // and the index would be out of range.
                        EskiList = EskiList.Where(x => x.Grup2.ToLower().Contains(Kelimeler[i])).ToList();
                    }
                }
                // With one or two characters the whole copy is shown.
                ListView_TurDetay.ItemsSource = EskiList;

            }

        }

        //----------------- Tur Detaylarımızı Ekrana Serelim ---------------
        public async void TurDetaylariDoldur()
        {
            // The loading view replaces the whole page until the fetch finishes.
            Content = App.PageYukleniyor("Kategorie detail" + App.Alm_Yukleniyor);

            // The fetch returns a status string, and only "Başarılı" counts as success; any other
            // value shows the error page. On success the page reads
            // Classlar._UrunGruplariDetayList as this group's rows.
            if (await UrunGruplari.UrunGrupDetayGetir(G_Grup1) == "Başarılı")
                {

                // An empty result shows the not-found page, and the grid, search bar and list are
                // never added.
                if (Classlar._UrunGruplariDetayList.Count > 0)
                {
                    //------------------- Ustdeki Grid Yapımız  -------------------
                    Grid anaGrid = new Grid
                    {
                        RowSpacing = 3,
                        ColumnSpacing = 3,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    //------------------- Sadece Tek Column Var -------------------
                    anaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    //------------------- 3 Sat Yapımız Var -------------------
                    anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }); // 0. Üstteki Card Yapısı
                    // The card and search rows size to their content, and the star row gives the
                    // list all the remaining height.
                    anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1,GridUnitType.Auto) });  // 1. Arama Kutusu
                    anaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); // 2. Liste



                    //------------------- Card Yapımızı Hazırla  -------------------
                    Frame CardGrid = new Frame()
                    {
                        CornerRadius = 7,
                        Margin = 7,
                        Padding = 0,
                        BorderColor = App.Renk_GriOrta,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        IsClippedToBounds = true,
                        Content = new Cardimiz(G_AracMarka, G_AracModel, G_AracTip, G_Grup1)
                    };
                    //------------------- Kolon Ve Satır Numarasını Gir -------------------
                    anaGrid.Children.Add(CardGrid, 0, 0);
                    // These are the instance fields, so Filtrele and the tap handler act on
                    // exactly these controls.
                    anaGrid.Children.Add(SearchBarimiz, 0, 1);
                    anaGrid.Children.Add(ListView_TurDetay, 0, 2);

                    //------------------- Tüm Grid Yapılarımızı Çizdir -------------------
                    Content = new StackLayout
                    {
                        Children = {
                            anaGrid,           //Önce grid sonra barımız
                            new AdMobView()
                        }
                    };
                    //------------------- Listemize Elemanları Ata -------------------
                    ListView_TurDetay.ItemsSource = Classlar._UrunGruplariDetayList;

                }
                else
                {
                    // Reached when the fetch succeeded but returned no rows.
                    Content = App.PageKayitBulunamadi("Kategorie detail nicht gefunden");
                }

            }
            else
            {
                // Any status other than "Başarılı" ends here.
                Content = App.PageHata();
            }
        }
        //----------------- Listeye View Bas ---------------
        class ListViewCustomCell : OzelViewCell
        {
            /// <summary>
            /// The cell rebuilds its whole View each time its binding context changes, including
            /// when a recycled cell gets a new row.
            /// </summary>
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                // The context can be null while the cell is detached, and there is nothing to draw
                // then.
                if (BindingContext == null)
                    return;

                // A direct cast, so the list items must be ModelObject_UrunGruplari or this
                // throws.
                ModelObject_UrunGruplari Veriler = (ModelObject_UrunGruplari)BindingContext;

                View = new StackLayout
                {
                    Padding = 0,
                    Children =
                    {
                        new View_TurDetay(Veriler)
                    }
                };
            }
        }

        //----------------- List Satır Çizimi ---------------
        public class View_TurDetay : ContentView
        {
            public View_TurDetay(ModelObject_UrunGruplari Veriler)
            {
                Label lblGrup = new Label()
                {
                    Text = Veriler.Grup2,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(5, 0, 0, 0)
                };

                // The "Alle" entry is shown in the accent red so it stands out from the ordinary
                // entries.
                if (Veriler.Grup2 == "Alle")
                {
                    lblGrup.TextColor = App.Renk_OfficialKirmizi;
                }

                Grid gridColum = new Grid
                {
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                // A grid with one cell is used only for its padding and centring around the label.
                gridColum.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                gridColum.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                gridColum.Children.Add(lblGrup, 0, 0);
                Content = gridColum;

                // Sets the row's context to the same object it was built from.
                BindingContext = Veriler;
            }
        }

        //----------------- Card Yapım ---------------
        public class Cardimiz : ContentView
        {
            /// <summary>
            /// Each label's text stays empty unless the matching value is present, and only labels
            /// that have a value are placed in the grid.
            /// </summary>
            Label SecilenUstKategori = new Label { FontSize = 14, Text = "" };
            Label SecilenAracMarka = new Label { FontSize = 14, Text = "" };
            Label SecilenAracModel = new Label { FontSize = 14, Text = "" };
            Label SecilenAracTip = new Label { FontSize = 14, Text = "" };

            public Cardimiz(string G_AracMarka, string G_AracModel, string G_AracTip, string G_Grup1)
            {
                //--------------- İlk Grid Yapım --------------
                Grid GridUstGenel = new Grid { Padding = 0, RowSpacing = 1, ColumnSpacing = 1, BackgroundColor = App.Renk_GriOrta, VerticalOptions = LayoutOptions.FillAndExpand };
                // The Auto column fits the bold captions and the star column takes the values. The
                // grey background with 1-unit spacing shows through between the white SolView and
                // SagView cells as thin lines.
                GridUstGenel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });//Sol
                GridUstGenel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });//Sağ
                // Counts the rows added so far. Each present value adds a RowDefinition, fills row
                // Sira and increments it, so skipped values leave no gaps. For example, brand
                // empty, model "X", type "Alle Typen" and group "G" put model in row 0 and
                // Kategorie in row 1.
                int Sira = 0;

                //--------------- Marka İsmi --------------
                if (!string.IsNullOrEmpty(G_AracMarka))
                {   //Eğer Araç Markası Dolu İse
                    SecilenAracMarka.Text = G_AracMarka;

                    //Satırımızı Oluştur
                    GridUstGenel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label lblMarka = new Label { Text = "Marke", FontSize = 14, FontAttributes= FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };

                    //SATIRIN KOLONLARINA EKLE
                    GridUstGenel.Children.Add(new SolView(lblMarka), 0, Sira);
                    GridUstGenel.Children.Add(new SagView(SecilenAracMarka), 1, Sira);
                    Sira++;
                }

                //--------------- Model Adı --------------
                if (!string.IsNullOrEmpty(G_AracModel) && G_AracModel != "Alle Modellen")
                {
                    // "Alle Modellen" is treated the same as no model and gets no row.
                    SecilenAracModel.Text = G_AracModel;
                    //Satırımızı Oluştur
                    GridUstGenel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label lblMarka = new Label { Text = "Modell", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };

                    //SATIRIN KOLONLARINA EKLE
                    GridUstGenel.Children.Add(new SolView(lblMarka), 0, Sira);
                    GridUstGenel.Children.Add(new SagView(SecilenAracModel), 1, Sira);

                    Sira++;
                }


                //--------------- Type Adı --------------
                if (!string.IsNullOrEmpty(G_AracTip) && G_AracTip != "Alle Typen")
                {
                    // "Alle Typen" likewise gets no row.
                    SecilenAracTip.Text = G_AracTip;
                    //Satırımızı Oluştur
                    GridUstGenel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label lblMarka = new Label { Text = "Typ", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };

                    //SATIRIN KOLONLARINA EKLE
                    GridUstGenel.Children.Add(new SolView(lblMarka), 0, Sira);
                    GridUstGenel.Children.Add(new SagView(SecilenAracTip), 1, Sira);

                    Sira++;
                }

                //--------------- Kategori Adı --------------
                if (!string.IsNullOrEmpty(G_Grup1))
                {
                    SecilenUstKategori.Text = G_Grup1;
                    //Satırımızı Oluştur
                    GridUstGenel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label lblMarka = new Label { Text = "Kategorie", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };

                    //SATIRIN KOLONLARINA EKLE
                    GridUstGenel.Children.Add(new SolView(lblMarka), 0, Sira);
                    GridUstGenel.Children.Add(new SagView(SecilenUstKategori), 1, Sira);

                    Sira++;
                }
                // With no values present the grid has no rows and the card shows only its grey
                // background.
                Content = GridUstGenel;
            }
        }

        //----------------- Sol Kısım View ---------------
        public class SolView : ContentView
        {
            public SolView(Label lbl)
            {
                // The white background covers the grey grid except in the spacing gaps, which
                // produces the separator lines.
                BackgroundColor = Color.White;
                Padding = 5;
                Content = lbl;
            }
        }
        //----------------- Sağ Kısım View ---------------
        public class SagView : ContentView
        {
            public SagView(Label lbl)
            {
                BackgroundColor = Color.White;
                Padding = 5;
                Content = lbl;
            }
        }
    }
}
