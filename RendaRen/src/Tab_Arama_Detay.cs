/*
 * Lets the user pick a search area: a postal code from an autocomplete list and a radius in km,
 * previewed as a circle on a map. The constructor copies the current area from Tab_Arama's static
 * fields into private fields, and the page edits only those copies. Doldur loads the shared
 * postal-code list if it is empty and builds the controls. YeniCircleCiz redraws the circle after
 * each selection or radius step. Only the Fertig command writes the copies back to Tab_Arama and
 * closes the page, so leaving any other way keeps the old area.
 */
using Syncfusion.SfAutoComplete.XForms;
using System;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;

namespace RendaRen
{
    public class Tab_Arama_Detay : ContentPage
    {

        HaritaDaireli map_Harita;
        Button btnArtir;
        Button btnEksilt;
        Label lbl;
        SfAutoComplete Picker_PostaKodu;
        Entry EntryKm;
        /// <summary>
        /// Radius in metres; EntryKm shows the same value in whole km.
        /// </summary>
        int KacMetre = 0;

        string Lat = "";
        string Lng = "";
        string SPK = "";
        string SIlce = "";
        string SSehir = "";
        public Tab_Arama_Detay()
        {
            map_Harita = new HaritaDaireli { VerticalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(-5, 0, -5, -5) };
            btnArtir = new Button { Text = "+", FontSize = 20, WidthRequest = 40, TextColor = Color.White, BackgroundColor = App.Renk_OfficialKirmizi };
            btnEksilt = new Button { Text = "-", FontSize = 20, WidthRequest = 40, TextColor = Color.White, BackgroundColor = App.Renk_OfficialKirmizi };
            lbl = new Label { Text = "Umkreis (km.)", FontSize = 14, VerticalOptions = LayoutOptions.CenterAndExpand };
            EntryKm = new Entry { Keyboard = Keyboard.Numeric, FontSize = 14, Placeholder = "5 km", WidthRequest = 80, Text = "5", HorizontalTextAlignment = TextAlignment.Center };
            ToolbarItems.Add(new ToolbarItem { Text = "Fertig", Command = new Command(Command_Kaydet) });

            Lat = Tab_Arama.Lat;
            Lng = Tab_Arama.Lng;
            SPK = Tab_Arama.SPK;
            SIlce = Tab_Arama.SIlce;
            SSehir = Tab_Arama.SSehir;
            // This uses integer division, so 7500 m shows as "7" while KacMetre keeps 7500 until
            // the next redraw or save.
            EntryKm.Text = Convert.ToString(Tab_Arama.KacMetre / 1000);
            KacMetre = Tab_Arama.KacMetre;
            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_Ort;
            Doldur();
        }

