/*
 * Builds a form page for creating a listing and saves it in three stages. First a row is inserted
 * through the WebServisimiz service and its new id is read back. Next each chosen photo is
 * uploaded to Firebase storage under a name built from that id. Last the row is updated with the
 * photo names, and it is deleted again if an upload or that update fails. The vehicle pickers and
 * HSN/TSN entries are static, so every page shares them, and each new page takes their event
 * handlers over from the previous one through AcikSayfa. Up to five photo slots are held as byte
 * arrays, and SecilenResim tells the shared tap, camera and gallery code which slot is being
 * worked on.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using RendaRen.SegmentedControlumuz;
using Syncfusion.SfAutoComplete.XForms;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RendaRen
{
	/// <summary>
	/// Form page for a new listing. The visible inputs are instance fields, while the vehicle
	/// controls, contact values and the two summary labels are static and therefore shared by all
	/// instances.
	/// </summary>
	public class Tab_IlanVer : ContentPage
    {
        //Tab_IlanVer_Fahrzeug
        Grid gridimiz;
        Entry IlanBasligi;
        EditorOzel IlanAciklamasi;
        /// <summary>
        /// cbVB is never placed in the layout. It only records the price segment so that submission
        /// can tell whether the price is negotiable, and lbVB's text follows the same segment.
        /// </summary>
        Entry IlanFiyati; Switch cbVB; Label lbVB;
        Picker UrunUstGrup, UrunAltGrup;
        Entry UrunMarka;
        Entry Teilenummer;
        /// <summary>
        /// UrunDurumu and UretimDurumu are kept off the layout as well. The seg2 and seg3 segments
        /// write their selected index into them, and submission reads the item text from them.
        /// </summary>
        Picker UrunDurumu;
        /// <summary>
        /// Created once in the static constructor and reused by every page and every vehicle popup,
        /// so selections persist between pages until something resets them.
        /// </summary>
        public static Picker AracMarka ,AracModel, AracTipleri;
        /// <summary>
        /// MaxLength caps HSN at 4 characters and TSN at 3. The lookup in E_HSNTSN_TextChanged only
        /// runs when both are at exactly those lengths.
        /// </summary>
        public static Entry E_HSN, E_TSN;
        Picker UretimDurumu;
        Button Ilerle;

        /// <summary>
        /// One byte array per photo slot, where null means the slot is empty. The digit in each
        /// name matches the slot number held in SecilenResim and the digit used in the uploaded
        /// file name.
        /// </summary>
        public byte[] Resim1Byte, Resim2Byte, Resim3Byte, Resim4Byte, Resim5Byte;
        Image Img_Resim1, Img_Resim2, Img_Resim3, Img_Resim4, Img_Resim5;
        /// <summary>
        /// Slot number 1 to 5, set by the tapped card before ResimTap runs. ResimTap, FotografCek
        /// and GaleridenSec all read it to decide which array and which image to update.
        /// </summary>
        int SecilenResim;

        /// <summary>
        /// Contact and location values sent with the listing. Each constructor copies most of them
        /// from the App globals, but TelGozuksunMu is set only by the static constructor, so
        /// creating another page does not reset it.
        /// </summary>
        public static  string Sehir, Ilce, Adres, PostaKodu, AdSoyad, Tel, TelGozuksunMu, Lat, Lng;
        /// <summary>
        /// Every constructor reassigns these, so the static fields point at the labels of the most
        /// recently built page.
        /// </summary>
        public static Label lbl_Adres , lbl_Fahrzeug;
        Frame Frame_Fahrzeug, Frame_Personlich;
        static Tab_IlanVer AcikSayfa; // the page whose handlers are on the shared pickers

        /// <summary>
        /// Runs once, before the first page is created. It builds the shared vehicle controls and
        /// gives the static strings empty starting values.
        /// </summary>
        static Tab_IlanVer()
        {
            AracMarka = new Picker { Title = "Bitte wählen!", FontSize = 14 };
            AracModel = new Picker { Title = "Bitte wählen!", FontSize = 14 };
            AracTipleri = new Picker { Title = "Bitte wählen!", FontSize = 14 };
            E_HSN = new Entry { Placeholder = "HSN (zu 2 oder zu 2.1)", Keyboard = Keyboard.Chat, FontSize = 14, MaxLength = 4 };
            E_TSN = new Entry { Placeholder = "TSN (zu 3 oder zu 2.2)", Keyboard = Keyboard.Chat, FontSize = 14, MaxLength = 3 };

            Sehir = ""; Ilce = ""; Adres = ""; PostaKodu = ""; AdSoyad = ""; Tel = ""; TelGozuksunMu = "Evet"; Lat = ""; Lng = "";
            lbl_Adres = new Label(); lbl_Fahrzeug = new Label();
        }

        /// <summary>
        /// Creates the controls, loads product groups and the brand list, wires events, then lays
        /// the form out in a three-column grid inside a ScrollView. The shared vehicle handlers are
        /// moved to this instance before MarkalariDoldur runs, so the brand reset it causes reaches
        /// this page's handlers.
        /// </summary>
        public Tab_IlanVer()
        {
            gridimiz = new Grid();
            IlanBasligi = new Entry { Placeholder = "Titel *", Keyboard = Keyboard.Chat, FontSize = 14 };
            IlanAciklamasi = new EditorOzel { Placeholder = "Beschreibung *",Keyboard = Keyboard.Chat,HeightRequest=200,FontSize = 14 };
            // Numeric keyboard with right-aligned text. The raw text is only validated and
            // normalised at submission.
            IlanFiyati = new Entry {Placeholder = "0",  Keyboard = Keyboard.Numeric,FontSize = 14,HorizontalTextAlignment=TextAlignment.End };
            cbVB = new Switch { IsToggled = false };
            lbVB = new Label { Text = " Festpreis", FontSize = 14, VerticalOptions = LayoutOptions.Center  } ;
            UrunUstGrup = new Picker { Title = "Bitte wählen!", FontSize = 14 };
            UrunAltGrup = new Picker { Title = "Bitte wählen!", FontSize = 14 };
            UrunMarka = new Entry { Placeholder = "Produkt Marke", Keyboard = Keyboard.Chat, FontSize = 14 };
            Teilenummer = new Entry { Placeholder = "Teilenummer", Keyboard = Keyboard.Chat ,FontSize = 14 };

            UrunDurumu = new Picker { Title = "Bitte wählen!", FontSize = 14 };
            UretimDurumu = new Picker { Title = "Bitte wählen!", FontSize = 14 };
            Ilerle = new Button();

            // All five slots start with the FotoSec.png placeholder, which the delete action
            // restores.
            Img_Resim1 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFit };
            Img_Resim2 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFit };
            Img_Resim3 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFit };
            Img_Resim4 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFit };
            Img_Resim5 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFit };

            // Overwrites the static contact values with the current App globals each time a page
            // is built. The address label further down is composed from these.
            Sehir = App.Global_Sehir; Ilce = App.Global_Ilce; Adres = App.Global_Adres; PostaKodu = App.Global_PostaKodu; Lat = App.Global_Lat; Lng = App.Global_Lng; AdSoyad = App.Global_AdiSoyadi;Tel = App.Global_Tel;

            // Forces the title to upper case. Assigning Text raises TextChanged again, but that
            // second pass assigns the same string, so the chain stops there. Any exception is
            // swallowed.
            IlanBasligi.TextChanged += (s, e) =>
            {
                try
                {
                    string PropertyName = IlanBasligi.Text;
                    if (!string.IsNullOrEmpty(PropertyName))
                    {
                        IlanBasligi.Text = PropertyName.ToUpper();
                    }
                } catch { }
            };

            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_YeniIlan;

            // Fills the top-level category picker. The sub-category picker stays empty until a
            // top-level group is selected.
            UrunGruplariDoldur();

            // Replaces the Button created earlier in the constructor; only this instance is wired
            // and placed in the grid.
            Ilerle = new Button { BackgroundColor = App.Renk_OfficialKirmizi, Text = "Anzeige aufgeben", HorizontalOptions = LayoutOptions.FillAndExpand, TextColor = Color.White, HeightRequest = 40 };
            Ilerle.Clicked += Ilerle_Clicked;

            // the pickers and HSN/TSN entries are shared: the page opened before gives its handlers up
            if (AcikSayfa != null)
            {
                // Removes the previous page's handlers so that its lookups stop reacting to the
                // shared controls once this page owns them. The removal must name the old instance
                // because the handlers are instance methods.
                AracMarka.SelectedIndexChanged -= AcikSayfa.AracMarka_SelectedIndexChanged;
                AracModel.SelectedIndexChanged -= AcikSayfa.AracModel_SelectedIndexChanged;
                AracTipleri.SelectedIndexChanged -= AcikSayfa.AracTipleri_SelectedIndexChanged;
                E_HSN.TextChanged -= AcikSayfa.E_HSNTSN_TextChanged;
                E_TSN.TextChanged -= AcikSayfa.E_HSNTSN_TextChanged;
            }
            // Recorded before attaching, so the next page constructed knows whose handlers to
            // remove.
            AcikSayfa = this;
            AracMarka.SelectedIndexChanged += AracMarka_SelectedIndexChanged;
            AracModel.SelectedIndexChanged += AracModel_SelectedIndexChanged;
            AracTipleri.SelectedIndexChanged += AracTipleri_SelectedIndexChanged;
            // Runs after the handlers are attached. Setting the brand to index 0 fires this page's
            // AracMarka_SelectedIndexChanged, which fills the model list for the placeholder
            // brand.
            MarkalariDoldur();

            // The item order must match seg2's segments, because seg2 copies its segment index
            // straight into SelectedIndex.
            UrunDurumu.Items.Add("Neu");
            UrunDurumu.Items.Add("Gebraucht");
            UrunDurumu.SelectedIndex = 0;

            // Same rule for seg3: "Original" must stay at index 0 and "Zubehör" at index 1.
            UretimDurumu.Items.Add("Original");
            UretimDurumu.Items.Add("Zubehör");
            UretimDurumu.SelectedIndex = 0;

            // Each top-level choice reloads the sub-categories from the server for that group
            // name.
            UrunUstGrup.SelectedIndexChanged += (s, e) =>
            {
                string Gelen = Convert.ToString(UrunUstGrup.SelectedItem);
                UrunAltGruplariDoldur(Gelen);
            };

            // Each card dims for 200 ms as tap feedback, then records its slot number before
            // calling ResimTap, which depends on SecilenResim being set first. The other four
            // cards follow the same pattern with slots 2 to 5.
            CardimizResim Card_Resim1 = new CardimizResim(Img_Resim1);
            Card_Resim1.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    Card_Resim1.Opacity = 0.5;
                    await Task.Delay(200);
                    Card_Resim1.Opacity = 1;
                    SecilenResim = 1;
                    ResimTap(Img_Resim1);
                })
            });

            CardimizResim Card_Resim2 = new CardimizResim(Img_Resim2);
            Card_Resim2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    Card_Resim2.Opacity = 0.5;
                    await Task.Delay(200);
                    Card_Resim2.Opacity = 1;
                    SecilenResim = 2;
                    ResimTap(Img_Resim2);
                })
            });

            CardimizResim Card_Resim3 = new CardimizResim(Img_Resim3);
            Card_Resim3.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    Card_Resim3.Opacity = 0.5;
                    await Task.Delay(200);
                    Card_Resim3.Opacity = 1;
                    SecilenResim = 3;
                    ResimTap(Img_Resim3);
                })
            });

            CardimizResim Card_Resim4 = new CardimizResim(Img_Resim4);
            Card_Resim4.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    Card_Resim4.Opacity = 0.5;
                    await Task.Delay(200);
                    Card_Resim4.Opacity = 1;
                    SecilenResim = 4;
                    ResimTap(Img_Resim4);
                })
            });

            CardimizResim Card_Resim5 = new CardimizResim(Img_Resim5);
            Card_Resim5.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async () =>
                {
                    Card_Resim5.Opacity = 0.5;
                    await Task.Delay(200);
                    Card_Resim5.Opacity = 1;
                    SecilenResim = 5;
                    ResimTap(Img_Resim5);
                })
            });

            // Five equal star columns in a single row hold the photo cards side by side.
            Grid GaleriFoto_Grid = new Grid
            {
                Padding = 1,
                RowSpacing = 1,
                ColumnSpacing = 3,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions =
                {
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                }
            };
            GaleriFoto_Grid.Children.Add(Card_Resim1, 0, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim2, 1, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim3, 2, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim4, 3, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim5, 4, 0);

            // Main form with fourteen Auto rows, of which rows 0 to 10 are used. It has three
            // columns: an Auto label column and two equal star columns for inputs.
            gridimiz = new Grid { RowSpacing = 5, ColumnSpacing = 5, Padding = new Thickness(10, 10, 10, 10) };
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            gridimiz.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            gridimiz.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridimiz.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // satirSayac is advanced after each row is filled, so adding or removing a row shifts
            // every following row automatically.
            int satirSayac = 0;
            // The photo strip, title and description each span all three columns.
            gridimiz.Children.Add(GaleriFoto_Grid, 0, satirSayac);
            Grid.SetColumnSpan(GaleriFoto_Grid, 3);
            satirSayac++;
            gridimiz.Children.Add(IlanBasligi, 0, satirSayac);
            Grid.SetColumnSpan(IlanBasligi, 3);
            satirSayac++;
            gridimiz.Children.Add(IlanAciklamasi, 0, satirSayac);
            Grid.SetColumnSpan(IlanAciklamasi, 3);
            satirSayac++;
            gridimiz.Children.Add(new Label { Text = "Preis - € *", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, satirSayac);

            // Segment 0 means fixed price. Any other segment toggles cbVB on, which later adds the
            // " VB" suffix to the price.
            SegmentedControl seg1 = new SegmentedControl { TintColor = App.Renk_OfficialKirmizi, FontSize = 12, Children = { new SegmentedControlOption { Text = "Festpreis" }, new SegmentedControlOption { Text = "VB" } }, SelectedSegment = 0 };
            seg1.ValueChanged += (s, e) =>
            {
                cbVB.IsToggled = (s as SegmentedControl).SelectedSegment != 0;
                if ((s as SegmentedControl).SelectedSegment == 0)
                {
                    lbVB.Text = " Festpreis";
                }
                else
                {
                    lbVB.Text = " VB";
                }
            };

            // Mirrors the chosen segment into the hidden UrunDurumu picker: index 0 for the first
            // segment, 1 for the second.
            SegmentedControl seg2 = new SegmentedControl { TintColor =App.Renk_OfficialKirmizi, FontSize = 12, Children = { new SegmentedControlOption { Text = "Neu" }, new SegmentedControlOption { Text = "Gebraucht" } }, SelectedSegment = 0 };
            seg2.ValueChanged += (s, e) =>
            {
                if ((s as SegmentedControl).SelectedSegment == 0)
                {
                    UrunDurumu.SelectedIndex = 0;
                }
                else
                {
                    UrunDurumu.SelectedIndex = 1;
                }
            };

            // Mirrors the chosen segment into the hidden UretimDurumu picker in the same way.
            SegmentedControl seg3 = new SegmentedControl { TintColor = App.Renk_OfficialKirmizi, FontSize = 12, Children = { new SegmentedControlOption { Text = "Original" }, new SegmentedControlOption { Text = "Zubehör" } }, SelectedSegment = 0 };
            seg3.ValueChanged += (s, e) =>
            {
                if ((s as SegmentedControl).SelectedSegment == 0)
                {
                    UretimDurumu.SelectedIndex = 0;
                }
                else
                {
                    UretimDurumu.SelectedIndex = 1;
                }
            };

            // Price row: the entry sits in column 1 and the fixed/negotiable segment in column 2.
            gridimiz.Children.Add(seg1, 2, satirSayac);
            gridimiz.Children.Add(IlanFiyati, 1, satirSayac);
            satirSayac++;

            // Top-level and sub-category pickers sit side by side, and selecting the first reloads
            // the second.
            gridimiz.Children.Add(new Label { Text = "Kategorie *", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, satirSayac);
            gridimiz.Children.Add(UrunUstGrup, 1, satirSayac);
            gridimiz.Children.Add(UrunAltGrup, 2, satirSayac);
            satirSayac++;

            gridimiz.Children.Add(new Label { Text = "Status *", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, satirSayac);
            gridimiz.Children.Add(seg2, 1, satirSayac);
            gridimiz.Children.Add(seg3, 2, satirSayac);
            satirSayac++;

            gridimiz.Children.Add(new Label { Text = "Produkt Marke", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, satirSayac);
            gridimiz.Children.Add(UrunMarka, 1, satirSayac);
            Grid.SetColumnSpan(UrunMarka, 2);
            satirSayac++;

            // A filled part number alone satisfies the identification rule checked at submission.
            gridimiz.Children.Add(new Label { Text = "Teilenummer", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, satirSayac);
            gridimiz.Children.Add(Teilenummer, 1, satirSayac);
            Grid.SetColumnSpan(Teilenummer, 2);
            satirSayac++;


            // Vehicle row. lbl_Fahrzeug shows the summary written by the popup's confirm button,
            // and tapping the frame opens the popup.
            Frame_Fahrzeug = new Frame { CornerRadius = 10, BorderColor = App.Renk_OfficialKirmizi, BackgroundColor = App.Renk_OfficialKirmizi, Margin = 0, Padding = 10, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsClippedToBounds = true, Content = new Image { Source = "Beyaz_Duzenle.png", WidthRequest = 20, HeightRequest = 20 } };
            Frame_Fahrzeug.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Command_Fahrzeug) });
            lbl_Fahrzeug = new Label { Text = "Bitte wählen", TextColor = App.Renk_GriKoyuYazi, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = 12 };
            StackLayout sl_Fahrzeug = new StackLayout { Padding = 0, Margin = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Children = { lbl_Fahrzeug, Frame_Fahrzeug } };
            gridimiz.Children.Add(new Label { Text = "Fahrzeug", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, satirSayac);
            gridimiz.Children.Add(sl_Fahrzeug, 1, satirSayac);
            Grid.SetColumnSpan(sl_Fahrzeug, 2);
            satirSayac++;

            // Address summary: the name, then " - " and the phone if there is one, then the street
            // on its own line if there is one, then postcode and district. With phone "123" and an
            // empty street the text is the name + " - 123" + "\n" + postcode + " - " + district.
            lbl_Adres = new Label { TextColor = App.Renk_GriKoyuYazi, HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = 12 };
            string TelMetni = ""; string AdresMetni = "";
            if (Tel != "")
            {
                TelMetni = " - " + Tel;
            }
            if(Adres!="")
            {
                AdresMetni = "\n" + Adres;
            }

            lbl_Adres.Text = AdSoyad + TelMetni + AdresMetni + "\n" + PostaKodu + " - " + Ilce;

            // Personal-data row: the summary label plus an edit frame that opens
            // Tab_IlanVer_Personlich.
            Frame_Personlich = new Frame { CornerRadius = 10, BorderColor = App.Renk_OfficialKirmizi, BackgroundColor = App.Renk_OfficialKirmizi, Margin = 0, Padding = 10, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, IsClippedToBounds = true, Content = new Image { Source = "Beyaz_Duzenle.png", WidthRequest = 20, HeightRequest = 20 } };
            Frame_Personlich.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Command_Personlich) });
            StackLayout sl = new StackLayout { Padding = 0, Margin = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Children = { lbl_Adres, Frame_Personlich } };
            gridimiz.Children.Add(new Label { Text = "Persönliche\nDaten", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, satirSayac);
            gridimiz.Children.Add(sl, 1, satirSayac);
            Grid.SetColumnSpan(sl, 2);
            satirSayac++;

            gridimiz.Children.Add(Ilerle, 0, satirSayac);
            Grid.SetColumnSpan(Ilerle, 3);

            // Attached here, last, for this instance only. AracTipleri_SelectedIndexChanged
            // detaches and reattaches these same handlers while it writes into the entries.
            E_HSN.TextChanged += E_HSNTSN_TextChanged;
            E_TSN.TextChanged += E_HSNTSN_TextChanged;
            // The grid is wrapped in a ScrollView so the whole form can scroll.
            Content = new ScrollView { Content = gridimiz };
        }


        /// <summary>
        /// Dims the frame for 200 ms, then waits on the vehicle popup. The popup's result string is
        /// not read here, because the confirm button already writes lbl_Fahrzeug.
        /// </summary>
        public async void Command_Fahrzeug()
        {
            Frame_Fahrzeug.Opacity = 0.5;
            await Task.Delay(200);
            Frame_Fahrzeug.Opacity = 1;
            await InputBox_Neu(Navigation);
        }
        /// <summary>
        /// Same 200 ms tap feedback, then pushes the personal-data page with the current
        /// coordinates.
        /// </summary>
        public async void Command_Personlich()
        {
            Frame_Personlich.Opacity = 0.5;
            await Task.Delay(200);
            Frame_Personlich.Opacity = 1;
            await Navigation.PushAsync(new Tab_IlanVer_Personlich(Lat, Lng, "Yeni"));
        }


        /// <summary>
        /// Builds the vehicle popup around the shared pickers and HSN/TSN entries. It returns a
        /// task that completes with "Tamam" on confirm or null on cancel. The popup is pushed
        /// without being awaited, so the returned task is the only way to wait for the user.
        /// </summary>
        public Task<string> InputBox_Neu(INavigation navigation)
        {
            // Completed by whichever button closes the popup. Each button disables itself first,
            // so a double tap on the same button does not reach SetResult twice.
            var tcs = new TaskCompletionSource<string>();
            var view = new StackLayout { BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.CenterAndExpand, Spacing = 0 };

            var grid = new Grid { RowSpacing = 10, ColumnSpacing = 10, Padding = 10, VerticalOptions = LayoutOptions.Center };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Button btn_Vazgec = new Button { BackgroundColor = App.Renk_Turuncu, Text = Kelimeler.Vazgec, TextColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand };
            Button btn_Onayla = new Button { BackgroundColor = App.Renk_Yesil, Text = Kelimeler.Kaydet, TextColor = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand };

            // Validates before closing. An index below 0 means no brand; index 0 is the "Kein
            // Marke" placeholder from MarkalariDoldur and needs no model or type; any higher index
            // needs both. For example, brand index 3 with no model selected shows the model prompt
            // and re-enables the button.
            btn_Onayla.Clicked += async (s, e) => 
            {
                btn_Onayla.IsEnabled = false;

                if (AracMarka.SelectedIndex < 0)
                {
                    await DisplayAlert("", Kelimeler.Seciniz_Marka, "OK");
                    btn_Onayla.IsEnabled = true;
                    return;
                }
                if (AracMarka.SelectedIndex > 0)
                {
                    if (AracModel.SelectedIndex < 0)
                    {
                        await DisplayAlert("", Kelimeler.Seciniz_Model, "OK");
                        btn_Onayla.IsEnabled = true;
                        return;
                    }
                    if (AracTipleri.SelectedIndex < 0)
                    {
                        await DisplayAlert("", Kelimeler.Seciniz_Tip, "OK");
                        btn_Onayla.IsEnabled = true;
                        return;
                    }
                }

                // HSN and TSN are checked only when both are filled. If one is filled and the
                // other empty, this check passes and the pair is simply left out of the summary.
                if (!string.IsNullOrEmpty(E_HSN.Text) && !string.IsNullOrEmpty(E_TSN.Text))
                {
                    if (E_HSN.Text.Length != 4)
                    {
                        await DisplayAlert("", Kelimeler.HSNenaz4, "OK");
                        btn_Onayla.IsEnabled = true;
                        return;
                    }
                    if (E_TSN.Text.Length != 3)
                    {
                        await DisplayAlert("", Kelimeler.TSNenaz3, "OK");
                        btn_Onayla.IsEnabled = true;
                        return;
                    }
                }

                // Builds the multi-line summary: brand, then model and type when non-empty, then
                // "HSN/TSN" when both are set. Convert.ToString returns an empty string for a null
                // SelectedItem, so an unselected model skips its line.
                string Marka = Convert.ToString(AracMarka.SelectedItem);
                string Model = Convert.ToString(AracModel.SelectedItem);
                string Tipi = Convert.ToString(AracTipleri.SelectedItem);
                lbl_Fahrzeug.Text = Marka;
                if(Model!="")
                {
                    lbl_Fahrzeug.Text = lbl_Fahrzeug.Text +"\n"+ Model;
                }
                if (Tipi != "")
                {
                    lbl_Fahrzeug.Text = lbl_Fahrzeug.Text + "\n" + Tipi;
                }
                if (!string.IsNullOrEmpty(E_HSN.Text) && !string.IsNullOrEmpty(E_TSN.Text))
                {
                    lbl_Fahrzeug.Text = lbl_Fahrzeug.Text + "\n" + E_HSN.Text + "/" + E_TSN.Text;
                }
                // The popup is popped before the task completes, so code awaiting the result runs
                // after the popup has closed.
                await Navigation.PopPopupAsync();
                tcs.SetResult("Tamam");
            };

            btn_Vazgec.Clicked += async (s, e) => 
            {
                btn_Vazgec.IsEnabled = false;
                await Navigation.PopPopupAsync();
                // Cancel completes the task with null and leaves lbl_Fahrzeug and the picker
                // selections as they were.
                tcs.SetResult(null);
            };

            Label lbOder = new Label { Text = "────── oder ──────", HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Gray };
            Label lb1 = new Label { Text = "Marke", VerticalOptions = LayoutOptions.Center };
            Label lb2 = new Label { Text = "Modell", VerticalOptions = LayoutOptions.Center };
            Label lb3 = new Label { Text = "Typ", VerticalOptions = LayoutOptions.Center };

            // Four columns: labels in column 0 and each picker spanning columns 1 to 3. HSN and
            // TSN share a row at two columns each.
            grid.Children.Add(lb1, 0, 0);
            grid.Children.Add(AracMarka, 1, 0);
            Grid.SetColumnSpan(AracMarka , 3);

            grid.Children.Add(lb2, 0, 1);
            grid.Children.Add(AracModel, 1, 1);
            Grid.SetColumnSpan(AracModel, 3);

            grid.Children.Add(lb3, 0, 2);
            grid.Children.Add(AracTipleri, 1, 2);
            Grid.SetColumnSpan(AracTipleri, 3);

            grid.Children.Add(lbOder, 0, 3);
            Grid.SetColumnSpan(lbOder, 4);

            grid.Children.Add(E_HSN, 0, 4);
            Grid.SetColumnSpan(E_HSN, 2);
            grid.Children.Add(E_TSN, 2, 4);
            Grid.SetColumnSpan(E_TSN, 2);

            grid.Children.Add(btn_Vazgec, 0, 5);
            Grid.SetColumnSpan(btn_Vazgec, 2);
            grid.Children.Add(btn_Onayla, 2, 5);
            Grid.SetColumnSpan(btn_Onayla, 2);

            view.Children.Add(new Label { Text = "Fahrzeug wählen!", Margin = new Thickness(10, 10, 10, 5), TextColor = Color.Black, FontAttributes = FontAttributes.Bold });
            view.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromRgb(125, 125, 125) });
            view.Children.Add(grid);

            var pp = new PopupPage
            {
                Content = view, Padding = new Thickness(10, 0, 10, 0)
            };

            navigation.PushPopupAsync(pp);
             return tcs.Task;
        }


        /// <summary>
        /// Reloads the models for the selected brand. A negative index, meaning nothing is
        /// selected, is ignored.
        /// </summary>
        private void AracMarka_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AracMarka.SelectedIndex >= 0)
            {
                string Gelen = Convert.ToString(AracMarka.SelectedItem);
                ModelleriDoldur(Gelen);
            }
        }

        /// <summary>
        /// Reloads the types for the current brand and model pair.
        /// </summary>
        private void AracModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AracModel.SelectedIndex >= 0)
            {
                string GelenMarka = Convert.ToString(AracMarka.SelectedItem);
                string GelenModel = Convert.ToString(AracModel.SelectedItem);
                TipleriDoldur(GelenMarka, GelenModel);
            }
        }

        /// <summary>
        /// Once brand, model and type are all chosen, asks AracMarkalari for the matching HSN/TSN
        /// string and writes it into the entries. Null, "NO" and "NOK" leave the entries unchanged.
        /// The value is split by position: characters 0–3 become HSN and 5–7 become TSN, so
        /// "1234-567" gives "1234" and "567".
        /// </summary>
        private void AracTipleri_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AracTipleri.SelectedIndex > -1)
            {
                string GelenMarka = Convert.ToString(AracMarka.SelectedItem);
                string GelenModel = Convert.ToString(AracModel.SelectedItem);
                string Gelen = Convert.ToString(AracTipleri.SelectedItem);

                string HSNTSN = AracMarkalari.HSNTSNiGetir(GelenMarka, GelenModel, Gelen);
                if (HSNTSN != null)
                {
                    if (HSNTSN != "NO" && HSNTSN != "NOK")
                    {
                        // The text handlers are detached while writing. Otherwise the first
                        // assignment would run the lookup against the old TSN and could reset the
                        // brand picker to index 0 in the middle of the update.
                        E_HSN.TextChanged -= E_HSNTSN_TextChanged;
                        E_TSN.TextChanged -= E_HSNTSN_TextChanged;
                        E_HSN.Text = HSNTSN.Substring(0, 4);
                        E_TSN.Text = HSNTSN.Substring(5, 3);
                        E_HSN.TextChanged += E_HSNTSN_TextChanged;
                        E_TSN.TextChanged += E_HSNTSN_TextChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Works in the reverse direction. Once HSN has 4 and TSN 3 characters, it looks the
        /// vehicle up and, if found, selects brand, model and type and locks all three pickers.
        /// Otherwise (no match, wrong lengths or a blank entry) it returns the brand to the index 0
        /// placeholder, unlocks only the brand picker and locks model and type.
        /// </summary>
        private void E_HSNTSN_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(E_HSN.Text) && !string.IsNullOrWhiteSpace(E_TSN.Text))
            {
                if (E_HSN.Text.Length == 4 && E_TSN.Text.Length == 3)
                {
                    var sonuc = AracMarkalari.HSNTSNdenAracBul(E_HSN.Text, E_TSN.Text);
                    if (sonuc != null)
                    {
                        // Set in the order brand, model, type. Each assignment fires the handler
                        // that fills the next picker, and the later SelectedItem assignments rely
                        // on those lists being filled by then.
                        AracMarka.SelectedItem = sonuc.Marka;
                        AracModel.SelectedItem = sonuc.Model;
                        AracTipleri.SelectedItem = sonuc.Tip;
                        AracMarka.IsEnabled = false;
                        AracModel.IsEnabled = false;
                        AracTipleri.IsEnabled = false;
                    }
                    else
                    {
                        // Setting index 0 can fire AracMarka_SelectedIndexChanged, whose
                        // ModelleriDoldur enables the model picker. Disabling model and type
                        // afterwards keeps them locked.
                        AracMarka.SelectedIndex = 0;
                        AracMarka.IsEnabled = true;
                        AracModel.IsEnabled = false;
                        AracTipleri.IsEnabled = false;
                    }
                }
                else
                {
                    AracMarka.SelectedIndex = 0;
                    AracMarka.IsEnabled = true;
                    AracModel.IsEnabled = false;
                    AracTipleri.IsEnabled = false;
                }
            }
            else
            {
                AracMarka.SelectedIndex = 0;
                AracMarka.IsEnabled = true;
                AracModel.IsEnabled = false;
                AracTipleri.IsEnabled = false;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL string literal, and
        /// passes null through as null. For example, O'Neil becomes O''Neil.
        /// </summary>
        static string SqlDegeri(string deger)
        {
            return deger == null ? null : deger.Replace("'", "''");
        }

        /// <summary>
        /// Submits the listing. It validates the form in order and stops at the first failure with
        /// an alert, then inserts the row, uploads the photos and stores their names. The loading
        /// screen opens only after validation and is closed in each outcome branch below.
        /// </summary>
        async void Ilerle_Clicked(object sender, EventArgs e)
        {
            // The title must be 10 to 100 characters. A 9-character title is rejected here and a
            // 101-character one by the next check.
            if (string.IsNullOrWhiteSpace(IlanBasligi.Text) || string.IsNullOrEmpty(IlanBasligi.Text) || IlanBasligi.Text.Length < 10)
            {
                await DisplayAlert("", Kelimeler.BaslikEnaz10, "OK");
                return;
            }
            if (IlanBasligi.Text.Length > 100)
            {
                await DisplayAlert("", Kelimeler.BaslikEnfazla100, "OK");
                return;
            }
            // The price only has to be non-blank. Its format is not checked beyond the later
            // normalisation.
            if (string.IsNullOrWhiteSpace(IlanFiyati.Text) || string.IsNullOrEmpty(IlanFiyati.Text))
            {
                await DisplayAlert("", Kelimeler.Seciniz_Fiyat, "OK");
                return;
            }
            // Both category levels must be selected, and the sub-category list is only filled
            // after a top-level group is picked.
            if (UrunUstGrup.SelectedIndex < 0 || UrunAltGrup.SelectedIndex < 0)
            {
                await DisplayAlert("", Kelimeler.Seciniz_Kategori, "OK");
                return;
            }
            // These read the hidden condition pickers that seg2 and seg3 keep in sync.
            if (string.IsNullOrWhiteSpace(Convert.ToString(UrunDurumu.SelectedItem)) || string.IsNullOrEmpty(Convert.ToString(UrunDurumu.SelectedItem)))
            {
                await DisplayAlert("", Kelimeler.Seciniz_UrunDurumu, "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(Convert.ToString(UretimDurumu.SelectedItem)) || string.IsNullOrEmpty(Convert.ToString(UretimDurumu.SelectedItem)))
            {
                await DisplayAlert("", Kelimeler.Seciniz_UrunDurumu, "OK");
                return;
            }
  

            string _Teilenummer = Teilenummer.Text;
            string _HSN = E_HSN.Text;
            string _TSN = E_TSN.Text;

            // The part must be identifiable by at least one of: a part number, a real brand (index
            // 1 or higher, since 0 is the placeholder), or both HSN and TSN. The listing is
            // rejected only when all three are missing.
            if (string.IsNullOrEmpty(_Teilenummer) || string.IsNullOrWhiteSpace(_Teilenummer))
            {
                if (AracMarka.SelectedIndex < 1)
                {
                    if ((string.IsNullOrEmpty(_HSN) || string.IsNullOrWhiteSpace(_HSN)) || (string.IsNullOrEmpty(_TSN) || string.IsNullOrWhiteSpace(_TSN)))
                    {
                        await DisplayAlert("", Kelimeler.Seciniz_TeilMarkeHSNTSNBirini, "OK");
                        return;
                    }
                }
            }

            // Length checks apply only to filled entries. Because the entries have MaxLength 4 and
            // 3, passing these checks means exactly 4 and exactly 3 characters.
            if (!string.IsNullOrEmpty(_HSN) && !string.IsNullOrWhiteSpace(_HSN))
            {
                if (_HSN.Length < 4)
                {
                    await DisplayAlert("", Kelimeler.HSNenaz4, "OK");
                    return;
                }
            }

            if (!string.IsNullOrEmpty(_TSN) && !string.IsNullOrWhiteSpace(_TSN))
            {
                if (_TSN.Length < 3)
                {
                    await DisplayAlert("", Kelimeler.TSNenaz3, "OK");
                    return;
                }
            }

            // A real brand requires a model; only the model is checked at this point.
            if(AracMarka.SelectedIndex>0)
            {
                if (AracModel.SelectedIndex < 0)
                {
                    await DisplayAlert("", Kelimeler.Seciniz_AracModel, "OK");
                    return;
                }
            }

            // Normalises the price by turning commas and hyphens into dots, so "12,50" becomes
            // "12.50" and "5-" becomes "5.". The text is otherwise sent as typed.
            string Fiyat = "";
            Fiyat = IlanFiyati.Text;

            try
            {
                Fiyat = IlanFiyati.Text.Replace(",", ".").Replace("-", ".");
            }
            catch
            {
                Fiyat = "0";
            }

            // A negotiable price carries the " VB" suffix in its own field; a fixed price sends an
            // empty string.
            string FiyatVB = "";
            if(cbVB.IsToggled)
            {
                FiyatVB = " VB";
            }

                // Collects every value sent with the listing. Picker values go through
                // Convert.ToString, so an unselected picker contributes an empty string.
                ModelObject_Urunler ModelObject_Yeni = new ModelObject_Urunler
                {
                    Baslik = IlanBasligi.Text,
                    Metin = IlanAciklamasi.Text,

                    Fiyat = Fiyat,
                    FiyatVB = FiyatVB,

                    UrunGrup1 = Convert.ToString(UrunUstGrup.SelectedItem),
                    UrunGrup2 = Convert.ToString(UrunAltGrup.SelectedItem),
                    UrunMarka = UrunMarka.Text,
                    Teilenummer = Teilenummer.Text,

                    UrunDurumu = Convert.ToString(UrunDurumu.SelectedItem),
                    UretimDurumu = Convert.ToString(UretimDurumu.SelectedItem),



                    AracMarka = Convert.ToString(AracMarka.SelectedItem),
                    AracModel = Convert.ToString(AracModel.SelectedItem),
                    AracTip = Convert.ToString(AracTipleri.SelectedItem),
                    HSN = E_HSN.Text,
                    TSN = E_TSN.Text,

                    KaydedenId = App.Global_KullaniciId,
                    AdSoyad = AdSoyad, Tel = Tel, TelGozuksunMu = TelGozuksunMu, Sehir = Sehir, Ilce = Ilce, Adres = Adres, PostaKodu = PostaKodu, Lat = Lat, Lng = Lng
                };

            // Submission needs at least one photo in any slot. Slots may be filled out of order,
            // for example only slot 3.
            bool Resim1KontrolVarMi = false, Resim2KontrolVarMi = false, Resim3KontrolVarMi = false, Resim4KontrolVarMi = false, Resim5KontrolVarMi = false;
            if(Resim1Byte!=null)
            {
                Resim1KontrolVarMi = true;
            }
            if (Resim2Byte != null)
            {
                Resim2KontrolVarMi = true;
            }
            if (Resim3Byte != null)
            {
                Resim3KontrolVarMi = true;
            }
            if (Resim4Byte != null)
            {
                Resim4KontrolVarMi = true;
            }
            if (Resim5Byte != null)
            {
                Resim5KontrolVarMi = true;
            }

            if (Resim1KontrolVarMi == false && Resim2KontrolVarMi == false && Resim3KontrolVarMi == false && Resim4KontrolVarMi == false && Resim5KontrolVarMi == false)
            {
                await DisplayAlert("", Kelimeler.FotografEkleyin, "OK");
                return;
            }

            LoadingEkrani.Ac();
            // Inserts the row and reads back the new KayitId through the OUTPUT clause. The 24
            // values bind in order to @p0–@p23, KaydedenId is written into the command text, and
            // KayitTarihi, YayindaMi and Goruntuleme are set in SQL. A returned 0 is treated as
            // failure.
            int IlanId = DependencyService.Get<WebServisimiz>().ExecScalar_Cmdint("INSERT INTO tIlanlar (Baslik, Metin, Fiyat, FiyatVB, HSN, TSN, AracMarka, AracModel, AracTip, UrunGrup1, UrunGrup2, UrunMarka, UrunDurumu, UretimDurumu, Teilenummer, AdSoyad, Sehir, Ilce, Adres, PostaKodu, Tel, TelGozuksunMu, Lat, Lng, KaydedenId, KayitTarihi, YayindaMi, Goruntuleme) output inserted.KayitId" +
                                                                                                                " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, '" + ModelObject_Yeni.KaydedenId + "', sysdatetime(), 'Evet', 0)",
                                                                                                                ModelObject_Yeni.Baslik, ModelObject_Yeni.Metin, ModelObject_Yeni.Fiyat, ModelObject_Yeni.FiyatVB, ModelObject_Yeni.HSN, ModelObject_Yeni.TSN, ModelObject_Yeni.AracMarka, ModelObject_Yeni.AracModel, ModelObject_Yeni.AracTip, ModelObject_Yeni.UrunGrup1, ModelObject_Yeni.UrunGrup2, ModelObject_Yeni.UrunMarka, ModelObject_Yeni.UrunDurumu, ModelObject_Yeni.UretimDurumu, ModelObject_Yeni.Teilenummer, ModelObject_Yeni.AdSoyad, ModelObject_Yeni.Sehir, ModelObject_Yeni.Ilce, ModelObject_Yeni.Adres, ModelObject_Yeni.PostaKodu, ModelObject_Yeni.Tel, ModelObject_Yeni.TelGozuksunMu, ModelObject_Yeni.Lat, ModelObject_Yeni.Lng);
            if (IlanId != 0)
            {
                // One timestamp, down to milliseconds, is shared by all the names in this
                // submission. A name looks like IlanId_slot_timestamp, for example 57_2_ followed
                // by the 17-digit yyyyMMddHHmmssfff value.
                string Tarih = DateTime.Now.ToString("yyyyMMddHHmmssfff");

                string Resim1DosyaAdi = "";
                string Resim2DosyaAdi = "";
                string Resim3DosyaAdi = "";
                string Resim4DosyaAdi = "";
                string Resim5DosyaAdi = "";
                // Slots upload one after another in slot order. On the first failed upload the new
                // row is deleted and the method stops.
                if (Resim1KontrolVarMi == true)
                {
                    Resim1DosyaAdi = IlanId + "_1_" + Tarih;
                    if (!await ResmiFirebaseUploadEt(Resim1Byte, "Ilan", Resim1DosyaAdi))
                    {
                        LoadingEkrani.Kapat();
                        DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KayitId = '" + IlanId + "'");
                        await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        return;
                    }
                }
                if (Resim2KontrolVarMi == true)
                {
                    Resim2DosyaAdi = IlanId + "_2_" + Tarih;
                    if (!await ResmiFirebaseUploadEt(Resim2Byte, "Ilan", Resim2DosyaAdi))
                    {
                        LoadingEkrani.Kapat();
                        DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KayitId = '" + IlanId + "'");
                        await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        return;
                    }
                }
                if(Resim3KontrolVarMi == true)
                {
                    Resim3DosyaAdi = IlanId + "_3_" + Tarih;
                    if (!await ResmiFirebaseUploadEt(Resim3Byte, "Ilan", Resim3DosyaAdi))
                    {
                        LoadingEkrani.Kapat();
                        DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KayitId = '" + IlanId + "'");
                        await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        return;
                    }
                }
                if (Resim4KontrolVarMi == true)
                {
                    Resim4DosyaAdi = IlanId + "_4_" + Tarih;
                    if (!await ResmiFirebaseUploadEt(Resim4Byte, "Ilan", Resim4DosyaAdi))
                    {
                        LoadingEkrani.Kapat();
                        DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KayitId = '" + IlanId + "'");
                        await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        return;
                    }
                }
                if (Resim5KontrolVarMi == true)
                {
                    Resim5DosyaAdi = IlanId + "_5_" + Tarih;
                    if (!await ResmiFirebaseUploadEt(Resim5Byte, "Ilan", Resim5DosyaAdi))
                    {
                        LoadingEkrani.Kapat();
                        DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KayitId = '" + IlanId + "'");
                        await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        return;
                    }
                }


                // Stores the five names in Resim1–Resim5, with an empty string for each empty
                // slot. The save counts as successful only when the call returns exactly
                // "Başarılı"; any other value deletes the row. On success the app returns to the
                // root page.
                if (DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tIlanlar SET Resim1 = '" + Resim1DosyaAdi + "', Resim2 = '" + Resim2DosyaAdi + "', Resim3 = '" + Resim3DosyaAdi + "', Resim4 = '" + Resim4DosyaAdi + "', Resim5 = '" + Resim5DosyaAdi + "' WHERE KayitId = '" + IlanId + "'") == "Başarılı")
                {
                    LoadingEkrani.Kapat();
                    await DisplayAlert("", Kelimeler.IlanKaydedildi, "OK");
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    LoadingEkrani.Kapat();
                    await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                    DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE tIlanlar WHERE KayitId = '" + IlanId + "'");
                }
            }
            else
            {
                // A zero id means the insert failed, so nothing was uploaded and there is no row
                // to delete.
                LoadingEkrani.Kapat();
                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
            }

        }

        /// <summary>
        /// Resets the shared vehicle pickers and loads the brand list. Setting ItemsSource to null
        /// first detaches the old list. "Kein Marke" is inserted at index 0 of the shared Classlar
        /// list itself; the Contains check stops it from being inserted again when later pages are
        /// created. Selecting index 0 then fires the brand handler.
        /// </summary>
        void MarkalariDoldur()
        {
            AracMarka.ItemsSource = null;
            AracModel.Items.Clear();
            AracModel.IsEnabled = false;
            AracTipleri.Items.Clear();
            AracTipleri.IsEnabled = false;

            ObservableCollection<string> _MarkaList_string = Classlar._MarkaList_string;
            if (!_MarkaList_string.Contains("Kein Marke"))
            {
                _MarkaList_string.Insert(0, "Kein Marke");
            }

            AracMarka.ItemsSource = _MarkaList_string;
            AracMarka.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears model and type, fills the models for the brand through AracMarkalari, then
        /// enables the model picker. The type picker stays disabled until a model is chosen.
        /// </summary>
        void ModelleriDoldur(string GelenMarka)
        {
            AracModel.IsEnabled = false;
            AracModel.Items.Clear();
            AracTipleri.Items.Clear();
            AracTipleri.IsEnabled = false;

            AracMarkalari.ModelleriGetirPickere(GelenMarka, AracModel);
            AracModel.IsEnabled = true;
        }

        /// <summary>
        /// Same pattern one level down: clear the types, fill them for the brand and model pair,
        /// then enable the picker.
        /// </summary>
        void TipleriDoldur(string GelenMarka, string GelenModel)
        {
            AracTipleri.IsEnabled = false;
            AracTipleri.Items.Clear();
            AracMarkalari.TipleriGetirPickere(GelenMarka, GelenModel, AracTipleri);
            AracTipleri.IsEnabled = true;
        }

        /// <summary>
        /// Binds the shared top-level group list from Classlar directly as the items source.
        /// </summary>
        void UrunGruplariDoldur()
        {
            UrunUstGrup.Items.Clear();
            UrunUstGrup.ItemsSource = Classlar._UrunGruplari1List_string;
        }

        /// <summary>
        /// Fetches the sub-groups for the chosen group name, quoted through SqlDegeri. The returned
        /// array holds the row count at index 0 and the names after it, so ["3","A","B","C"] adds
        /// A, B and C. The picker is disabled while loading.
        /// </summary>
        void UrunAltGruplariDoldur(string GelenGrup1)
        {
            UrunAltGrup.IsEnabled = false;
            UrunAltGrup.Items.Clear();

            string SorguStr = "SELECT Grup2 FROM tUrunGruplari WHERE Grup1 = '" + SqlDegeri(GelenGrup1) + "' ORDER BY Grup2";
            string[] DonenListe = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(SorguStr, "tUrunGruplari");

            // Adet walks the names from index 1 while i counts up to the count stored at index 0.
            int Adet = 1;
            for (int i = 0; i < Convert.ToInt32(DonenListe[0]); i++)
            {
                string Isim = DonenListe[Adet];
                Adet++;

                UrunAltGrup.Items.Add(Isim);
            }

            UrunAltGrup.IsEnabled = true;
        }

        /// <summary>
        /// Offers actions for the slot in SecilenResim. An empty slot gets take-photo or
        /// pick-from-gallery; a filled slot gets delete (after a yes/no confirmation) or view.
        /// </summary>
        async void ResimTap(Image Img_Resim)
        {
            byte[] GelenByte = null;

            if (SecilenResim == 1)
            {
                GelenByte = Resim1Byte;
            }
            else if (SecilenResim == 2)
            {
                GelenByte = Resim2Byte;
            }
            else if (SecilenResim == 3)
            {
                GelenByte = Resim3Byte;
            }
            else if (SecilenResim == 4)
            {
                GelenByte = Resim4Byte;
            }
            else if (SecilenResim == 5)
            {
                GelenByte = Resim5Byte;
            }

            // The camera and gallery choices only appear on the empty-slot sheet, so the branches
            // at the end run only for an empty slot.
            string Sonuc;
            if (GelenByte == null)
            {
                Sonuc = await DisplayActionSheet("", Kelimeler.Vazgec, null, Kelimeler.FotografCek, Kelimeler.GaleridenSec);
            }
            else
            {
                Sonuc = await DisplayActionSheet("", Kelimeler.Vazgec, null, Kelimeler.ResimSil, Kelimeler.Goruntule);
                // Deleting sets the slot's bytes to null and restores the placeholder image.
                // Declining leaves the slot untouched.
                if (Sonuc == Kelimeler.ResimSil)
                {
                    var KeyCevap = await DisplayAlert("", Kelimeler.ResimSil, "Ja", "Nein");
                    if (KeyCevap)
                    {
                        if (SecilenResim == 1)
                        {
                            Resim1Byte = null;
                            Img_Resim1.Source = "FotoSec.png";
                        }
                        else if (SecilenResim == 2)
                        {
                            Resim2Byte = null;
                            Img_Resim2.Source = "FotoSec.png";
                        }
                        else if (SecilenResim == 3)
                        {
                            Resim3Byte = null;
                            Img_Resim3.Source = "FotoSec.png";
                        }
                        else if (SecilenResim == 4)
                        {
                            Resim4Byte = null;
                            Img_Resim4.Source = "FotoSec.png";
                        }
                        else if (SecilenResim == 5)
                        {
                            Resim5Byte = null;
                            Img_Resim5.Source = "FotoSec.png";
                        }
                    }
                }
                else if (Sonuc == Kelimeler.Goruntule)
                {
                    // Viewing pushes a page that receives the slot's current bytes.
                    await Navigation.PushAsync(new ResimGoruntule_Byte(GelenByte));
                }
            }

            // Starts camera capture for the slot's image view. The capture runs asynchronously,
            // and this method does not wait for it.
            if (Sonuc == Kelimeler.FotografCek)
            {
                if (SecilenResim == 1)
                {
                    FotografCek(Img_Resim1);
                }
                else if (SecilenResim == 2)
                {
                    FotografCek(Img_Resim2);
                }
                else if (SecilenResim == 3)
                {
                    FotografCek(Img_Resim3);
                }
                else if (SecilenResim == 4)
                {
                    FotografCek(Img_Resim4);
                }
                else if (SecilenResim == 5)
                {
                    FotografCek(Img_Resim5);
                }

            }
            else if (Sonuc == Kelimeler.GaleridenSec)
            {
                if (SecilenResim == 1)
                {
                    GaleridenSec(Img_Resim1);
                }
                else if (SecilenResim == 2)
                {
                    GaleridenSec(Img_Resim2);
                }
                else if (SecilenResim == 3)
                {
                    GaleridenSec(Img_Resim3);
                }
                else if (SecilenResim == 4)
                {
                    GaleridenSec(Img_Resim4);
                }
                else if (SecilenResim == 5)
                {
                    GaleridenSec(Img_Resim5);
                }


            }
        }

        /// <summary>
        /// Picks a photo on the main thread, copies it into memory and resizes it through
        /// DS_ResimResize with 1280. The result goes into the slot named by SecilenResim when the
        /// pick completes. A null resize result clears the slot's bytes but leaves the preview
        /// unchanged, and any exception shows an error alert.
        /// </summary>
        void GaleridenSec(Image Img_Resim)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("", Kelimeler.FotografIzniVer, "OK");
                        return;
                    }

                    // A null file means the user cancelled, and nothing changes.
                    var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions { PhotoSize = Plugin.Media.Abstractions.PhotoSize.Large, CompressionQuality = 92 });
                    if (file != null)
                    {
                        await Task.Delay(200);

                        // The file stream is fully copied and disposed before resizing, so only
                        // the in-memory bytes are used afterwards.
                        MemoryStream memoryStream = new MemoryStream();
                        using (file)
                        using (Stream dosyaAkisi = file.GetStream())
                        {
                            await dosyaAkisi.CopyToAsync(memoryStream);
                        }

                        // Resizing happens before the bytes are stored, so the file uploaded later
                        // is the resized image.
                        byte[] ResimByteArrayi = DependencyService.Get<DS_ResimResize>().ResizeImage(memoryStream.ToArray(), 1280);
                        if (SecilenResim == 1)
                        {
                            Resim1Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 2)
                        {
                            Resim2Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 3)
                        {
                            Resim3Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 4)
                        {
                            Resim4Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 5)
                        {
                            Resim5Byte = ResimByteArrayi;
                        }

                        if (ResimByteArrayi != null)
                        {
                            // The factory builds a fresh stream over the same bytes each time the
                            // image needs to load.
                            Img_Resim.Source = ImageSource.FromStream(() => new MemoryStream(ResimByteArrayi));
                        }
                    }
                }
                catch
                {
                    await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                }
            });
        }

        /// <summary>
        /// Same flow as GaleridenSec but from the camera. Initialize is awaited first, and a
        /// missing or unsupported camera shows an alert and stops. The captured photo is not saved
        /// to the album.
        /// </summary>
        void FotografCek(Image Img_Resim)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await Plugin.Media.CrossMedia.Current.Initialize();
                    if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await DisplayAlert("", Kelimeler.KameraBulunamadi, "OK");
                        return;
                    }

                    var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                    {
                        Directory = "RendaRen",
                        Name = "Resim.jpg",
                        SaveToAlbum = false,
                        CompressionQuality = 92,
                    });

                    if (file != null)
                    {
                        await Task.Delay(200);

                        MemoryStream memoryStream = new MemoryStream();
                        using (file)
                        using (Stream dosyaAkisi = file.GetStream())
                        {
                            await dosyaAkisi.CopyToAsync(memoryStream);
                        }

                        byte[] ResimByteArrayi = DependencyService.Get<DS_ResimResize>().ResizeImage(memoryStream.ToArray(), 1280);
                        if (SecilenResim == 1)
                        {
                            Resim1Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 2)
                        {
                            Resim2Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 3)
                        {
                            Resim3Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 4)
                        {
                            Resim4Byte = ResimByteArrayi;
                        }
                        else if (SecilenResim == 5)
                        {
                            Resim5Byte = ResimByteArrayi;
                        }

                        if (ResimByteArrayi != null)
                        {
                            Img_Resim.Source = ImageSource.FromStream(() => new MemoryStream(ResimByteArrayi));
                        }
                    }
                }
                catch (Exception)
                {
                    await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                    return;
                }
            });
        }

        /// <summary>
        /// Uploads the bytes to Firebase storage at KlasorAdi/DosyaAdi and returns true. Any
        /// exception returns false, which the caller treats as a failed upload and answers by
        /// deleting the listing row.
        /// </summary>
        public async Task<bool> ResmiFirebaseUploadEt(byte[] Byte, string KlasorAdi, string DosyaAdi)
        {
            try
            {
                MemoryStream ms = new MemoryStream(Byte);
                await new FireBaseBizimPCL("YOUR_FIREBASE_STORAGE_BUCKET", null).Child(KlasorAdi).Child(DosyaAdi).PutAsync(ms);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Photo card: a grid with a fixed 90-unit row and 1-unit padding on a grey background, so
        /// the grey shows as a thin frame around the white View_Resim that holds the image.
        /// </summary>
        public class CardimizResim : ContentView
        {
            public CardimizResim(Image Img_Resim)
            {
                Grid Grid_Alti = new Grid
                {
                    Padding = 1,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(90, GridUnitType.Absolute) },
                    }
                };
                Grid_Alti.Children.Add(new View_Resim(Img_Resim), 0, 0);
                Content = Grid_Alti;
            }
        }
        /// <summary>
        /// White container that hosts the given image. Because that Image is the page's own field,
        /// changing its Source updates the card.
        /// </summary>
        public class View_Resim : ContentView
        {
            public View_Resim(Image Img_Resim)
            {
                BackgroundColor = Color.White;
                Padding = 0;
                Content = Img_Resim;
            }
        }

    }
}
