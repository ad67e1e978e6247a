/*
 * Edits an existing ad. The constructor copies the given ModelObject_Urunler into entries,
 * pickers, segmented controls and five photo slots. Ilerle_Clicked checks the form and writes it
 * back with one parameterized UPDATE. If any photo slot changed, it then uploads the new photos,
 * stores their names with a second UPDATE and deletes the replaced files. The brand, model and
 * type pickers and the HSN/TSN entries are static and shared by every instance, so each new page
 * detaches the previous page's handlers before attaching its own; picker selections cascade from
 * brand to model to type. The static contact fields are read only when saving, so whatever they
 * hold at that moment is written to the record.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.IO;
using TabbedPage = Xamarin.Forms.TabbedPage;
using System.Collections.ObjectModel;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace RendaRen
{
    /// <summary>
    /// Page for one ad under edit. Its instance state is the form controls, the photo-slot buffers
    /// and flags, and G_SeciliIlan, which keeps the ad's values as they were loaded so selections
    /// can be restored and replaced photo files can be found again.
    /// </summary>
    public class Ilan_IlanDuzenle : ContentPage
    {
        /// <summary>
        /// Main form layout. The constructor replaces this instance with a new padded Grid, and
        /// that Grid becomes the content of the page's ScrollView.
        /// </summary>
        Grid gridimiz = new Grid();

        /// <summary>
        /// Title entry. A TextChanged handler in the constructor upper-cases every edit, so the
        /// saved title is always upper case; the save accepts only 10 to 100 characters.
        /// </summary>
        Entry IlanBasligi = new Entry { Placeholder = "Titel *", Keyboard = Keyboard.Chat, FontSize = 14 };
        EditorOzel IlanAciklamasi = new EditorOzel { Placeholder = "Beschreibung *", Keyboard = Keyboard.Chat, HeightRequest = 100, FontSize = 14 };
        /// <summary>
        /// Price text as typed. The save rejects it only when blank, then turns commas and dashes
        /// into dots, so "12,50" is stored as "12.50".
        /// </summary>
        Entry IlanFiyati = new Entry { Placeholder = "0", Keyboard = Keyboard.Numeric, HorizontalTextAlignment = TextAlignment.End, FontSize = 14 };
        /// <summary>
        /// Switch that is never placed on screen. It holds the negotiable-price state for the save:
        /// when it is toggled FiyatVB is written as " VB", otherwise as an empty string. segmented0
        /// and the constructor keep it in step with the visible control.
        /// </summary>
        Switch cbVB = new Switch { IsToggled = false };
        Label lbVB = new Label { Text = " Festpreis", FontSize = 14, VerticalOptions = LayoutOptions.Center };
        /// <summary>
        /// Parent category picker. Selecting an item triggers UrunAltGruplariDoldur, which reloads
        /// UrunAltGrup from the database; the save needs a selection in both pickers.
        /// </summary>
        Picker UrunUstGrup = new Picker { Title = "Bitte wählen!", FontSize = 14 };
        Picker UrunAltGrup = new Picker { Title = "Bitte wählen!", FontSize = 14 };
        Entry UrunMarka = new Entry { Placeholder = "Produkt Marke", Keyboard = Keyboard.Chat, FontSize = 14 };
        Entry Teilenummer = new Entry { Placeholder = "Teilenummer", Keyboard = Keyboard.Chat, FontSize = 14 };
        /// <summary>
        /// Holds "Neu" at index 0 and "Gebraucht" at index 1. segmented1 sets this picker's index,
        /// and the save reads its SelectedItem; it is not shown on the page.
        /// </summary>
        Picker UrunDurumu = new Picker { Title = "Bitte wählen!", FontSize = 14 };

        /// <summary>
        /// These pickers are static, so every page instance and the vehicle popup work on the same
        /// controls. AcikSayfa records which page's handlers are currently attached, so only the
        /// newest page reacts to changes.
        /// </summary>
        public static Picker AracMarka = new Picker { Title = "Bitte wählen!", FontSize = 14 };
        public static Picker AracModel = new Picker { Title = "Bitte wählen!", FontSize = 14 };
        public static Picker AracTipleri = new Picker { Title = "Bitte wählen!", FontSize = 14 };
        /// <summary>
        /// MaxLength caps the codes at 4 and 3 characters. The lookup in E_HSNTSN_TextChanged runs
        /// only at exactly those lengths, and the save rejects shorter non-blank codes.
        /// </summary>
        public static Entry E_HSN = new Entry { Placeholder = "HSN (zu 2 oder zu 2.1)", Keyboard = Keyboard.Chat, FontSize = 14, MaxLength = 4 };
        public static Entry E_TSN = new Entry { Placeholder = "TSN (zu 3 oder zu 2.2)", Keyboard = Keyboard.Chat, FontSize = 14, MaxLength = 3 };

        /// <summary>
        /// Holds "Original" at index 0 and "Zubehör" at index 1; segmented2 sets its index and the
        /// save reads its SelectedItem.
        /// </summary>
        Picker UretimDurumu = new Picker { Title = "Bitte wählen!", FontSize = 14 };

        /// <summary>
        /// Replaced in the constructor by the styled update button that is wired to Ilerle_Clicked.
        /// </summary>
        Button Ilerle = new Button();

        //GALERIDEN SEC - FOTOGRAF CEK KISMI
        public byte[] Resim1Byte;
        /// <summary>
        /// One buffer per photo slot (Resim1Byte to Resim5Byte) holds the resized bytes of a newly
        /// picked photo. Null means either that no new photo was picked or that the slot was
        /// cleared; the matching DegistiMi flag tells these two cases apart at save time.
        /// </summary>
        public byte[] Resim2Byte;
        public byte[] Resim3Byte;
        public byte[] Resim4Byte;
        public byte[] Resim5Byte;
        /// <summary>
        /// Each slot starts with the FotoSec.png placeholder. Throughout the page, a slot whose
        /// Source is still a FileImageSource counts as holding no photo, while picked photos become
        /// stream sources.
        /// </summary>
        Image Img_Resim1 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFill };
        Image Img_Resim2 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFill };
        Image Img_Resim3 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFill };
        Image Img_Resim4 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFill };
        Image Img_Resim5 = new Image { Source = "FotoSec.png", HeightRequest = 40, Aspect = Aspect.AspectFill };
        /// <summary>
        /// Set when a slot is filled by camera or gallery, or cleared by delete. Only slots with a
        /// set flag get a new stored name; every other slot keeps the name it was loaded with.
        /// </summary>
        bool Resim1DegistiMi;
        bool Resim2DegistiMi;
        bool Resim3DegistiMi;
        bool Resim4DegistiMi;
        bool Resim5DegistiMi;
        /// <summary>
        /// Number (1 to 5) of the slot last tapped. ResimTap, GaleridenSec and FotografCek read it
        /// to pick which buffer and flag they update.
        /// </summary>
        int SecilenResim;

        /// <summary>
        /// Contact and location data of the ad. They are public static so they can be changed from
        /// outside the instance, and the constructor overwrites whatever an earlier page left in
        /// them.
        /// </summary>
        public static string Sehir = "";
        public static string Ilce = "";
        public static string Adres = "";
        public static string PostaKodu = "";
        public static string AdSoyad = "";
        public static string Tel = "";
        public static string TelGozuksunMu = "Evet";
        public static string Lat = "";
        public static string Lng = "";

        /// <summary>
        /// Static labels; the constructor replaces both with new Label instances. lbl_Fahrzeug is
        /// also rewritten by the popup's save button through the class name.
        /// </summary>
        public static Label lbl_Adres = new Label();
        public static Label lbl_Fahrzeug = new Label();

        Grid GaleriFoto_Grid;
        Frame Frame_Fahrzeug, Frame_Personlich;

        /// <summary>
        /// The ad as it was loaded. Its picker values are reapplied whenever the model, type or
        /// subgroup lists reload, its KayitId addresses both UPDATEs, and its photo names are kept
        /// for unchanged slots and deleted for replaced ones.
        /// </summary>
        ModelObject_Urunler G_SeciliIlan;
        static Ilan_IlanDuzenle AcikSayfa; //handlerlari ortak pickerlarda olan sayfa

        //DUZENLEME KISMI
        public Ilan_IlanDuzenle(ModelObject_Urunler GelenIlan)
        {
            G_SeciliIlan = GelenIlan; //ilan bilgilerini globala at

            // The contact fields are copied into the statics before the form is built, because
            // lbl_Adres and the save both read the statics rather than G_SeciliIlan.
            Sehir = G_SeciliIlan.Sehir;
            Ilce = G_SeciliIlan.Ilce;
            Adres = G_SeciliIlan.Adres;
            PostaKodu = G_SeciliIlan.PostaKodu;
            Lat = G_SeciliIlan.Lat;
            Lng = G_SeciliIlan.Lng;
            AdSoyad = G_SeciliIlan.AdSoyad;
            Tel = G_SeciliIlan.Tel;
            TelGozuksunMu = G_SeciliIlan.TelGozuksunMu;

            // Setting Text inside its own TextChanged handler raises the event again. The second
            // pass produces the same upper-cased text, so the loop stops after one extra call; the
            // try/catch drops any exception from it.
            IlanBasligi.TextChanged += (s, e) => {
                try
                {
                    string Baslik = IlanBasligi.Text;
                    if (!string.IsNullOrEmpty(Baslik))
                    {
                        IlanBasligi.Text = Baslik.ToUpper();
                    }
                }
                catch { }
            };

            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_IlanDuzenle;

            Ilerle = new Button
            {
                BackgroundColor = App.Renk_OfficialKirmizi,
                Text = "Inserat aktualisieren",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                HeightRequest = 40
            };
            // Only the button built just above gets the handler, since the field's first Button
            // instance is already replaced at this point.
            Ilerle.Clicked += Ilerle_Clicked;

            //pickerlar ve HSN/TSN ortak: onceki sayfanin handlerlari cikarilir
            if (AcikSayfa != null)
            {
                // The shared controls would otherwise still call into the previously opened page,
                // so both pages would react to one picker change.
                AracMarka.SelectedIndexChanged -= AcikSayfa.AracMarka_SelectedIndexChanged;
                AracModel.SelectedIndexChanged -= AcikSayfa.AracModel_SelectedIndexChanged;
                AracTipleri.SelectedIndexChanged -= AcikSayfa.AracTipleri_SelectedIndexChanged;
                E_HSN.TextChanged -= AcikSayfa.E_HSNTSN_TextChanged;
                E_TSN.TextChanged -= AcikSayfa.E_HSNTSN_TextChanged;
            }
            AcikSayfa = this;
            // These handlers are attached before MarkalariDoldur runs below, so restoring the
            // saved brand cascades into loading models, restoring the model, loading types and
            // restoring the type.
            AracMarka.SelectedIndexChanged += AracMarka_SelectedIndexChanged;
            AracModel.SelectedIndexChanged += AracModel_SelectedIndexChanged;
            AracTipleri.SelectedIndexChanged += AracTipleri_SelectedIndexChanged;

            // Attached before UrunGruplariDoldur runs, so restoring the saved parent group also
            // loads the subgroup list and restores the saved subgroup.
            UrunUstGrup.SelectedIndexChanged += (s, e) => //Ust grup secilince alt gruplari doldur
            {
                UrunAltGruplariDoldur(Convert.ToString(UrunUstGrup.SelectedItem));
            };

            UrunGruplariDoldur();
            MarkalariDoldur();

            // Item order must match the segment order: segment 0 selects index 0 and segment 1
            // selects index 1.
            UrunDurumu.Items.Add("Neu");
            UrunDurumu.Items.Add("Gebraucht");

            UretimDurumu.Items.Add("Original"); //OEM
            UretimDurumu.Items.Add("Zubehör"); //After Market

            //GALERIDEN SEC - FOTOGRAF CEK KISMI
            #region Resim Kaplari Kismi
            CardimizResim Card_Resim1 = new CardimizResim(Img_Resim1);
            // Each slot flashes to half opacity for 200 ms, records its number in SecilenResim and
            // then calls ResimTap. ResimTap is async void and is not awaited, so the handler
            // returns as soon as the action sheet opens.
            TapGestureRecognizer resimTap1 = new TapGestureRecognizer();
            Card_Resim1.GestureRecognizers.Add(resimTap1);
            resimTap1.Tapped += async (object sender, EventArgs e) =>
            {
                Card_Resim1.Opacity = 0.5;
                await Task.Delay(200);
                Card_Resim1.Opacity = 1;
                SecilenResim = 1;
                ResimTap();
            };

            CardimizResim Card_Resim2 = new CardimizResim(Img_Resim2);
            TapGestureRecognizer resimTap2 = new TapGestureRecognizer();
            Card_Resim2.GestureRecognizers.Add(resimTap2);
            resimTap2.Tapped += async (object sender, EventArgs e) =>
            {
                Card_Resim2.Opacity = 0.5;
                await Task.Delay(200);
                Card_Resim2.Opacity = 1;
                SecilenResim = 2;
                ResimTap();
            };

            CardimizResim Card_Resim3 = new CardimizResim(Img_Resim3);
            TapGestureRecognizer resimTap3 = new TapGestureRecognizer();
            Card_Resim3.GestureRecognizers.Add(resimTap3);
            resimTap3.Tapped += async (object sender, EventArgs e) =>
            {
                Card_Resim3.Opacity = 0.5;
                await Task.Delay(200);
                Card_Resim3.Opacity = 1;
                SecilenResim = 3;
                ResimTap();
            };

            CardimizResim Card_Resim4 = new CardimizResim(Img_Resim4);
            TapGestureRecognizer resimTap4 = new TapGestureRecognizer();
            Card_Resim4.GestureRecognizers.Add(resimTap4);
            resimTap4.Tapped += async (object sender, EventArgs e) =>
            {
                Card_Resim4.Opacity = 0.5;
                await Task.Delay(200);
                Card_Resim4.Opacity = 1;
                SecilenResim = 4;
                ResimTap();
            };

            CardimizResim Card_Resim5 = new CardimizResim(Img_Resim5);
            TapGestureRecognizer resimTap5 = new TapGestureRecognizer();
            Card_Resim5.GestureRecognizers.Add(resimTap5);
            resimTap5.Tapped += async (object sender, EventArgs e) =>
            {
                Card_Resim5.Opacity = 0.5;
                await Task.Delay(200);
                Card_Resim5.Opacity = 1;
                SecilenResim = 5;
                ResimTap();
            };
            //Galeri grid
            GaleriFoto_Grid = new Grid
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
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };
            // Grid columns 0 to 4 hold slots 1 to 5, each taking an equal star share of the width.
            GaleriFoto_Grid.Children.Add(Card_Resim1, 0, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim2, 1, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim3, 2, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim4, 3, 0);
            GaleriFoto_Grid.Children.Add(Card_Resim5, 4, 0);

            //RESIMLERI DOLDUR
            if (!string.IsNullOrEmpty(G_SeciliIlan.Resim1))
            {
                // A stored photo address is StorageAdres + stored name + StorageAdresSon. A slot
                // with an empty name keeps its placeholder and therefore counts as empty.
                Img_Resim1.Source = App.StorageAdres + G_SeciliIlan.Resim1 + App.StorageAdresSon;
            }
            if (!string.IsNullOrEmpty(G_SeciliIlan.Resim2))
            {
                Img_Resim2.Source = App.StorageAdres + G_SeciliIlan.Resim2 + App.StorageAdresSon;
            }
            if (!string.IsNullOrEmpty(G_SeciliIlan.Resim3))
            {
                Img_Resim3.Source = App.StorageAdres + G_SeciliIlan.Resim3 + App.StorageAdresSon;
            }
            if (!string.IsNullOrEmpty(G_SeciliIlan.Resim4))
            {
                Img_Resim4.Source = App.StorageAdres + G_SeciliIlan.Resim4 + App.StorageAdresSon;
            }
            if (!string.IsNullOrEmpty(G_SeciliIlan.Resim5))
            {
                Img_Resim5.Source = App.StorageAdres + G_SeciliIlan.Resim5 + App.StorageAdresSon;
            }
            #endregion
            #region Grid Dizayn

            //gridimiz yapimi 
            gridimiz = new Grid
            {
                Padding = new Thickness(10, 10, 10, 10),
                RowSpacing = 5,
                ColumnSpacing = 5
            };
            // Fourteen auto-height rows; the form below fills rows 0 to 10 through the running
            // index.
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
            // Column 0 is sized to the labels, and columns 1 and 2 split the remaining width
            // equally.
            gridimiz.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            gridimiz.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            gridimiz.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Each row below is added with index++, so inserting a row in the middle shifts every
            // later row down by one without any further edits.
            int index = 0;
            gridimiz.Children.Add(GaleriFoto_Grid, 0, index); Grid.SetColumnSpan(GaleriFoto_Grid, 3);

            index++; gridimiz.Children.Add(IlanBasligi, 0, index); Grid.SetColumnSpan(IlanBasligi, 3);
            index++; gridimiz.Children.Add(IlanAciklamasi, 0, index); Grid.SetColumnSpan(IlanAciklamasi, 3);

            //fiyat - vb alani
            index++; gridimiz.Children.Add(new Label { Text = "Preis - € *", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, index);
            // Two-option price mode: segment 0 is fixed price, segment 1 is negotiable. It only
            // drives cbVB and lbVB; the save reads cbVB.
            var segmented0 = new SegmentedControlumuz.SegmentedControl
            {
                Children ={
                    new SegmentedControlumuz.SegmentedControlOption{Text="Festpreis"},
                    new SegmentedControlumuz.SegmentedControlOption{Text="VB"}
                    },
                TintColor = App.Renk_OfficialKirmizi,
                FontSize = 12
            };
            segmented0.ValueChanged += (s, e) =>
            {
                if ((s as SegmentedControlumuz.SegmentedControl).SelectedSegment == 0)
                {
                    cbVB.IsToggled = false;
                    lbVB.Text = " Festpreis";
                }
                else
                {
                    cbVB.IsToggled = true;
                    lbVB.Text = " VB";
                }
            };
            var segmented1 = new SegmentedControlumuz.SegmentedControl
            {
                Children ={
                    new SegmentedControlumuz.SegmentedControlOption{Text="Neu"},
                    new SegmentedControlumuz.SegmentedControlOption{Text="Gebraucht"}
                    },
                TintColor = App.Renk_OfficialKirmizi,
                FontSize = 12
            };
            // Mirrors the Neu/Gebraucht segment into UrunDurumu, because the save and its check
            // read the picker and not the segment.
            segmented1.ValueChanged += (s, e) =>
            {
                if ((s as SegmentedControlumuz.SegmentedControl).SelectedSegment == 0)
                {
                    UrunDurumu.SelectedIndex = 0;
                }
                else
                {
                    UrunDurumu.SelectedIndex = 1;
                }
            };

            var segmented2 = new SegmentedControlumuz.SegmentedControl
            {
                Children ={
                    new SegmentedControlumuz.SegmentedControlOption{Text="Original"},
                    new SegmentedControlumuz.SegmentedControlOption{Text="Zubehör"}
                    },
                TintColor = App.Renk_OfficialKirmizi,
                FontSize = 12
            };
            // Same mirroring for the production picker: segment 0 selects "Original" and segment 1
            // selects "Zubehör".
            segmented2.ValueChanged += (s, e) =>
            {
                if ((s as SegmentedControlumuz.SegmentedControl).SelectedSegment == 0)
                {
                    UretimDurumu.SelectedIndex = 0;
                }
                else
                {
                    UretimDurumu.SelectedIndex = 1;
                }
            };
            // Price row layout: the label in column 0, the price entry in column 1 and the mode
            // switch in column 2.
            gridimiz.Children.Add(segmented0, 2, index);

            gridimiz.Children.Add(IlanFiyati, 1, index);

            //kategori
            index++; gridimiz.Children.Add(new Label { Text = "Kategorie *", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, index);

            gridimiz.Children.Add(UrunUstGrup, 1, index);
            gridimiz.Children.Add(UrunAltGrup, 2, index);

            //urun durumu - uretim durumu
            index++; gridimiz.Children.Add(new Label { Text = "Status *", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, index);
            gridimiz.Children.Add(segmented1, 1, index);
            gridimiz.Children.Add(segmented2, 2, index);

            //marka
            index++; gridimiz.Children.Add(new Label { Text = "Produkt Marke", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, index);
            gridimiz.Children.Add(UrunMarka, 1, index); Grid.SetColumnSpan(UrunMarka, 2);
            //teilenummer
            index++; gridimiz.Children.Add(new Label { Text = "Teilenummer", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, index);
            gridimiz.Children.Add(Teilenummer, 1, index); Grid.SetColumnSpan(Teilenummer, 2);

            // Red edit button for the vehicle; tapping it runs Command_Fahrzeug, which opens the
            // popup that holds the shared pickers.
            Frame_Fahrzeug = new Frame
            {
                CornerRadius = 10,
                BackgroundColor = App.Renk_OfficialKirmizi,
                BorderColor = App.Renk_OfficialKirmizi,
                Margin = 0,
                Padding = 10,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                Content = new Image { Source = "Beyaz_Duzenle.png", WidthRequest = 20, HeightRequest = 20 }
            };
            Frame_Fahrzeug.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(Command_Fahrzeug) });

            // Summary of the chosen vehicle. The constructor and the popup's save button write it
            // in the same way: brand, then model and type and HSN/TSN, each on its own line and
            // only when present.
            lbl_Fahrzeug = new Label
            {
                Text = "Bitte wählen",
                TextColor = App.Renk_GriKoyuYazi,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 12
            };

            StackLayout Stck_Fahrzeug = new StackLayout
            {
                Padding = 0,
                Margin = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =  {
                    lbl_Fahrzeug,
                    Frame_Fahrzeug
                }
            };
            index++; gridimiz.Children.Add(new Label { Text = "Fahrzeug", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, index);
            gridimiz.Children.Add(Stck_Fahrzeug, 1, index); Grid.SetColumnSpan(Stck_Fahrzeug, 2);

            // Shows the contact summary built near the end of the constructor; the frame next to
            // it opens Tab_IlanVer_Personlich.
            lbl_Adres = new Label { TextColor = App.Renk_GriKoyuYazi, HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = 12 };
            Frame_Personlich = new Frame
            {
                CornerRadius = 10,
                BackgroundColor = App.Renk_OfficialKirmizi,
                BorderColor = App.Renk_OfficialKirmizi,
                Margin = 0,
                Padding = 10,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                Content = new Image { Source = "Beyaz_Duzenle.png", WidthRequest = 20, HeightRequest = 20 }
            };
            Frame_Personlich.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(Command_Personlich) });

            StackLayout Stck_Personlich = new StackLayout
            {
                Padding = 0,
                Margin = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =  {
                    lbl_Adres,
                    Frame_Personlich
                }
            };
            index++; gridimiz.Children.Add(new Label { Text = "Persönliche\nDaten", FontSize = 14, VerticalTextAlignment = TextAlignment.Center }, 0, index);
            gridimiz.Children.Add(Stck_Personlich, 1, index); Grid.SetColumnSpan(Stck_Personlich, 2);

            // Update button spanning all three columns; it runs Ilerle_Clicked.
            index++; gridimiz.Children.Add(Ilerle, 0, index); Grid.SetColumnSpan(Ilerle, 3);

            // The form is wrapped in a ScrollView so that all the rows stay reachable on small
            // screens.
            Content = new ScrollView { Content = gridimiz };
            #endregion

            //gelen ilan bilgilerini doldur
            IlanBasligi.Text = G_SeciliIlan.Baslik;
            // Loading the title text above also runs the uppercase handler, so an ad stored with a
            // lower-case title shows in upper case.
            IlanAciklamasi.Text = G_SeciliIlan.Metin;
            IlanFiyati.Text = G_SeciliIlan.Fiyat;

            // The comparison includes the leading space because the save writes exactly " VB"; any
            // other stored value loads as fixed price.
            if (G_SeciliIlan.FiyatVB == " VB")
            {
                segmented0.SelectedSegment = 1;
                // cbVB is set here directly as well as through the segment, so the switch matches
                // the saved ad without relying on ValueChanged being raised when SelectedSegment
                // is set in code.
                cbVB.IsToggled = true;
            }
            else
            {
                segmented0.SelectedSegment = 0;
                cbVB.IsToggled = false;
            }

            Teilenummer.Text = G_SeciliIlan.Teilenummer;
            UrunMarka.Text = G_SeciliIlan.UrunMarka;

            // Any non-empty value other than "Neu" selects the second segment. SelectedItem is
            // then set from the stored text as well, so the picker matches the stored value.
            if (!string.IsNullOrEmpty(G_SeciliIlan.UrunDurumu))
            {
                if (G_SeciliIlan.UrunDurumu == "Neu")
                {
                    segmented1.SelectedSegment = 0;
                }
                else
                {
                    segmented1.SelectedSegment = 1;
                }
                UrunDurumu.SelectedItem = G_SeciliIlan.UrunDurumu;
            }

            // Same logic for the production state: anything other than "Original" selects the
            // second segment.
            if (!string.IsNullOrEmpty(G_SeciliIlan.UretimDurumu))
            {
                if (G_SeciliIlan.UretimDurumu == "Original")
                {
                    segmented2.SelectedSegment = 0;
                }
                else
                {
                    segmented2.SelectedSegment = 1;
                }
                UretimDurumu.SelectedItem = G_SeciliIlan.UretimDurumu;
            }

            //HSN/TSN handleri ilanin HSN/TSN'si yuklendikten sonra baglanir: yukleme, yuklenmis marka, model ve tipi
            //sifirlamasin (tip secimi handleri cikarip geri baglamis olabilir)
            E_HSN.TextChanged -= E_HSNTSN_TextChanged;
            E_TSN.TextChanged -= E_HSNTSN_TextChanged;
            // These assignments run while this page's code handler is detached, so loading stored
            // codes does not trigger a lookup that would override or lock the restored pickers.
            E_HSN.Text = G_SeciliIlan.HSN;
            E_TSN.Text = G_SeciliIlan.TSN;
            E_HSN.TextChanged += E_HSNTSN_TextChanged;
            E_TSN.TextChanged += E_HSNTSN_TextChanged;

            //adres etiketini doldur
            string TelMetni = "";
            string AdresMetni = "";
            // Example: AdSoyad "A B", Tel "123", Adres "Street 1", PostaKodu "10115", Ilce "X"
            // gives "A B - 123\nStreet 1\n10115 - X". An empty phone drops " - 123", and an empty
            // address drops its line.
            if (Tel != "")
            {
                TelMetni = " - " + Tel;
            }
            if (Adres != "")
            {
                AdresMetni = "\n" + Adres;
            }
            lbl_Adres.Text = AdSoyad + TelMetni + AdresMetni + "\n" + PostaKodu + " - " + Ilce;

            //arac etiketini doldur
            string SeciliMarka = Convert.ToString(AracMarka.SelectedItem);
            string SeciliModel = Convert.ToString(AracModel.SelectedItem);
            string SeciliTip = Convert.ToString(AracTipleri.SelectedItem);
            // The pickers already hold the restored brand, model and type from the cascade started
            // by MarkalariDoldur, so the label is read back from them instead of from
            // G_SeciliIlan.
            lbl_Fahrzeug.Text = SeciliMarka;
            if (SeciliModel != "") { lbl_Fahrzeug.Text += "\n" + SeciliModel; }
            if (SeciliTip != "") { lbl_Fahrzeug.Text += "\n" + SeciliTip; }
            // The code pair is appended only when both parts are non-empty, as "HSN/TSN".
            if (!string.IsNullOrEmpty(E_HSN.Text) && !string.IsNullOrEmpty(E_TSN.Text))
            {
                lbl_Fahrzeug.Text += "\n" + E_HSN.Text + "/" + E_TSN.Text;
            }
        }

        //FAHRZEUG ALANINA TIKLAYINCA
        public async void Command_Fahrzeug()
        {
            //Over butonuna giris animasyon
            Frame_Fahrzeug.Opacity = 0.5;
            // The 200 ms dim gives tap feedback before the popup opens.
            await Task.Delay(200);
            Frame_Fahrzeug.Opacity = 1;

            // The popup's string result is awaited but not used; the popup's save button updates
            // lbl_Fahrzeug itself.
            await InputBox_Neu(Navigation);
        }

        /// <summary>
        /// Opens the contact and address page with the current coordinates and the mode text
        /// "Düzenle". lbl_Adres and the contact fields are public static, so they can be updated
        /// from outside this instance.
        /// </summary>
        public async void Command_Personlich()
        {
            //Over butonuna giris animasyon
            Frame_Personlich.Opacity = 0.5;
            await Task.Delay(200);
            Frame_Personlich.Opacity = 1;

            await Navigation.PushAsync(new Tab_IlanVer_Personlich(Lat, Lng, "Düzenle"));
        }

        /// <summary>
        /// Builds a popup around the shared pickers and HSN/TSN entries, pushes it, and returns a
        /// task that completes when one of the two buttons closes the popup: "Tamam" after a valid
        /// save, null after cancel.
        /// </summary>
        public Task<string> InputBox_Neu(INavigation navigation)
        {
            // The TaskCompletionSource turns the two button clicks into the task this method
            // returns; nothing else completes it.
            var tcs = new TaskCompletionSource<string>();
            #region View Dizayn
            StackLayout Stck = new StackLayout
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
            };

            Grid Grid_Altlik = new Grid
            {
                Padding = 10,
                RowSpacing = 10,
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.Center,
                RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    },
                ColumnDefinitions =
                    {
                        new Xamarin.Forms.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new Xamarin.Forms.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new Xamarin.Forms.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new Xamarin.Forms.ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    }
            };

            Button btn_Vazgec = new Button
            {
                BackgroundColor = App.Renk_Turuncu,
                Text = Kelimeler.Vazgec,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Button btn_Onayla = new Button
            {
                BackgroundColor = App.Renk_Yesil,
                Text = Kelimeler.Kaydet,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The save button disables itself first so a second tap cannot run the checks twice.
            // Each failing check re-enables it and returns; on success the popup closes and the
            // button is not needed again.
            btn_Onayla.Clicked += async (s, e) =>
            {
                btn_Onayla.IsEnabled = false;
                // An index below zero means nothing is selected at all. Index 0 is the "Kein
                // Marke" entry inserted by MarkalariDoldur, and it needs no model or type.
                if (AracMarka.SelectedIndex < 0)
                {
                    await DisplayAlert("", Kelimeler.Seciniz_Marka, "OK");
                    btn_Onayla.IsEnabled = true;
                    return;
                }

                // A real brand (index 1 or higher) needs both a model and a type before the popup
                // can close.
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

                // Codes are checked only when both are filled; then they must be exactly 4 and 3
                // characters. A single filled code passes here, but the page's save still checks
                // its length.
                if (!string.IsNullOrEmpty(E_HSN.Text) && !string.IsNullOrEmpty(E_TSN.Text))
                {
                    if (E_HSN.Text.Length != 4)
                    {
                        await DisplayAlert("", Kelimeler.HSNenaz4, "OK");
                        btn_Onayla.IsEnabled = true;
                        return;
                    }
                    else if (E_TSN.Text.Length != 3)
                    {
                        await DisplayAlert("", Kelimeler.TSNenaz3, "OK");
                        btn_Onayla.IsEnabled = true;
                        return;
                    }
                }

                // Convert.ToString turns a missing selection into "", so the empty checks below
                // skip the model and type lines.
                string AracMarkaModelMarka = Convert.ToString(AracMarka.SelectedItem);
                string AracMarkaModelModel = Convert.ToString(AracModel.SelectedItem);
                string AracMarkaModelTipi = Convert.ToString(AracTipleri.SelectedItem);

                //LABEL GUNCELLENECEK
                Ilan_IlanDuzenle.lbl_Fahrzeug.Text = AracMarkaModelMarka;
                if (AracMarkaModelModel != "") { Ilan_IlanDuzenle.lbl_Fahrzeug.Text += "\n" + AracMarkaModelModel; }
                if (AracMarkaModelTipi != "") { Ilan_IlanDuzenle.lbl_Fahrzeug.Text += "\n" + AracMarkaModelTipi; }
                if (!string.IsNullOrEmpty(E_HSN.Text) && !string.IsNullOrEmpty(E_TSN.Text))
                {
                    Ilan_IlanDuzenle.lbl_Fahrzeug.Text += "\n" + E_HSN.Text + "/" + E_TSN.Text;
                }

                // The popup is removed first and the task completed after, so the awaiting command
                // resumes with the popup already gone.
                await Navigation.PopPopupAsync(true);
                tcs.SetResult("Tamam");
            };
            // Cancel closes the popup without undoing any picker or code change made in it; those
            // values remain in the shared controls and are still read at save time.
            btn_Vazgec.Clicked += async (s, e) =>
            {
                btn_Vazgec.IsEnabled = false;
                await Navigation.PopPopupAsync(true);
                tcs.SetResult(null);
            };

            Label lbl_Veya = new Label { Text = "────── oder ──────", HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.Gray };
            Label label_Marka = new Label { Text = "Marke", VerticalOptions = LayoutOptions.Center };
            Label label_Model = new Label { Text = "Modell", VerticalOptions = LayoutOptions.Center };
            Label label_Tip = new Label { Text = "Typ", VerticalOptions = LayoutOptions.Center };

            Grid_Altlik.Children.Add(label_Marka, 0, 0);
            // The static pickers are placed in this new popup grid each time it is built, so the
            // same instances carry their selections between openings.
            Grid_Altlik.Children.Add(AracMarka, 1, 0); Grid.SetColumnSpan(AracMarka, 3);

            Grid_Altlik.Children.Add(label_Model, 0, 1);
            Grid_Altlik.Children.Add(AracModel, 1, 1); Grid.SetColumnSpan(AracModel, 3);

            Grid_Altlik.Children.Add(label_Tip, 0, 2);
            Grid_Altlik.Children.Add(AracTipleri, 1, 2); Grid.SetColumnSpan(AracTipleri, 3);

            Grid_Altlik.Children.Add(lbl_Veya, 0, 3); Grid.SetColumnSpan(lbl_Veya, 4);

            // The "oder" row separates the two ways of choosing a vehicle: by pickers above, or by
            // HSN/TSN codes below.
            Grid_Altlik.Children.Add(E_HSN, 0, 4); Grid.SetColumnSpan(E_HSN, 2);
            Grid_Altlik.Children.Add(E_TSN, 2, 4); Grid.SetColumnSpan(E_TSN, 2);

            Grid_Altlik.Children.Add(btn_Vazgec, 0, 5); Grid.SetColumnSpan(btn_Vazgec, 2);
            Grid_Altlik.Children.Add(btn_Onayla, 2, 5); Grid.SetColumnSpan(btn_Onayla, 2);

            Stck.Children.Add(new Label
            {
                Text = "Fahrzeug wählen!",
                Margin = new Thickness(10, 10, 10, 5),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            });
            Stck.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromRgb(125, 125, 125) });
            Stck.Children.Add(Grid_Altlik);
            #endregion
            // The popup content is the title, a grey divider and the grid.
            var Popup = new PopupPage
            {
                Content = Stck,
                Padding = new Thickness(10, 0, 10, 0)
            };

            // The push is not awaited; the returned task depends only on the buttons above.
            navigation.PushPopupAsync(Popup, true);
            return tcs.Task;
        }

        /// <summary>
        /// Any valid selection, including "Kein Marke" at index 0, reloads the model list for that
        /// brand; clearing to -1 leaves the lists as they are.
        /// </summary>
        private void AracMarka_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AracMarka.SelectedIndex >= 0) //pickere geri gelir baslik
            {
                string AracMarkaModelMarka = Convert.ToString(AracMarka.SelectedItem); //aracin markasini bul
                ModelleriDoldur(AracMarkaModelMarka); //modelleri doldur
            }
        }

        /// <summary>
        /// A model choice reloads the type list for the current brand and model.
        /// </summary>
        private void AracModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AracModel.SelectedIndex >= 0) //pickere geri gelir baslik
            {
                string AracMarkaModelMarka = Convert.ToString(AracMarka.SelectedItem); //aracin markasini bul
                string AracMarkaModelModel = Convert.ToString(AracModel.SelectedItem); //aracin modelini bul
                TipleriDoldur(AracMarkaModelMarka, AracMarkaModelModel); //tipleri doldur
            }
        }

        /// <summary>
        /// When the lookup returns a usable value, the chosen type is turned into HSN/TSN codes. A
        /// null, "NO" or "NOK" result leaves the entries unchanged.
        /// </summary>
        private void AracTipleri_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AracTipleri.SelectedIndex > -1)
            {
                //aracin markasini model tipini bul
                string AracMarkaModelMarka = Convert.ToString(AracMarka.SelectedItem);
                string AracMarkaModelModel = Convert.ToString(AracModel.SelectedItem);
                string AracMarkaModelTipi = Convert.ToString(AracTipleri.SelectedItem);
                //whererdan secilieni bul
                string HSNTSN = AracMarkalari.HSNTSNiGetir(AracMarkaModelMarka, AracMarkaModelModel, AracMarkaModelTipi);

                if (HSNTSN != null)
                {
                    if (HSNTSN != "NO" && HSNTSN != "NOK") //deger donerse HSNTSN ye ata
                    {
                        E_HSN.TextChanged -= E_HSNTSN_TextChanged;
                        E_TSN.TextChanged -= E_HSNTSN_TextChanged;
                        // The value is cut by position: characters 0-3 become HSN and characters
                        // 5-7 become TSN, with index 4 skipped, so a value like "1234-ABC" gives
                        // "1234" and "ABC". A shorter value makes Substring throw.
                        E_HSN.Text = HSNTSN.Substring(0, 4);
                        E_TSN.Text = HSNTSN.Substring(5, 3);
                        E_HSN.TextChanged += E_HSNTSN_TextChanged;
                        E_TSN.TextChanged += E_HSNTSN_TextChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Reverse lookup from codes to vehicle. It runs on every keystroke in either entry and
        /// keeps the pickers consistent with the codes.
        /// </summary>
        private void E_HSNTSN_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both codes must be non-blank and exactly 4 and 3 characters long; any other state
            // falls into a reset branch.
            if (!string.IsNullOrWhiteSpace(E_HSN.Text) && !string.IsNullOrWhiteSpace(E_TSN.Text))
            {
                if (E_HSN.Text.Length == 4 && E_TSN.Text.Length == 3)
                {
                    // A match selects brand, then model, then type in that order, because each
                    // list is loaded by the selection before it. The pickers are then disabled so
                    // the codes stay the sole source of the vehicle.
                    ModelObject_AracMarkalari sonuc = AracMarkalari.HSNTSNdenAracBul(E_HSN.Text, E_TSN.Text);

                    if (sonuc != null)
                    {
                        AracMarka.SelectedItem = sonuc.Marka;
                        AracModel.SelectedItem = sonuc.Model;
                        AracTipleri.SelectedItem = sonuc.Tip;

                        AracMarka.IsEnabled = false;
                        AracModel.IsEnabled = false;
                        AracTipleri.IsEnabled = false;
                    }
                    else
                    {
                        // The reset selects "Kein Marke". Its handler reloads models and enables
                        // AracModel, so the IsEnabled assignments must come after this line to
                        // leave model and type disabled.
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
        /// Escapes a value for a single-quoted SQL literal by doubling every apostrophe, so "it's"
        /// becomes "it''s"; null stays null.
        /// </summary>
        private static string SqlMetni(string Deger)
        {
            return Deger == null ? null : Deger.Replace("'", "''");
        }

        /// <summary>
        /// Save handler. It runs the checks in order and stops at the first failure with an alert.
        /// If all pass it updates the ad's fields, then handles photos, then returns to the root
        /// page.
        /// </summary>
        private async void Ilerle_Clicked(object sender, EventArgs e)
        {
            // A title of 10 to 100 characters is required; null or whitespace titles are rejected
            // here before Length is read.
            if ((string.IsNullOrWhiteSpace(IlanBasligi.Text) || string.IsNullOrEmpty(IlanBasligi.Text)) || IlanBasligi.Text.Length < 10)
            {
                await DisplayAlert("", Kelimeler.BaslikEnaz10, "OK");
                return;
            }
            if (IlanBasligi.Text.Length > 100)
            {
                await DisplayAlert("", Kelimeler.BaslikEnfazla100, "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(IlanFiyati.Text) || string.IsNullOrEmpty(IlanFiyati.Text))
            {
                await DisplayAlert("", Kelimeler.Seciniz_Fiyat, "OK");
                return;
            }

            // Both category levels need a selection; -1 means none.
            if (UrunUstGrup.SelectedIndex < 0 || UrunAltGrup.SelectedIndex < 0)
            {
                await DisplayAlert("", Kelimeler.Seciniz_Kategori, "OK");
                return;
            }

            // Both hidden status pickers need a selection; the segmented controls set them when
            // tapped or when a stored value is loaded. The production check shows the same message
            // as the product-state check.
            if ((string.IsNullOrWhiteSpace(Convert.ToString(UrunDurumu.SelectedItem)) || string.IsNullOrEmpty(Convert.ToString(UrunDurumu.SelectedItem))))
            {
                await DisplayAlert("", Kelimeler.Seciniz_UrunDurumu, "OK");
                return;
            }

            if ((string.IsNullOrWhiteSpace(Convert.ToString(UretimDurumu.SelectedItem)) || string.IsNullOrEmpty(Convert.ToString(UretimDurumu.SelectedItem))))
            {
                await DisplayAlert("", Kelimeler.Seciniz_UrunDurumu, "OK");
                return;
            }

            string Teil = Teilenummer.Text;
            string HSN = E_HSN.Text;
            string TSN = E_TSN.Text;
            // A vehicle reference is required: if the part number is blank and no real brand is
            // chosen (index 0 "Kein Marke" or -1), both HSN and TSN must be filled.
            if (string.IsNullOrEmpty(Teil) || string.IsNullOrWhiteSpace(Teil))
            {
                if (AracMarka.SelectedIndex < 1)
                {
                    if ((string.IsNullOrEmpty(HSN) || string.IsNullOrWhiteSpace(HSN)) || (string.IsNullOrEmpty(TSN) || string.IsNullOrWhiteSpace(TSN)))
                    {
                        await DisplayAlert("", Kelimeler.Seciniz_TeilMarkeHSNTSNBirini, "OK");
                        return;
                    }
                }
            }

            // Non-blank codes shorter than 4 and 3 characters are rejected; MaxLength already
            // prevents longer ones.
            if (!string.IsNullOrEmpty(HSN) && !string.IsNullOrWhiteSpace(HSN))
            {
                if (HSN.Length < 4)
                {
                    await DisplayAlert("", Kelimeler.HSNenaz4, "OK");
                    return;
                }
            }

            if (!string.IsNullOrEmpty(TSN) && !string.IsNullOrWhiteSpace(TSN))
            {
                if (TSN.Length < 3)
                {
                    await DisplayAlert("", Kelimeler.TSNenaz3, "OK");
                    return;
                }
            }

            // A real brand without a model is rejected; the type is not checked here.
            if (AracMarka.SelectedIndex > 0 && AracModel.SelectedIndex < 0)
            {
                await DisplayAlert("", Kelimeler.Seciniz_AracModel, "OK");
                return;
            }

            string DFiyat = "";
            DFiyat = IlanFiyati.Text;

            try
            {
                // Example: "1.234,50" becomes "1.234.50" and "10-" becomes "10.", and the result
                // is stored as text. If reading the text throws, the price falls back to "0".
                DFiyat = IlanFiyati.Text.Replace(",", ".").Replace("-", ".");
            }
            catch
            {
                DFiyat = "0";
            }
            // Empty for fixed price; " VB" with a leading space for negotiable, the same text the
            // constructor compares against.
            string DFiyatVB = "";
            if (cbVB.IsToggled)
            {
                DFiyatVB = " VB";
            }


            // The ad as it will be stored. The contact and location values come from the static
            // fields, so changes made on the personal-data page are included.
            ModelObject_Urunler NyIlan = new ModelObject_Urunler
            {
                Baslik = IlanBasligi.Text,
                Metin = IlanAciklamasi.Text,
                Fiyat = DFiyat,
                FiyatVB = DFiyatVB,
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
                AdSoyad = AdSoyad,
                Tel = Tel,
                TelGozuksunMu = TelGozuksunMu,
                Sehir = Sehir,
                Ilce = Ilce,
                Adres = Adres,
                PostaKodu = PostaKodu,
                Lat = Lat,
                Lng = Lng
            };

            //resimler degistiyse var mi yok mu diye tek tek kontrol et
            if (Resim1DegistiMi || Resim2DegistiMi || Resim3DegistiMi || Resim4DegistiMi || Resim5DegistiMi)
            {
                // Runs only when some slot changed. If, after the change, all five slots hold a
                // FileImageSource (the placeholder), no photo is left and the save stops. Example:
                // the ad had one photo and it was deleted.
                if (Img_Resim1.Source.GetType() == typeof(FileImageSource) &&
                    Img_Resim2.Source.GetType() == typeof(FileImageSource) &&
                    Img_Resim3.Source.GetType() == typeof(FileImageSource) &&
                    Img_Resim4.Source.GetType() == typeof(FileImageSource) &&
                    Img_Resim5.Source.GetType() == typeof(FileImageSource))
                {
                    await DisplayAlert("", Kelimeler.FotografEkleyin, "OK");
                    return;
                }
            }

            // Every return path below closes this loading screen again before showing an alert or
            // leaving the page.
            LoadingEkrani.Ac();

            // The first UPDATE sends the 24 field values as parameters @p0 to @p23 in the order of
            // the argument list, and sets KaydedenId, KayitTarihi and the KayitId filter by text.
            // Only the returned success string counts as success; anything else ends in an error
            // alert with photos untouched.
            int IlanId = G_SeciliIlan.KayitId;

            //IDENTITY KONTROLLU DB EXEC
            if (DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tIlanlar SET Baslik = @p0" +
            ", Metin = @p1" +
            ", Fiyat = @p2" +
            ", FiyatVB = @p3" +
            ", HSN = @p4" +
            ", TSN = @p5" +
            ", AracMarka = @p6" +
            ", AracModel = @p7" +
            ", AracTip = @p8" +
            ", UrunGrup1 = @p9" +
            ", UrunGrup2 = @p10" +
            ", UrunMarka = @p11" +
            ", UrunDurumu = @p12" +
            ", UretimDurumu = @p13" +
            ", Teilenummer = @p14" +
            ", AdSoyad = @p15" +
            ", Sehir = @p16" +
            ", Ilce = @p17" +
            ", Adres = @p18" +
            ", PostaKodu = @p19" +
            ", Tel = @p20" +
            ", TelGozuksunMu = @p21" +
            ", Lat = @p22" +
            ", Lng = @p23" +
            ", KaydedenId = '" + NyIlan.KaydedenId +
            "', KayitTarihi = sysdatetime() WHERE KayitId = '" + IlanId + "'",
            NyIlan.Baslik, NyIlan.Metin, NyIlan.Fiyat, NyIlan.FiyatVB, NyIlan.HSN, NyIlan.TSN, NyIlan.AracMarka, NyIlan.AracModel, NyIlan.AracTip, NyIlan.UrunGrup1, NyIlan.UrunGrup2, NyIlan.UrunMarka, NyIlan.UrunDurumu, NyIlan.UretimDurumu, NyIlan.Teilenummer, NyIlan.AdSoyad, NyIlan.Sehir, NyIlan.Ilce, NyIlan.Adres, NyIlan.PostaKodu, NyIlan.Tel, NyIlan.TelGozuksunMu, NyIlan.Lat, NyIlan.Lng) == "Başarılı")
            {
                // Photos are handled only after the field update succeeded; with no changed slot
                // the page reports success and returns to the root page at once.
                if (Resim1DegistiMi || Resim2DegistiMi || Resim3DegistiMi || Resim4DegistiMi || Resim5DegistiMi)
                {
                    // One timestamp with millisecond digits is shared by all uploads in this save,
                    // so the names of one save differ only by slot number.
                    string Tarih = DateTime.Now.ToString("yyyyMMddHHmmssfff");

                    // Unchanged slots keep their loaded names, and the second UPDATE below writes
                    // all five names back. Only changed slots get "" (cleared) or a new upload
                    // name.
                    string Resim1DosyaAdi = G_SeciliIlan.Resim1;
                    string Resim2DosyaAdi = G_SeciliIlan.Resim2;
                    string Resim3DosyaAdi = G_SeciliIlan.Resim3;
                    string Resim4DosyaAdi = G_SeciliIlan.Resim4;
                    string Resim5DosyaAdi = G_SeciliIlan.Resim5;

                    //EGER Resim1 degistiyse devam
                    if (Resim1DegistiMi)
                    {
                        //eger plus ise byte doluydu null olmadi file source oldu ama resimby degisti yani silinmek istendi. 
                        if (Resim1Byte == null)
                        {
                            //eger resim1 nulsa resim1dosyaadi bosalt
                            Resim1DosyaAdi = "";
                        }
                        else
                        {
                            // New names are ad id, slot and timestamp; for ad 42, slot 3 this is
                            // "42_3_" followed by the 17-digit timestamp.
                            Resim1DosyaAdi = IlanId + "_" + "1" + "_" + Tarih;

                            // A failed upload stops the save before the second UPDATE, so the
                            // stored names in the record stay as they were.
                            if (!await ResmiFirebaseUploadEt(Resim1Byte, "Ilan", Resim1DosyaAdi))
                            {
                                LoadingEkrani.Kapat();
                                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                                return;
                            }
                        }
                    }

                    //EGER Resim2 degistiyse devam
                    if (Resim2DegistiMi)
                    {
                        //eger plus ise byte doluydu null olmadi file source oldu ama resimby degisti yani silinmek istendi. 
                        if (Resim2Byte == null)
                        {
                            //eger resim2 nulsa resim2dosyaadi bosalt
                            Resim2DosyaAdi = "";
                        }
                        else
                        {
                            Resim2DosyaAdi = IlanId + "_" + "2" + "_" + Tarih;

                            if (!await ResmiFirebaseUploadEt(Resim2Byte, "Ilan", Resim2DosyaAdi))
                            {
                                LoadingEkrani.Kapat();
                                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                                return;
                            }
                        }
                    }

                    //EGER Resim3 degistiyse devam
                    if (Resim3DegistiMi)
                    {
                        //eger plus ise byte doluydu null olmadi file source oldu ama resimby degisti yani silinmek istendi. 
                        if (Resim3Byte == null)
                        {
                            //eger resim3 nulsa resim3dosyaadi bosalt
                            Resim3DosyaAdi = "";
                        }
                        else
                        {
                            Resim3DosyaAdi = IlanId + "_" + "3" + "_" + Tarih;

                            if (!await ResmiFirebaseUploadEt(Resim3Byte, "Ilan", Resim3DosyaAdi))
                            {
                                LoadingEkrani.Kapat();
                                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                                return;
                            }
                        }
                    }

                    //EGER Resim4 degistiyse devam
                    if (Resim4DegistiMi)
                    {
                        //eger plus ise byte doluydu null olmadi file source oldu ama resimby degisti yani silinmek istendi. 
                        if (Resim4Byte == null)
                        {
                            //eger resim4 nulsa resim4dosyaadi bosalt
                            Resim4DosyaAdi = "";
                        }
                        else
                        {
                            Resim4DosyaAdi = IlanId + "_" + "4" + "_" + Tarih;

                            if (!await ResmiFirebaseUploadEt(Resim4Byte, "Ilan", Resim4DosyaAdi))
                            {
                                LoadingEkrani.Kapat();
                                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                                return;
                            }
                        }
                    }

                    //EGER Resim5 degistiyse devam
                    if (Resim5DegistiMi)
                    {
                        //eger plus ise byte doluydu null olmadi file source oldu ama resimby degisti yani silinmek istendi. 
                        if (Resim5Byte == null)
                        {
                            //eger resim5 nulsa resim5dosyaadi bosalt
                            Resim5DosyaAdi = "";
                        }
                        else
                        {
                            Resim5DosyaAdi = IlanId + "_" + "5" + "_" + Tarih;

                            if (!await ResmiFirebaseUploadEt(Resim5Byte, "Ilan", Resim5DosyaAdi))
                            {
                                LoadingEkrani.Kapat();
                                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                                return;
                            }
                        }
                    }

                    //UPDATE KISMI
                    if (DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tIlanlar SET Resim1 = '" + SqlMetni(Resim1DosyaAdi) + "', Resim2 = '" + SqlMetni(Resim2DosyaAdi) + "', Resim3 = '" + SqlMetni(Resim3DosyaAdi) + "', Resim4 = '" + SqlMetni(Resim4DosyaAdi) + "', Resim5 = '" + SqlMetni(Resim5DosyaAdi) + "' WHERE KayitId = '" + IlanId + "'") == "Başarılı")
                    {
                        //eski resimler ancak ilan yenilerini gosterince silinir
                        if (Resim1DegistiMi && !string.IsNullOrEmpty(G_SeciliIlan.Resim1))
                        {
                            // Old files are removed only for changed slots that had a stored name,
                            // and only after the record was updated; deletion results are not
                            // checked.
                            DependencyService.Get<DS_DosyaIslemleri>().DeleteFirebase("Ilan", G_SeciliIlan.Resim1);
                        }
                        if (Resim2DegistiMi && !string.IsNullOrEmpty(G_SeciliIlan.Resim2))
                        {
                            DependencyService.Get<DS_DosyaIslemleri>().DeleteFirebase("Ilan", G_SeciliIlan.Resim2);
                        }
                        if (Resim3DegistiMi && !string.IsNullOrEmpty(G_SeciliIlan.Resim3))
                        {
                            DependencyService.Get<DS_DosyaIslemleri>().DeleteFirebase("Ilan", G_SeciliIlan.Resim3);
                        }
                        if (Resim4DegistiMi && !string.IsNullOrEmpty(G_SeciliIlan.Resim4))
                        {
                            DependencyService.Get<DS_DosyaIslemleri>().DeleteFirebase("Ilan", G_SeciliIlan.Resim4);
                        }
                        if (Resim5DegistiMi && !string.IsNullOrEmpty(G_SeciliIlan.Resim5))
                        {
                            DependencyService.Get<DS_DosyaIslemleri>().DeleteFirebase("Ilan", G_SeciliIlan.Resim5);
                        }
                        LoadingEkrani.Kapat();
                        await DisplayAlert("", Kelimeler.IlanKaydedildi, "OK");

                        // After success the whole navigation stack is popped back to the root
                        // page.
                        await Navigation.PopToRootAsync();
                        return;
                    }
                    else
                    {
                        //UPDATE BASARISIZ - RESIMLER GELDI FAKAT BILGILER KAYDEDILEMEDI
                        LoadingEkrani.Kapat();
                        // Here the photo uploads finished but the name update did not succeed; the
                        // page shows an error and stays open.
                        await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        return;
                    }
                }
                else
                {
                    LoadingEkrani.Kapat();
                    await DisplayAlert("", Kelimeler.IlanKaydedildi, "OK");

                    await Navigation.PopToRootAsync();
                    return;
                }
            }
            else
            {
                // The first field update did not return the success string; nothing else was
                // written.
                LoadingEkrani.Kapat();
                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                return;
            }
        }

        /// <summary>
        /// Loads the brand picker from the shared string collection and clears the model and type
        /// pickers, then selects "Kein Marke" and the ad's stored brand. That stored selection
        /// starts the cascade to model and type through the handlers attached in the constructor.
        /// </summary>
        private void MarkalariDoldur()
        {
            // ItemsSource is cleared first so the picker rebinds to the collection after the
            // insert below.
            AracMarka.ItemsSource = null;
            AracModel.Items.Clear();
            AracModel.IsEnabled = false;
            AracTipleri.Items.Clear();
            AracTipleri.IsEnabled = false;

            ObservableCollection<string> p = Classlar._MarkaList_string;

            // The collection is shared, so this check keeps "Kein Marke" from being inserted again
            // each time a page opens; it always sits at index 0.
            if (!p.Contains("Kein Marke")) //en basta bos sec mantigi icin ekledim
            {
                p.Insert(0, "Kein Marke");
            }
            AracMarka.ItemsSource = p;

            // Index 0 is selected first so a page with no stored brand still starts on "Kein
            // Marke", and the checks that compare the brand index with 0 and 1 see a defined
            // value.
            AracMarka.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(G_SeciliIlan.AracMarka))
            {
                AracMarka.SelectedItem = G_SeciliIlan.AracMarka;

            }
        }

        /// <summary>
        /// Clears the model and type lists, hands AracModel to AracMarkalari.ModelleriGetirPickere
        /// to load, enables the picker, and reselects the ad's stored model.
        /// </summary>
        private void ModelleriDoldur(string GelenMarka)
        {
            AracModel.IsEnabled = false;
            AracModel.Items.Clear();
            AracTipleri.Items.Clear();
            AracTipleri.IsEnabled = false;
            //gelen markaya gore modelleri doldur
            AracMarkalari.ModelleriGetirPickere(GelenMarka, AracModel);
            //picker gozuksun euhm
            AracModel.IsEnabled = true;

            // The stored model is reselected on every reload, including reloads after the user
            // picks a different brand; a model that is not in the new list does not affect what is
            // offered.
            if (!string.IsNullOrEmpty(G_SeciliIlan.AracModel))
            {
                AracModel.SelectedItem = G_SeciliIlan.AracModel;
            }
        }

        /// <summary>
        /// Same pattern one level down: clears the type list, loads it for the brand and model,
        /// enables the picker and reselects the stored type. Reselecting the type runs the type
        /// handler, which can rewrite HSN/TSN.
        /// </summary>
        private void TipleriDoldur(string GelenMarka, string GelenModel)
        {
            AracTipleri.IsEnabled = false;
            AracTipleri.Items.Clear();
            //gelen marka ve modele gore tipleri doldur
            AracMarkalari.TipleriGetirPickere(GelenMarka, GelenModel, AracTipleri);
            //picker gozuksun euhm
            AracTipleri.IsEnabled = true;

            if (!string.IsNullOrEmpty(G_SeciliIlan.AracTip))
            {
                AracTipleri.SelectedItem = G_SeciliIlan.AracTip;
            }
        }

        /// <summary>
        /// Binds the parent category picker to the shared list and restores the stored parent
        /// group. The subgroup handler is already attached, so this also fills UrunAltGrup.
        /// </summary>
        private void UrunGruplariDoldur()
        {
            UrunUstGrup.Items.Clear();
            UrunUstGrup.ItemsSource = Classlar._UrunGruplari1List_string;

            if (!string.IsNullOrEmpty(G_SeciliIlan.UrunGrup1))
            {
                UrunUstGrup.SelectedItem = G_SeciliIlan.UrunGrup1;
            }
        }

        /// <summary>
        /// Reloads the subgroups for one parent group from the database. The parent group is
        /// escaped with SqlMetni before it is placed in the query.
        /// </summary>
        private void UrunAltGruplariDoldur(string GelenGrup1) //urun ust grubisne gore urun alt grubunu doldurmak icin
        {
            UrunAltGrup.IsEnabled = false;
            UrunAltGrup.Items.Clear();
            string Cmd = "SELECT Grup2 FROM tUrunGruplari WHERE Grup1 = '" + SqlMetni(GelenGrup1) + "' ORDER BY Grup2";
            string[] DonenListe = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(Cmd, "tUrunGruplari");
            int Adet = 1;
            // The returned array carries the row count in element 0 and the names after it. For
            // example, ["3","A","B","C"] adds A, B and C; Convert.ToInt32 throws if element 0 is
            // not a number.
            for (int i = 0; i < Convert.ToInt32(DonenListe[0]); i++)
            {
                string Isim = DonenListe[Adet];
                Adet++;
                UrunAltGrup.Items.Add(Isim);
            }
            UrunAltGrup.IsEnabled = true;

            // The stored subgroup is reselected only when the new list contains it, so switching
            // to a different parent group leaves the subgroup unselected.
            if (!string.IsNullOrEmpty(G_SeciliIlan.UrunGrup2) && UrunAltGrup.Items.Contains(G_SeciliIlan.UrunGrup2))
            {
                UrunAltGrup.SelectedItem = G_SeciliIlan.UrunGrup2;
            }
        }

        /// <summary>
        /// Acts on the slot in SecilenResim. An empty slot (placeholder) offers camera or gallery;
        /// a filled slot offers delete or view. Cancel, or closing the sheet, does nothing.
        /// </summary>
        private async void ResimTap()
        {
            // A slot counts as filled when its Source is anything other than a FileImageSource,
            // which covers both stored photos and newly picked ones.
            bool ResimdeResimVar = false;
            if (SecilenResim == 1)
            {
                if (Img_Resim1.Source.GetType() != typeof(FileImageSource))
                {
                    ResimdeResimVar = true;
                }
            }
            else if (SecilenResim == 2)
            {
                if (Img_Resim2.Source.GetType() != typeof(FileImageSource))
                {
                    ResimdeResimVar = true;
                }
            }
            else if (SecilenResim == 3)
            {
                if (Img_Resim3.Source.GetType() != typeof(FileImageSource))
                {
                    ResimdeResimVar = true;
                }
            }
            else if (SecilenResim == 4)
            {
                if (Img_Resim4.Source.GetType() != typeof(FileImageSource))
                {
                    ResimdeResimVar = true;
                }
            }
            else if (SecilenResim == 5)
            {
                if (Img_Resim5.Source.GetType() != typeof(FileImageSource))
                {
                    ResimdeResimVar = true;
                }
            }


            string action = "";

            if (!ResimdeResimVar)
            {
                // The action text is compared below with Kelimeler.FotografCek and
                // Kelimeler.GaleridenSec to start the camera or gallery flow.
                action = await this.DisplayActionSheet("", Kelimeler.Vazgec, null, Kelimeler.FotografCek, Kelimeler.GaleridenSec);

            }
            else
            {
                action = await this.DisplayActionSheet("", Kelimeler.Vazgec, null, Kelimeler.ResimSil, Kelimeler.Goruntule);

                if (action == Kelimeler.ResimSil)
                {
                    // Deleting needs a second confirmation. It then nulls the buffer, restores the
                    // placeholder and sets the flag; at save time this combination clears the
                    // stored name and deletes the old file.
                    bool answer = await DisplayAlert("", Kelimeler.ResimSil, "Ja", "Nein");
                    if (answer == true)
                    {
                        if (SecilenResim == 1)
                        {
                            Resim1Byte = null;
                            Img_Resim1.Source = "FotoSec.png";
                            Resim1DegistiMi = true;
                        }
                        else if (SecilenResim == 2)
                        {
                            Resim2Byte = null;
                            Img_Resim2.Source = "FotoSec.png";
                            Resim2DegistiMi = true;
                        }
                        else if (SecilenResim == 3)
                        {
                            Resim3Byte = null;
                            Img_Resim3.Source = "FotoSec.png";
                            Resim3DegistiMi = true;
                        }
                        else if (SecilenResim == 4)
                        {
                            Resim4Byte = null;
                            Img_Resim4.Source = "FotoSec.png";
                            Resim4DegistiMi = true;
                        }
                        else if (SecilenResim == 5)
                        {
                            Resim5Byte = null;
                            Img_Resim5.Source = "FotoSec.png";
                            Resim5DegistiMi = true;
                        }
                    }
                }
                else if (action == Kelimeler.Goruntule)
                {
                    if (SecilenResim == 1)
                    {
                        // A StreamImageSource means a photo picked in this session, shown from its
                        // byte buffer; otherwise the stored image is shown from its source.
                        if (Img_Resim1.Source.GetType() == typeof(StreamImageSource))
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Byte(Resim1Byte));
                        }
                        else
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Source(Img_Resim1.Source));
                        }
                    }
                    else if (SecilenResim == 2)
                    {
                        if (Img_Resim2.Source.GetType() == typeof(StreamImageSource))
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Byte(Resim2Byte));
                        }
                        else
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Source(Img_Resim2.Source));
                        }
                    }
                    else if (SecilenResim == 3)
                    {
                        if (Img_Resim3.Source.GetType() == typeof(StreamImageSource))
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Byte(Resim3Byte));
                        }
                        else
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Source(Img_Resim3.Source));
                        }
                    }
                    else if (SecilenResim == 4)
                    {
                        if (Img_Resim4.Source.GetType() == typeof(StreamImageSource))
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Byte(Resim4Byte));
                        }
                        else
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Source(Img_Resim4.Source));
                        }
                    }
                    else if (SecilenResim == 5)
                    {
                        if (Img_Resim5.Source.GetType() == typeof(StreamImageSource))
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Byte(Resim5Byte));
                        }
                        else
                        {
                            await Navigation.PushAsync(new ResimGoruntule_Source(Img_Resim5.Source));
                        }
                    }
                }
            }

            //fotograf cek - galeriden sec
            if (action == Kelimeler.FotografCek)
            {
                // Passes the slot's image control; the camera flow updates the buffer and flag by
                // SecilenResim.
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
            else if (action == Kelimeler.GaleridenSec)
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
        /// Opens the gallery picker on the main thread. The chosen photo is copied into memory,
        /// passed through DS_ResimResize with 1280, stored in the slot's buffer and shown from a
        /// stream. Any exception ends in an error alert.
        /// </summary>
        private void GaleridenSec(Image Img_Resim)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // When gallery picking is not supported, an alert is shown and nothing
                    // changes.
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("", Kelimeler.FotografIzniVer, "OK");
                        return;
                    }

                    // A null file means the user cancelled, and the slot stays as it was.
                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions() { PhotoSize = PhotoSize.Large, CompressionQuality = 92 });

                    if (file != null)
                    {
                        await Task.Delay(200);
                        //ANDROID - IOS
                        MemoryStream memoryStream = new MemoryStream();
                        // The picked file and its stream are disposed once their bytes are in
                        // memoryStream.
                        using (file)
                        using (Stream dosyaAkisi = file.GetStream())
                        {
                            await dosyaAkisi.CopyToAsync(memoryStream);
                        }
                        byte[] ResimByteArrayi = DependencyService.Get<DS_ResimResize>().ResizeImage(memoryStream.ToArray(), 1280);

                        //eger secilen 1-2-3-4 - direk olarak o byteyi doldur
                        if (SecilenResim == 1)
                        {
                            // SecilenResim is read after the pick completes, so the buffer follows
                            // the field's value at that moment, while the image updated below is
                            // the one passed in.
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

                        // A null resize result leaves the slot's image and changed flag untouched,
                        // even though its buffer was just set to null.
                        if (ResimByteArrayi != null)
                        {
                            // The lambda makes a new MemoryStream over the same bytes each time
                            // the image is loaded.
                            Img_Resim.Source = ImageSource.FromStream(() => new MemoryStream(ResimByteArrayi));

                            // Resim secildi, Resimdegisti = true
                            if (SecilenResim == 1)
                            {
                                Resim1DegistiMi = true;
                            }
                            else if (SecilenResim == 2)
                            {
                                Resim2DegistiMi = true;
                            }
                            else if (SecilenResim == 3)
                            {
                                Resim3DegistiMi = true;
                            }
                            else if (SecilenResim == 4)
                            {
                                Resim4DegistiMi = true;
                            }
                            else if (SecilenResim == 5)
                            {
                                Resim5DegistiMi = true;
                            }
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
        /// Camera variant of GaleridenSec: it initializes the media plugin, checks that a camera is
        /// available, takes a photo, then resizes, buffers and shows it in the same way.
        /// </summary>
        private void FotografCek(Image Img_Resim)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await DisplayAlert("", Kelimeler.KameraBulunamadi, "OK");
                        return;
                    }

                    // The photo is taken into a fixed directory and file name and is not saved to
                    // the album; only its bytes are kept.
                    var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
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
                        // The same 1280 argument as the gallery flow, so photos from both paths go
                        // through the same resize call.
                        byte[] ResimByteArrayi = DependencyService.Get<DS_ResimResize>().ResizeImage(memoryStream.ToArray(), 1280);

                        //eger secilen 1-2-3-4 - direk olarak o byteyi doldur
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

                            // Resim secildi, Resimdegisti = true
                            if (SecilenResim == 1)
                            {
                                Resim1DegistiMi = true;
                            }
                            else if (SecilenResim == 2)
                            {
                                Resim2DegistiMi = true;
                            }
                            else if (SecilenResim == 3)
                            {
                                Resim3DegistiMi = true;
                            }
                            else if (SecilenResim == 4)
                            {
                                Resim4DegistiMi = true;
                            }
                            else if (SecilenResim == 5)
                            {
                                Resim5DegistiMi = true;
                            }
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
        /// Uploads the bytes under folder/name in the storage bucket. It returns true after the put
        /// completes and false on any exception, which the save turns into an error alert.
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
                // The exception itself is dropped; callers only see false.
                return false;
            }
        }

        /// <summary>
        /// Tile for one photo slot: a grey grid with 1-unit padding, so the grey shows as a border
        /// around the white image holder; its single row is fixed at 90 units.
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
                        new RowDefinition { Height = new GridLength(90, GridUnitType.Absolute) }
                    }
                };

                // The image control passed in is the page's own Img_ResimN field, so later Source
                // changes on that field show in this tile.
                Grid_Alti.Children.Add(new View_Resim(Img_Resim), 0, 0);
                Content = Grid_Alti;
            }
        }

        /// <summary>
        /// White holder with no padding whose content is the given image.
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
        //GALERIDEN SEC - FOTOGRAF CEK KISMI
    }
}