        /// <summary>
        /// Doldur is async void, so the constructor returns before it finishes. The loading page
        /// set first stays until the content built below replaces it.
        /// </summary>
        public async void Doldur()
        {
            Content = App.PageYukleniyor("PLZ" + App.Alm_Yukleniyor);
            // A non-empty shared list is reused without a new query.
            if (Classlar._PostaKodlariList.Count == 0)
            {
                string durum = await SQLdenDoldur();
                if (durum != "Başarılı")
                {
                    Content = App.PageHata();
                    return;
                }
                // A successful load can still leave the list empty, and that case gets its own
                // page.
                if (Classlar._PostaKodlariList.Count <= 0)
                {
                    Content = App.PageKayitBulunamadi("Keine Ort vorhanden");
                    return;
                }
            }

            // Uses Contains matching and shows suggestions only after 4 typed characters, with
            // items displayed by PostaKoduTum.
            Picker_PostaKodu = new SfAutoComplete { HeightRequest = 50, SuggestionMode = SuggestionMode.Contains, Watermark = Kelimeler.Seciniz_PLZ, DataSource = Classlar._PostaKodlariList, DisplayMemberPath = "PostaKoduTum", TextSize = 14, TextHighlightMode = OccurrenceMode.FirstOccurrence, HighlightedTextFontAttributes = FontAttributes.Bold, NoResultsFoundText = "Kein Ergebnis", LoadMoreText = "Mehr laden", BackgroundColor = Color.White, MinimumPrefixCharacters = 4 };
            if (!string.IsNullOrEmpty(SPK))
            {
                // Code, district and city must all match. With no match, both SelectedItem and
                // Text become null.
                var Secilip = Classlar._PostaKodlariList.Where(x => x.PostaKodu == SPK && x.Ilce == SIlce && x.Sehir == SSehir);
                ModelObject_PostaKodlari postakodu = Secilip.FirstOrDefault();
                Picker_PostaKodu.SelectedItem = postakodu;
                Picker_PostaKodu.Text = postakodu?.PostaKoduTum;
            }
            // The handler is attached after preselection, so setting SelectedItem above does not
            // run it.
            Picker_PostaKodu.SelectionChanged += Picker_PostaKodu_SelectionChanged;

            btnArtir.Clicked += (s, e) =>
            {
                // an empty or non-whole km field counts as the radius drawn last
                if (!int.TryParse(EntryKm.Text, out int i)) i = KacMetre / 1000;
                // Steps grow with the radius: +1 below 20, +5 from 20 to 149 and +10 from 150 up.
                // For example, 19 becomes 20, 20 becomes 25 and 150 becomes 160.
                if (i < 20)
                {
                    i++;
                }
                else if (i >= 20 && i < 150)
                {
                    i = i + 5;
                }
                else if (i >= 150)
                {
                    i = i + 10;
                }
                EntryKm.Text = Convert.ToString(i);
                YeniCircleCiz();
            };
            btnEksilt.Clicked += (s, e) =>
            {
                if (!int.TryParse(EntryKm.Text, out int i)) i = KacMetre / 1000;
                // Mirrors the increment: values up to 20 lose 1 but 1 stays 1, 21 to 150 lose 5,
                // and values above 150 lose 10. For example, 20 becomes 19, 25 becomes 20 and 160
                // becomes 150. Values off these steps stay off them, so 22 becomes 17.
                if (i <= 20)
                {
                    if (i > 1) i--;
                }
                else if (i > 20 && i <= 150)
                {
                    i = i - 5;
                }
                else if (i > 150)
                {
                    i = i - 10;
                }
                EntryKm.Text = Convert.ToString(i);

                YeniCircleCiz();
            };
            YeniCircleCiz();


            // Row 0 holds the picker across all four columns, and row 1 holds the label, minus, km
            // entry and plus. The star-sized row 2 gives the map the remaining height.
            Grid gr = new Grid { RowSpacing = 5, ColumnSpacing = 5, Padding = 5, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            gr.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gr.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gr.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            gr.Children.Add(Picker_PostaKodu, 0, 0);
            Grid.SetColumnSpan(Picker_PostaKodu, 4);
            gr.Children.Add(lbl, 0, 1); gr.Children.Add(btnEksilt, 1, 1); gr.Children.Add(EntryKm, 2, 1); gr.Children.Add(btnArtir, 3, 1);
            gr.Children.Add(map_Harita, 0, 2);
            Grid.SetColumnSpan(map_Harita, 4);
            Content = gr;
        }
        /// <summary>
        /// Returns "Başarılı" unless AnaSayfa.PostaKodlariniGetir throws; Doldur checks the list
        /// count for whether anything was loaded.
        /// </summary>
        public static async Task<string> SQLdenDoldur()
        {
            await Task.Delay(300);
            try
            {
                AnaSayfa.PostaKodlariniGetir();
                return "Başarılı";
            }
            catch 
            {
                return "Hata";
            }
        }
        void Picker_PostaKodu_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            // Acts only when the text equals the selected item's PostaKoduTum, so partly typed
            // text does not move the circle.
            if (!string.IsNullOrEmpty(Picker_PostaKodu.Text))
            {
                ModelObject_PostaKodlari Secilen = Picker_PostaKodu.SelectedItem as ModelObject_PostaKodlari;
                if (Secilen.PostaKoduTum == Picker_PostaKodu.Text)
                {
                    Lat = Secilen.Lat;
                    Lng = Secilen.Lng;
                    SPK = Secilen.PostaKodu;
                    SIlce = Secilen.Ilce;
                    SSehir = Secilen.Sehir;
                    YeniCircleCiz();
                }
            }
        }
        /// <summary>
        /// Converts the km text to metres, centres the map with that radius and replaces the
        /// circle. A text that is not a whole number throws, and the catch keeps the old view,
        /// circle and KacMetre. Typed values take effect only at the next step, selection or save,
        /// since no text-change handler is attached here.
        /// </summary>
        public void YeniCircleCiz()
        {
            try
            {
                var position = new Xamarin.Forms.Maps.Position(YF.KoordinatCevir(Lat), YF.KoordinatCevir(Lng));
                KacMetre = Convert.ToInt32(EntryKm.Text) * 1000;
                map_Harita.MoveToRegion(Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(position, Xamarin.Forms.Maps.Distance.FromMeters(KacMetre)));
                map_Harita.Circle = new CustomCircle
                {
                    Position = position,
                    Radius = KacMetre
                };
            }
            catch (Exception hata)
            {
                hata.ToString();
            }
        }
        async void Command_Kaydet()
        {
            // A km text that does not parse keeps the radius last drawn. For example, SPK "12345",
            // SIlce "Nord" and 5000 m give the placeholder "Suchen in 12345 Nord (5 Km)".
            if (int.TryParse(EntryKm.Text, out int km)) KacMetre = km * 1000;
            Tab_Arama.SearchBarimiz.Placeholder = "Suchen in " + SPK + " " + SIlce + " (" + KacMetre / 1000 + " Km)";
            Tab_Arama.Lat = Lat;
            Tab_Arama.Lng = Lng;
            Tab_Arama.KacMetre = KacMetre;
            Tab_Arama.SPK = SPK;
            Tab_Arama.SIlce = SIlce;
            Tab_Arama.SSehir = SSehir;
            await Navigation.PopAsync();
        }
    }
}
