/*
 * Builds a form for an ad's contact details (name, postcode, street, phone, whether the phone is
 * shown) with a map pin, and writes the result back to a calling page. The constructor starts
 * Doldur without awaiting it; Doldur loads the shared postcode list if empty, seeds the Secilen
 * fields from Tab_IlanVer or Ilan_IlanDuzenle according to the mode string, and builds the layout.
 * Choosing a postcode runs HaritayaGetir, which replaces the pin. The toolbar command
 * Command_Kaydet validates picker and pin, copies the values back to the same page, refreshes its
 * address label and pops navigation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Syncfusion.SfAutoComplete.XForms;
using System.Net.Http;
using Newtonsoft.Json;
using FFImageLoading.Forms;

using Xamarin.Forms.Maps;

using RendaRen.SegmentedControlumuz;

namespace RendaRen
{
    public class Tab_IlanVer_Personlich : ContentPage
    {
        /// <summary>
        /// Created only inside Doldur, so it stays null until the postcode list is available and
        /// the form is built.
        /// </summary>
        Map map_Harita;

        Entry Entry_Name, Entry_StraseNr, Entry_Telefon;
        SfAutoComplete Picker_PostaKodu;

        /// <summary>
        /// Mode string from the caller: "Yeni" and "Düzenle" select which page's static fields are
        /// read in Doldur and written in Command_Kaydet; any other value reads and writes nothing.
        /// </summary>
        String G_Nerden;
        /// <summary>
        /// Working copy of the form's values; HaritayaGetir and Command_Kaydet overwrite them
        /// before they are written back.
        /// </summary>
        string SecilenLat = "0.0";
        string SecilenLng = "0.0";
        string SecilenAdres = "";
        string SecilenPK = "";
        string SecilenIlce = "";
        string SecilenSehir = "";
        string SecilenAdSoyad = "";
        string SecilenKisiTel = "";
        string SecilenTelGozuksunMu = "";

        public Tab_IlanVer_Personlich(string GelenLat, string GelenLng, String GelenNerden)
        {
            // Saving is only reachable through this toolbar item; it exists before Doldur
            // finishes, which is why Command_Kaydet tolerates a null map.
            this.ToolbarItems.Add(new ToolbarItem { Text = "Fertig", Command = new Command(Command_Kaydet) });
            this.BackgroundColor = App.Renk_SayfaArka;
            this.Title = Kelimeler.Baslik_KisiselBilgiler;

            // Not awaited, because a constructor cannot await; the page appears with whatever
            // Content Doldur has set so far.
            Doldur(GelenLat, GelenLng, GelenNerden);
        }

        public async void Doldur(string GelenLat, string GelenLng, String GelenNerden)
        {
            // Placeholder content shown while the postcode list may still need loading; every exit
            // path below replaces it.
            this.Content = App.PageYukleniyor("PLZ" + App.Alm_Yukleniyor);

            // The postcode list is shared, so it is loaded once and reused by later openings of
            // this page.
            if (Classlar._PostaKodlariList.Count == 0)
            {
                string Donenimiz = await SQLdenDoldur();

                // Compares against the exact literal returned by SQLdenDoldur on success; any
                // other text, such as "Hata", shows the error page and stops before any field is
                // created.
                if (Donenimiz != "Başarılı")
                {
                    this.Content = App.PageHata();
                    return;
                }

                // A load that succeeds but leaves the list empty stops here too, so the picker is
                // never bound to an empty source.
                if (Classlar._PostaKodlariList.Count <= 0)
                {
                    this.Content = App.PageKayitBulunamadi("Keine Ort vorhanden");
                    return;
                }
            }

            Grid MainContent = new Grid
            {
                RowSpacing = 5,
                ColumnSpacing = 10,
                Padding = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            // Column 0 takes the remaining width and holds the labels; column 1 sizes to the
            // inputs.
            MainContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            MainContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            // Rows 0 to 4 share the leftover height equally; row 5, holding the map, sizes to the
            // map's 200 height request.
            MainContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            MainContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            Entry_Name = new Entry
            {
                HeightRequest = 40,
                Placeholder = "Name",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            Picker_PostaKodu = new SfAutoComplete
            {
                HeightRequest = 40,
                SuggestionMode = SuggestionMode.Contains,
                Watermark = Kelimeler.Seciniz_PLZ,
                DataSource = Classlar._PostaKodlariList,
                DisplayMemberPath = "PostaKoduTum",
                TextSize = 14,
                TextHighlightMode = OccurrenceMode.FirstOccurrence,
                HighlightedTextFontAttributes = FontAttributes.Bold,
                NoResultsFoundText = "Kein Ergebnis",
                LoadMoreText = "Mehr laden",
                BackgroundColor = Color.White,
                MinimumPrefixCharacters = 4
            };
            // Every selection change re-pins the map through HaritayaGetir.
            Picker_PostaKodu.SelectionChanged += Picker_PostaKodu_SelectionChanged;

            Entry_StraseNr = new Entry
            {
                HeightRequest = 40,
                Placeholder = "Straße/Nr.",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Entry_Telefon = new Entry
            {
                HeightRequest = 40,
                Placeholder = "Telefon",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            map_Harita = new Map
            {
                HeightRequest = 200,
                IsShowingUser = false,
                Margin = new Thickness(-10, 0, -10, -10),
            };


            SegmentedControl ObjSeg = new SegmentedControl
            {
                TintColor = App.Renk_OfficialKirmizi,
                WidthRequest=100
            };
            // Segment 0 maps to Street and segment 1 to Hybrid in ObjSeg_ValueChanged.
            ObjSeg.Children.Add(new SegmentedControlOption() { Text = "Karte" });
            ObjSeg.Children.Add(new SegmentedControlOption() { Text = "Satellit" });

            var layout = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                Margin = 0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Children ={
                    ObjSeg,
                }
            };

            // Set before the handler is attached, so this initial value does not run
            // ObjSeg_ValueChanged.
            ObjSeg.SelectedSegment = 0;
            ObjSeg.ValueChanged += ObjSeg_ValueChanged;


            G_Nerden = GelenNerden;

            // Pulls the previously entered values from the calling page's static fields; with an
            // unknown mode the fields keep their empty defaults and the form starts blank.
            if (G_Nerden == "Yeni")
            {
                SecilenPK = Tab_IlanVer.PostaKodu;
                SecilenAdres = Tab_IlanVer.Adres;
                SecilenIlce = Tab_IlanVer.Ilce;
                SecilenSehir = Tab_IlanVer.Sehir;
                SecilenAdSoyad = Tab_IlanVer.AdSoyad;
                SecilenKisiTel = Tab_IlanVer.Tel;
                SecilenTelGozuksunMu = Tab_IlanVer.TelGozuksunMu;
            }
            else if (G_Nerden == "Düzenle")
            {
                SecilenPK = Ilan_IlanDuzenle.PostaKodu;
                SecilenAdres = Ilan_IlanDuzenle.Adres;
                SecilenIlce = Ilan_IlanDuzenle.Ilce;
                SecilenSehir = Ilan_IlanDuzenle.Sehir;
                SecilenAdSoyad = Ilan_IlanDuzenle.AdSoyad;
                SecilenKisiTel = Ilan_IlanDuzenle.Tel;
                SecilenTelGozuksunMu = Ilan_IlanDuzenle.TelGozuksunMu;
            }

            Entry_StraseNr.Text = SecilenAdres;
            Entry_Name.Text = SecilenAdSoyad;
            Entry_Telefon.Text = SecilenKisiTel;




            Grid TeleonGosterGrid = new Grid
            {
                Padding = new Thickness(0, 5, 0, 5),
                ColumnSpacing = 5,
                ColumnDefinitions =
                {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            Image img_TelGoster = new Image
            {
                Source = "Gri_Telefon.png",
                HeightRequest = 20,
                WidthRequest = 20
            };

            Label lbl_TelGoster = new Label
            {
                FontSize = 14,
                VerticalOptions=LayoutOptions.CenterAndExpand,
                Text="Telefonnummer anzeigen"
            };

            Switch switch1 = new Switch();

            // Only the exact string "Evet" turns the switch on; empty or any other stored value
            // starts it off.
            if (SecilenTelGozuksunMu == "Evet") { switch1.IsToggled = true; }
            else { switch1.IsToggled = false; }
            // Keeps SecilenTelGozuksunMu in step with the switch as "Evet" or "Hayır";
            // Command_Kaydet writes that string back as it stands.
            switch1.Toggled += (s, e) =>
            {
                if (switch1.IsToggled) 
                {
                    SecilenTelGozuksunMu = "Evet";                 
                }
                else
                {
                    SecilenTelGozuksunMu = "Hayır";
                }
            };

            TeleonGosterGrid.Children.Add(img_TelGoster, 0, 0);
            TeleonGosterGrid.Children.Add(lbl_TelGoster, 1, 0);
            TeleonGosterGrid.Children.Add(switch1, 2, 0);

            // Row counter: label and input pairs fill rows 0 to 3, the phone toggle row 4, the map
            // row 5.
            int _cursor = 0;
            MainContent.Children.Add(new Label { Text = "Name", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, _cursor);
            MainContent.Children.Add(Entry_Name, 1, _cursor); _cursor++;
            MainContent.Children.Add(new Label { Text = "PLZ", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, _cursor);
            MainContent.Children.Add(Picker_PostaKodu, 1, _cursor); _cursor++;
            MainContent.Children.Add(new Label { Text = "Straße/Nr.", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, _cursor);
            MainContent.Children.Add(Entry_StraseNr, 1, _cursor); _cursor++;
            MainContent.Children.Add(new Label { Text = "Telefon", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, _cursor);
            MainContent.Children.Add(Entry_Telefon, 1, _cursor); _cursor++;
            MainContent.Children.Add(TeleonGosterGrid, 0, _cursor); Grid.SetColumnSpan(TeleonGosterGrid, 2); _cursor++; 
            // The map and the segmented control share row 5; the control is added later so it
            // draws on top, and its Start alignment keeps it in the map's top-left corner.
            MainContent.Children.Add(map_Harita, 0, _cursor); MainContent.Children.Add(layout, 0, _cursor);Grid.SetColumnSpan(map_Harita, 2);Grid.SetColumnSpan(layout, 2); _cursor++;

            // Falls back to the app-wide location only when both incoming coordinates are null or
            // empty; if just one is missing, the given strings pass to KoordinatCevir unchanged.
            if (string.IsNullOrEmpty(GelenLat) && string.IsNullOrEmpty(GelenLng))
            {
                GelenLat = App.Global_Lat;
                GelenLng = App.Global_Lng;

                if (GelenLat == "")
                {
                    GelenLat = "0,0";
                }
                if (GelenLng == "")
                {
                    GelenLng = "0,0";
                }

                // SecilenLat and SecilenLng change here only in this fallback case; otherwise they
                // keep "0.0" until a postcode is chosen.
                SecilenLat = GelenLat;
                SecilenLng = GelenLng;
            }

            Position mapCenter = new Position(YF.KoordinatCevir(GelenLat), YF.KoordinatCevir(GelenLng));

            if (!string.IsNullOrEmpty(SecilenPK)) 
            {
                // All three of postcode, district and city must match, since one postcode can
                // appear with several districts; with no match the picker stays empty and saving
                // will require a new choice.
                ModelObject_PostaKodlari PK = Classlar._PostaKodlariList.Where(x => x.PostaKodu == SecilenPK && x.Ilce == SecilenIlce && x.Sehir == SecilenSehir).FirstOrDefault();

                if (PK != null)
                {
                    Picker_PostaKodu.SelectedItem = PK;
                    // Text is set to PostaKoduTum so the text-equals-selection check in
                    // Command_Kaydet passes without the user retyping.
                    Picker_PostaKodu.Text = PK.PostaKoduTum;
                }
            }

            // The initial pin makes the map's pin count nonzero as soon as the form is built, even
            // with no postcode; Command_Kaydet then relies on the picker checks.
            map_Harita.Pins.Add(
                new Pin
                {
                    Type = PinType.Place,
                    Position = mapCenter,
                    Label = SecilenAdres,
                    Address = SecilenPK + " "+ SecilenIlce +", "+ SecilenSehir
                }
            );
            // A 1 km radius, the same span HaritayaGetir uses as 1000 metres.
            map_Harita.MoveToRegion(MapSpan.FromCenterAndRadius(mapCenter, Distance.FromKilometers(1)));

            this.Content = MainContent;
        }
        /// <summary>
        /// Waits 300 ms, then calls AnaSayfa.PostaKodlariniGetir synchronously; success means only
        /// that it did not throw, and whether the list is filled is checked by the caller.
        /// </summary>
        public static async Task<string> SQLdenDoldur()
        {
            await Task.Delay(300);
            try
            {
                AnaSayfa.PostaKodlariniGetir(); return "Başarılı";
            }
            catch { return "Hata"; }
        }

        /// <summary>
        /// Raised for any selection change; HaritayaGetir decides whether the change is usable.
        /// </summary>
        void Picker_PostaKodu_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            HaritayaGetir();
        }
        void ObjSeg_ValueChanged(object sender, SegmentedControlumuz.ValueChangedEventArgs e)
        {
            // Any segment other than 0 selects Hybrid.
            if ((sender as SegmentedControl).SelectedSegment == 0)
            {
                map_Harita.MapType = MapType.Street;
            }
            else
            {
                map_Harita.MapType = MapType.Hybrid;
            }
        }

        /// <summary>
        /// Saves only when a pin exists and the picker's selected item still matches its text.
        /// Editing the text after choosing a suggestion therefore forces a new choice. Before the form
        /// is built (the postcodes still loading, or their loading failed) there is no map and no pin.
        /// </summary>
        async void Command_Kaydet()
        {
            // The null-conditional yields a null count while the map is unbuilt, and the
            // comparison with 0 is then false, so the address alert is shown.
            if (map_Harita?.Pins.Count > 0)
            {
                if (!string.IsNullOrEmpty(Picker_PostaKodu.Text))
                {
                    var SeciliPostaKodu = Picker_PostaKodu.SelectedItem as ModelObject_PostaKodlari;
                    // A null selection also takes the alert branch, so saving needs both a chosen
                    // item and unchanged text.
                    if (SeciliPostaKodu != null && SeciliPostaKodu.PostaKoduTum == Picker_PostaKodu.Text)
                    {
                        Position pos = new Position(YF.KoordinatCevir(SeciliPostaKodu.Lat), YF.KoordinatCevir(SeciliPostaKodu.Lng));

                        // Coordinates and place fields come from the chosen postcode, overriding
                        // any values loaded from the calling page.
                        SecilenLat = SeciliPostaKodu.Lat;
                        SecilenLng = SeciliPostaKodu.Lng;
                        SecilenPK = SeciliPostaKodu.PostaKodu;
                        SecilenIlce = SeciliPostaKodu.Ilce;
                        SecilenSehir = SeciliPostaKodu.Sehir;
                        SecilenAdres = Entry_StraseNr.Text;
                        SecilenAdSoyad = Entry_Name.Text;
                        SecilenKisiTel = Entry_Telefon.Text;

                        if(G_Nerden=="Yeni")
                        {
                            Tab_IlanVer.Lat = SecilenLat;
                            Tab_IlanVer.Lng = SecilenLng;
                            Tab_IlanVer.PostaKodu = SecilenPK;
                            Tab_IlanVer.Adres = SecilenAdres;
                            Tab_IlanVer.Ilce = SecilenIlce;
                            Tab_IlanVer.Sehir = SecilenSehir;
                            Tab_IlanVer.AdSoyad = SecilenAdSoyad;
                            Tab_IlanVer.Tel = SecilenKisiTel;
                            Tab_IlanVer.TelGozuksunMu = SecilenTelGozuksunMu;

                            // Builds the caller's address label: name, then " - phone" if a phone
                            // is given, then the street on its own line if given, then "postcode -
                            // district". For example name "A", phone "12", empty street and
                            // postcode "10115" in "Mitte" give "A - 12\n10115 - Mitte".
                            string tel1 = "";
                            string sokaknameveno = "";
                            if (SecilenKisiTel != "") { tel1 = " - " + SecilenKisiTel; }
                            if (SecilenAdres != "") { sokaknameveno = "\n" + SecilenAdres; }
                            Tab_IlanVer.lbl_Adres.Text = SecilenAdSoyad + tel1 + sokaknameveno + "\n" + SecilenPK + " - " + SecilenIlce;
                        }
                        else if (G_Nerden == "Düzenle")
                        {
                            Ilan_IlanDuzenle.Lat = SecilenLat;
                            Ilan_IlanDuzenle.Lng = SecilenLng;
                            Ilan_IlanDuzenle.PostaKodu = SecilenPK;
                            Ilan_IlanDuzenle.Adres = SecilenAdres;
                            Ilan_IlanDuzenle.Ilce = SecilenIlce;
                            Ilan_IlanDuzenle.Sehir = SecilenSehir;
                            Ilan_IlanDuzenle.AdSoyad = SecilenAdSoyad;
                            Ilan_IlanDuzenle.Tel = SecilenKisiTel;
                            Ilan_IlanDuzenle.TelGozuksunMu = SecilenTelGozuksunMu;

                            string tel1 = "";
                            string sokaknameveno = "";
                            if (SecilenKisiTel != "") { tel1 = " - " + SecilenKisiTel; }
                            if (SecilenAdres != "") { sokaknameveno = "\n" + SecilenAdres; }
                            Ilan_IlanDuzenle.lbl_Adres.Text = SecilenAdSoyad + tel1 + sokaknameveno + "\n" + SecilenPK + " - " + SecilenIlce;
                        }

                        // Reached for every mode once validation passes, so an unknown mode
                        // returns without writing anything back.
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        // Selection missing or text edited after choosing a suggestion.
                        await DisplayAlert("", Kelimeler.Seciniz_PLZ, "OK");
                    }
                }
                else
                {
                    await DisplayAlert("", Kelimeler.Seciniz_PLZ, "OK");
                }
            }
            else
            {
                // No pin: the form is not built yet, or HaritayaGetir cleared the pins after a
                // mismatched or failed selection.
                await DisplayAlert("", Kelimeler.Seciniz_Adres, "OK");
            }
        }

        public async void HaritayaGetir()
        {
            try
            {
                // Cleared first, so every exit except a successful match leaves the map without
                // pins and blocks saving until a valid postcode is chosen.
                map_Harita.Pins.Clear();
                if (!string.IsNullOrEmpty(Picker_PostaKodu.Text))
                {
                    var SeciliPostaKodu = Picker_PostaKodu.SelectedItem as ModelObject_PostaKodlari;
                    // Pins only when the displayed text is exactly the selected item's
                    // PostaKoduTum; text that merely contains the postcode is rejected.
                    if (SeciliPostaKodu.PostaKoduTum == Picker_PostaKodu.Text)
                    {
                        Position pos = new Position(YF.KoordinatCevir(SeciliPostaKodu.Lat), YF.KoordinatCevir(SeciliPostaKodu.Lng));

                        // Updates the working fields right away; Command_Kaydet reads the picker
                        // again and sets the same values before writing them back.
                        SecilenLat = SeciliPostaKodu.Lat;
                        SecilenLng = SeciliPostaKodu.Lng;
                        SecilenPK = SeciliPostaKodu.PostaKodu;
                        SecilenIlce = SeciliPostaKodu.Ilce;
                        SecilenSehir = SeciliPostaKodu.Sehir;

                        map_Harita.Pins.Add(
                        new Pin
                        {
                            Type = PinType.Place,
                            Position = pos,
                            Label = SeciliPostaKodu.PostaKodu+ " "+ SecilenIlce,
                            Address = SecilenSehir
                        }
                        );


                        // Recentres on the postcode's coordinates with a 1000 m radius.
                        map_Harita.MoveToRegion(MapSpan.FromCenterAndRadius(pos, Distance.FromMeters(1000)));
                    }
                    else
                    {
                        await DisplayAlert("", Kelimeler.Seciniz_PLZ, "OK");
                        return;
                    }
                }
                else
                {
                    await DisplayAlert("", Kelimeler.Seciniz_PLZ, "OK");
                    return;
                }
            }
            catch
            {
                map_Harita.Pins.Clear();
                await DisplayAlert("", Kelimeler.AdresBulunamadi, "OK");
            }


        }
    }
}
