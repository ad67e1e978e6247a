/*
 * A Xamarin.Forms page that loads the types for a chosen make and model, shows them under a
 * summary card and a search bar, and moves to a further page when a type is tapped. The
 * constructor stores the incoming selection, wires the tap and search handlers and starts
 * TipleriDoldur, which awaits AracMarkalari.TipleriGetir and then reads the shared collection
 * Classlar._TipList_obs. Filtrele and the tap handler read that same collection and the stored
 * fields. The search bar and list reach the screen only after a successful load. Nested view
 * classes build the list rows and the header card.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Threading.Tasks; 
using Xamarin.Forms;

namespace RendaRen
{
    public class Arac_Tipler : ContentPage
    { 
        /// <summary>
        /// Created in the constructor but placed in the layout only after a successful load; its
        /// ItemsSource switches between the shared collection and filtered copies.
        /// </summary>
        ListView ListView_Tipler;
        /// <summary>
        /// Built once per page; TipleriDoldur puts it in the grid, and its TextChanged event drives
        /// Filtrele.
        /// </summary>
        readonly SearchBarOzel SearchBarimiz = new SearchBarOzel();
           
        /// <summary>
        /// Names the calling page; the tap handler compares it with "Arac_Markalar" and "Tab_Tur",
        /// and any other value makes a tap navigate nowhere.
        /// </summary>
        readonly string G_Sayfa = "";
        readonly string G_AracMarka = "";
        readonly string G_AracModel = "";
        readonly string G_Grup1 = "";
        readonly string G_Grup2 = "";

        /// <summary>
        /// The two group arguments default to empty, and empty values get no row on the header
        /// card.
        /// </summary>
        public Arac_Tipler(string GelenSayfa, string GelenAracMarka, string GelenAracModel, string GelenGrup1 = "", string GelenGrup2 = "")
        {
            NavigationPage.SetBackButtonTitle(this, "Zurück");
                          
            G_Sayfa = GelenSayfa;
            G_AracMarka = GelenAracMarka;
            G_AracModel = GelenAracModel;
            G_Grup1 = GelenGrup1;
            G_Grup2 = GelenGrup2;

            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_Tip;
                            
            ListView_Tipler = new ListView
            {    
                HasUnevenRows = true,    
                SeparatorVisibility = SeparatorVisibility.Default,    
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
                BackgroundColor = App.Renk_SayfaArka,
            };
    
            ListView_Tipler.ItemTapped += ListView_Tipler_ItemTapped;
            
            // The anonymous handler ignores the event arguments and reads the current text from
            // the bar, so every keystroke refilters from scratch.
            SearchBarimiz.TextChanged += delegate { Filtrele(); };

            // TipleriDoldur is async void and not awaited, so the constructor returns while
            // loading is still running and the loading page is showing.
            TipleriDoldur();

            BindingContext = this;
        }

        async void ListView_Tipler_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Waits 100 ms before reading the tapped item and clearing the selection.
            await Task.Delay(100);

            var Item = e.Item as ModelObject_AracMarkalari;

            // Clearing the selection removes the row highlight once the tap has been handled.
            ListView_Tipler.SelectedItem = null;

            if (G_Sayfa == "Arac_Markalar")
            {
                // On this path only make, model and the chosen type go on; the group values are
                // not passed.
                await Navigation.PushAsync(new Turler(G_Sayfa, G_AracMarka, G_AracModel, Item.Tip));
            }
            else if (G_Sayfa == "Tab_Tur")
            {
                // Passes make, model, the tapped type and both groups, followed by six empty
                // strings and 0.
                await Navigation.PushAsync(new Ilan_Vitrin(G_AracMarka, G_AracModel, Item.Tip, G_Grup1, G_Grup2, "", "", "", "", "", "", 0));
            }
        }

         void Filtrele()
        {
            // Starting empty means a null Text, whose ToLower call throws into the empty catch,
            // ends in the unfiltered branch.
            string Aranan = "";

            try
            {
                Aranan = SearchBarimiz.Text.ToLower();
            }
            catch { }

            // An empty or whitespace query binds the shared collection itself rather than a copy.
            if (string.IsNullOrWhiteSpace(Aranan)) 
            {
                ListView_Tipler.ItemsSource = Classlar._TipList_obs;
            }
            else
            {
                // Working on a copy keeps the shared collection untouched while filtering.
                List<ModelObject_AracMarkalari> ListeFiltre = Classlar._TipList_obs.ToList();
                   
                // Queries of one or two characters show the whole snapshot; only three or more
                // characters apply a filter.
                if (Aranan.Length > 2)
                {
                    // Splits on single spaces and keeps only types that contain every word. For
                    // "golf tdi", the words "golf" and "tdi" must both appear in Tip. Consecutive
                    // spaces give empty words, which every Tip contains, so they do not narrow the
                    // list.
                    List<string> Kelimeler = Aranan.Split(' ').ToList();

                    for (int i = 0; i < Kelimeler.Count; i++)
                    {
                        // ToList runs each Where at once, while i still holds the current index;
                        // deferred execution would read i only after the loop, when it equals
                        // Count.
                        ListeFiltre = ListeFiltre.Where(x => x.Tip.ToLower().Contains(Kelimeler[i])).ToList();
                    }
                }

                // The filtered result is a plain List, so it does not track later changes to the
                // shared collection.
                ListView_Tipler.ItemsSource = ListeFiltre;
            }
        }

        /// <summary>
        /// Shows a loading page, awaits the fetch, then picks one of three outcomes: the full
        /// layout when the status is the success string and types exist, a not-found page when the
        /// list is empty, or the error page for any other status.
        /// </summary>
        public async void TipleriDoldur()
        {
            Content = App.PageYukleniyor("Typ" + App.Alm_Yukleniyor);

            string DurumCevap = await AracMarkalari.TipleriGetir(G_AracMarka, G_AracModel);

            // Only this exact status string counts as success.
            if (DurumCevap == "Başarılı")
            {
                if (Classlar._TipList_obs.Count > 0)
                {
                    // Three rows: the card and the search bar take their natural height, and the
                    // list takes the rest.
                    Grid MainGridSecim = new Grid
                    {
                        ColumnSpacing = 3,
                        RowSpacing = 3,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    MainGridSecim.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    MainGridSecim.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    MainGridSecim.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    MainGridSecim.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });


                    Frame FramimizKategoriModel = new Frame
                    {
                        CornerRadius = 7,
                        BorderColor = App.Renk_GriOrta,                    
                        Margin = 7,
                        Padding = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        IsClippedToBounds = true,
                        Content = new Cardimiz(G_AracMarka, G_AracModel, G_Grup1, G_Grup2)
                    };

                    MainGridSecim.Children.Add(FramimizKategoriModel, 0, 0);  
                    MainGridSecim.Children.Add(SearchBarimiz, 0, 1);
                    MainGridSecim.Children.Add(ListView_Tipler, 0, 2);

                    StackLayout Stacimiz = new StackLayout();
                    Stacimiz.Children.Add(MainGridSecim);

                    // The ad view sits under the grid in the outer stack.
                    Stacimiz.Children.Add(new AdMobView());

                    Content = Stacimiz;

                    // The list is bound only after it is part of the new content.
                    ListView_Tipler.ItemsSource = Classlar._TipList_obs;
                }
                else
                {
                    Content = App.PageKayitBulunamadi("Typ nicht gefunden");
                }
            }
            else
            {
                Content = App.PageHata();
            }
        }
        
        /// <summary>
        /// Rebuilds the whole row view each time the binding context changes. A null context, as
        /// when a cell is cleared, leaves the old view in place.
        /// </summary>
        class ListViewCustomCell : OzelViewCell
        {   
            protected override void OnBindingContextChanged()   
            {   
                base.OnBindingContextChanged();
    
                if (BindingContext == null)       
                    return;
                  
                 // A direct cast, so any item that is not ModelObject_AracMarkalari throws here.
                 var item = (ModelObject_AracMarkalari)BindingContext;

                StackLayout Stacklayoutimiz = new StackLayout { Padding = 0 };

                Stacklayoutimiz.Children.Add(new View_Tipler(item));

                View = Stacklayoutimiz;
            }     
        }

        /// <summary>
        /// One padded row with a single label for a type name.
        /// </summary>
        public class View_Tipler : ContentView
        {
            public View_Tipler(ModelObject_AracMarkalari Veriler)
            {
                Label Tip = new Label
                {
                    Text = Veriler.Tip,
                    FontSize = 15,                  
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(5, 0,0, 0),
                };

                // The "Alle Typen" entry is in the official colour so it stands apart from the real types.
                if (Veriler.Tip == "Alle Typen")
                {
                    Tip.TextColor = App.Renk_OfficialKirmizi;
                }
                
                Grid MainGrid = new Grid   
                {
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
       
                MainGrid.Children.Add(Tip,0,0);

                Content = MainGrid;
                // The row's binding context is the item it shows.
                BindingContext = Veriler;
            }
        }

        /// <summary>
        /// Shows only the non-empty selections, in the order category, category detail, make,
        /// model. SatirSayisi holds the next free row so the rows stay contiguous: with Grup1 empty
        /// and the others filled, detail goes in row 0, make in row 1 and model in row 2. With all
        /// four empty the grid has no rows.
        /// </summary>
        public class Cardimiz : ContentView
        {
            readonly Label SecilenUstKategori = new Label { FontSize = 14, Text = "" };
            readonly Label SecilenAltKategori = new Label { FontSize = 14, Text = "" };
            readonly Label SecilenAracMarka = new Label { FontSize = 14, Text = "" };
            readonly Label SecilenAracModel = new Label { FontSize = 14, Text = "" };

            public Cardimiz(string G_AracMarka, string G_AracModel, string G_Grup1, string G_Grup2)
            {
                // The grey background shows through the 1-unit spacing between white cells and
                // draws the grid lines.
                Grid MainGridimiz = new Grid
                {
                    Padding = 0,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The headings column sizes to its text, and the values column takes the remaining
                // width.
                MainGridimiz.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                MainGridimiz.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                int SatirSayisi = 0;

                if (!string.IsNullOrEmpty(G_Grup1))
                {
                    SecilenUstKategori.Text = G_Grup1;
                    MainGridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label Baslik = new Label { Text = "Kategorie", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
                    MainGridimiz.Children.Add(new SolView(Baslik), 0, SatirSayisi);
                    MainGridimiz.Children.Add(new SagView(SecilenUstKategori), 1, SatirSayisi);
                    SatirSayisi += 1;
                }

                if (!string.IsNullOrEmpty(G_Grup2))
                {
                    SecilenAltKategori.Text = G_Grup2;
                    MainGridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label Baslik = new Label { Text = "Kategorie Detail", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
                    MainGridimiz.Children.Add(new SolView(Baslik), 0, SatirSayisi);
                    MainGridimiz.Children.Add(new SagView(SecilenAltKategori), 1, SatirSayisi);
                    SatirSayisi += 1;
                }

                if (!string.IsNullOrEmpty(G_AracMarka))
                {
                    SecilenAracMarka.Text = G_AracMarka;
                    MainGridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label Baslik = new Label { Text = "Marke", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center};
                    MainGridimiz.Children.Add(new SolView(Baslik), 0, SatirSayisi);
                    MainGridimiz.Children.Add(new SagView(SecilenAracMarka), 1, SatirSayisi);
                    SatirSayisi += 1;
                }

                if (!string.IsNullOrEmpty(G_AracModel))
                {
                    SecilenAracModel.Text = G_AracModel;
                    MainGridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Label Baslik = new Label { Text = "Modell", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center};
                    MainGridimiz.Children.Add(new SolView(Baslik), 0, SatirSayisi);
                    MainGridimiz.Children.Add(new SagView(SecilenAracModel), 1, SatirSayisi);
                    SatirSayisi += 1;
                }

                Content = MainGridimiz;
            }
        }

        /// <summary>
        /// SolView and SagView are identical white, padded wrappers: one holds a heading in the
        /// left column, the other a value in the right.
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
