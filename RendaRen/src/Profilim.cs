/*
 * A Xamarin.Forms page that shows the signed-in user's profile from the App.Global_* values, lets
 * the user edit and save it, and lets them delete the account. Doldur builds the form, first
 * loading the shared postal-code list through SQLdenDoldur when that list is empty. The picture
 * handlers put resized bytes and two flags into fields, and Button_Kaydet_Clicked later reads
 * them. On save, the form is validated, any picture change is applied in storage, and a single
 * UPDATE is sent through the web service. The App globals are copied from the form only after that
 * UPDATE reports success.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Media; //NuGet den indirilecek pakettir.
using Plugin.Media.Abstractions;
using Plugin.Connectivity;//NuGet den indirilecek pakettir.
using System.IO; //MemoryStream için kullanılır
using FFImageLoading.Forms;
using Syncfusion.SfAutoComplete.XForms;

namespace RendaRen
{
    /// <summary>
    /// Every control field is assigned inside Doldur, so the handlers below expect Doldur to have
    /// finished before they run.
    /// </summary>
    public class Profilim : ContentPage
    {
        FFCircleImage img_Resim;
        Entry E_AdiSoyadi, E_Email, E_Tel, E_Adres;
        Button Button_Kaydet;
        SfAutoComplete Picker_PostaKodu;

        /// <summary>
        /// These are filled from the chosen postal-code item during save. They are then used both
        /// to detect changes and as values in the UPDATE.
        /// </summary>
        String Ilce = ""; String Sehir = ""; String PostaKodu = "";

        /// <summary>
        /// Holds the last result of ResizeImage. The save path uploads it, and the viewer is given
        /// it when the image shows a stream source.
        /// </summary>
        byte[] ResimBytemiz;
        /// <summary>
        /// Decides which action sheet Command_Resim offers: take or pick a photo when this is
        /// false, delete or view when it is true.
        /// </summary>
        bool ResimDolumu = false;

        /// <summary>
        /// Set when the user picks, takes or removes a picture. On save it triggers the storage
        /// work and forces the UPDATE even when no text changed.
        /// </summary>
        bool ResimDegistiMi = false;

        /// <summary>
        /// Doldur is called without being awaited, so the constructor returns while the loading
        /// page is still showing.
        /// </summary>
        public Profilim()
        {
            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_Profilim;

            Doldur();
        }

      
        /// <summary>
        /// Shows a loading page, makes sure the postal-code list is filled, then builds every
        /// control and replaces Content with the finished form. Either failure check leaves an
        /// error page in place and returns before any field is assigned.
        /// </summary>
        public async void Doldur()
		{
            Content = App.PageYukleniyor("Profil" + App.Alm_Yukleniyor);

            //POSTA KODLARI
            if (Classlar._PostaKodlariList.Count == 0)
            {
                // SQLdenDoldur reports success only as a specific string. Any other value, which
                // it returns when the load throws, shows the error page.
                String GelenSonuc = await SQLdenDoldur(); if (GelenSonuc != "Başarılı")
                {
                    Content = App.PageHata();
                    return;
                }
                // A load can succeed and still produce no rows. The form is not built then,
                // because the postal-code picker would have nothing to choose from.
                if (Classlar._PostaKodlariList.Count <= 0)
                {
                    Content = App.PageKayitBulunamadi(Kelimeler.HataOlustu);
                    return;
                }
            }

            img_Resim = new FFCircleImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 100,
                WidthRequest = 100,
                Aspect = Aspect.AspectFill,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = new Command(Command_Resim)
                    }
                }
            };
            // With no stored picture name, the placeholder file is shown and ResimDolumu stays
            // false. Otherwise the storage address, the name and the suffix are joined into the
            // image source.
            if (String.IsNullOrEmpty(App.Global_ProfilResmi))
            {
                img_Resim.Source = "FotoSec.png";
            }
            else
            {
                // A string that is an absolute non-file URI becomes a UriImageSource through
                // Xamarin.Forms' implicit conversion. The placeholder becomes a FileImageSource,
                // and Command_Resim relies on that difference.
                img_Resim.Source = App.StorageAdresProfil + App.Global_ProfilResmi + App.StorageAdresSon;
                ResimDolumu = true;
            }

            E_AdiSoyadi = new Entry
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Name",
                FontSize = 14,
                Keyboard = Keyboard.Text,
                Text = App.Global_AdiSoyadi
            };

            // The e-mail is shown but disabled, and the UPDATE built on save never writes it.
            E_Email = new Entry
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "E-Mail",
                FontSize = 14,
                Keyboard = Keyboard.Email,
                Text = App.Global_Email,
                IsEnabled = false
            };

            E_Tel = new Entry
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Telefon",
                FontSize = 14,
                Keyboard = Keyboard.Telephone,
                Text = App.Global_Tel
            };

            //POSTA KODLARI
            Picker_PostaKodu = new SfAutoComplete
            {
                HeightRequest = 40,
                SuggestionMode = SuggestionMode.Contains,
                Watermark = Kelimeler.Seciniz_PLZ,
                DataSource = Classlar._PostaKodlariList,
                DisplayMemberPath = "PostaKoduTum",
                TextSize = 14,
                TextHighlightMode = OccurrenceMode.MultipleOccurence,
                HighlightedTextFontAttributes = FontAttributes.Bold,
                NoResultsFoundText = "Kein Ergebnis",
                LoadMoreText = "Mehr laden",
                BackgroundColor = Color.White,
                MinimumPrefixCharacters = 4
            };
            // The picker above suggests items whose PostaKoduTum contains the typed text, once at
            // least four characters are typed. Here the stored code, Ilce and Sehir must all match
            // one list item to preselect it. With no match, both SelectedItem and Text become
            // null, and save will then ask for a postal code.
            if (!String.IsNullOrEmpty(App.Global_PostaKodu))
            {
                ModelObject_PostaKodlari GelenVeri = Classlar._PostaKodlariList.Where(x => x.PostaKodu == App.Global_PostaKodu && x.Ilce == App.Global_Ilce && x.Sehir == App.Global_Sehir).FirstOrDefault();
                Picker_PostaKodu.SelectedItem = GelenVeri;
                Picker_PostaKodu.Text = GelenVeri?.PostaKoduTum;
            }

            E_Adres = new Entry
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Adresse",
                FontSize = 14,
                Keyboard = Keyboard.Text,
                Text = App.Global_Adres
            };

            // Tapping this label runs HesapSilGit, which asks for confirmation first.
            var label_sil = new Label
            {
                Text = "Account löschen?",
                FontSize=14,
                TextColor = App.Renk_GriKoyu,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes=FontAttributes.Bold,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = new Command(HesapSilGit) 
                    }
                }
            };

            Button_Kaydet = new Button
            {
                Text = "Speichern",
                FontSize = 14,
                BackgroundColor = App.Renk_OfficialKirmizi,
                TextColor = Color.White,
                Margin = new Thickness(-3, 0),
                CornerRadius = 5
            };
            // The form is only saved from this handler; nothing is written while the user edits
            // fields.
            Button_Kaydet.Clicked += Button_Kaydet_Clicked;

            var grid = new Grid
            {
                Padding = 25,
                RowSpacing = 5
            };
            // There are two columns, an auto-width label column and a star column for the inputs.
            // There are eight auto rows: picture, name, e-mail, postal code, street, phone, save
            // button and delete label.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            // The picture, the save button and the delete label span both columns, so they are
            // centred across the whole width.
            grid.Children.Add(img_Resim, 0, 0); Grid.SetColumnSpan(img_Resim, 2);

            grid.Children.Add(new Label { Text = "Name", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center }, 0, 1);
            grid.Children.Add(E_AdiSoyadi, 1, 1);

            grid.Children.Add(new Label { Text = "E-Mail", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center }, 0, 2);
            grid.Children.Add(E_Email, 1, 2);

            grid.Children.Add(new Label { Text = "PLZ", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center }, 0, 3);
            grid.Children.Add(Picker_PostaKodu, 1, 3);

            grid.Children.Add(new Label { Text = "Straße/Nr.", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center }, 0, 4);
            grid.Children.Add(E_Adres, 1, 4);

            grid.Children.Add(new Label { Text = "Telefon", FontSize = 14, FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center }, 0, 5);
            grid.Children.Add(E_Tel, 1, 5);
            
            grid.Children.Add(Button_Kaydet, 0, 6); Grid.SetColumnSpan(Button_Kaydet, 2);

            grid.Children.Add(label_sil, 0, 7); Grid.SetColumnSpan(label_sil, 2);

            // The grid is wrapped in a ScrollView so the form can scroll when it is taller than
            // the screen.
            Content = new ScrollView
            {
                Content = grid
            };
        }


        /// <summary>
        /// Waits 300 ms, then runs AnaSayfa.PostaKodlariniGetir synchronously. The outcome is
        /// reported as a string, and any exception is swallowed into the failure value. Callers
        /// still check the list count, because success here does not mean rows were loaded.
        /// </summary>
        public async static Task<string> SQLdenDoldur()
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


        /// <summary>
        /// Only a "Ja" answer continues. The user row is deleted by KayitId. Only on the success
        /// string is the saved "Email" value cleared, the user data in App reset, the current tab
        /// page switched to its login view, and this page popped.
        /// </summary>
        public async void HesapSilGit()
        {
            var answer = await DisplayAlert("", "Account löschen?", "Ja", "Nein"); if (answer == true)
            {
                String WebServisSonuc = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE FROM tUsers WHERE KayitId = '" + App.Global_KullaniciId + "'");//Email ile ilgili kayıt tablolardan silindi
                if (WebServisSonuc == "Başarılı")
                {
                    await DisplayAlert("", "Account erfolgreich gelöscht!", "OK");
                    DependencyService.Get<DS_DosyaIslemleri>().SaveString("Email", "");
                    App.KullaniciBilgileri_Temizle();
                    await System.Threading.Tasks.Task.Delay(200);
                    // The current page of AnaSayfa.Sayfa is cast with as to Tab_Konto before
                    // GirisSayfasi is called on it.
                    var Sayfabilgilerim = AnaSayfa.Sayfa.CurrentPage as Tab_Konto;
                    Sayfabilgilerim.GirisSayfasi();
                    //Exit Codes
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                }
            }
        }


        /// <summary>
        /// Chooses the menu from what the image shows now, then hands off to the camera, the
        /// gallery, removal or a full-screen viewer.
        /// </summary>
        async void Command_Resim()
        {
            // Any source that is not a FileImageSource counts as a real picture. That covers a
            // remote URI from Doldur and a stream from a new photo, and ResimDolumu is corrected
            // to match.
            if (img_Resim.Source.GetType() != typeof(FileImageSource)) { ResimDolumu = true; }

            String Action = "";
            if (ResimDolumu == false)
            {
                Action = await DisplayActionSheet("", Kelimeler.Vazgec, null, Kelimeler.FotografCek, Kelimeler.GaleridenSec);
                if (Action == Kelimeler.FotografCek)
                {
                    // FotografCek and GaleridenSec queue their work on the main thread and return
                    // at once, so this method does not wait for the photo.
                    FotografCek();
                }
                else if (Action == Kelimeler.GaleridenSec)
                {
                    GaleridenSec();
                }
            }
            else
            {
                Action = await DisplayActionSheet("", Kelimeler.Vazgec, null, Kelimeler.ResimSil, Kelimeler.Goruntule);
                if (Action == Kelimeler.ResimSil)
                {
                    var answer = await DisplayAlert("", Kelimeler.ResimSil, "Ja", "Nein");
                    if (answer == true)
                    {
                        // Removal happens only on screen at this point. The flags make the next
                        // save delete the stored picture and write an empty name.
                        ResimDolumu = false;
                        ResimDegistiMi = true;
                        img_Resim.Source = "FotoSec.png";
                    }
                }
                else if (Action == Kelimeler.Goruntule)
                {
                    // A stream source means the picture was chosen in this session, so the viewer
                    // gets the held bytes. Otherwise it gets the remote image source itself.
                    if (img_Resim.Source.GetType() == typeof(StreamImageSource)) { await Navigation.PushAsync(new ResimGoruntule_Byte(ResimBytemiz)); }
                    else { await Navigation.PushAsync(new ResimGoruntule_Source(img_Resim.Source)); }
                }
            }
        }


        /// <summary>
        /// Picks a gallery photo and copies it into memory. It is resized with 1280 as the size
        /// argument and, when the resize returns bytes, shown as the new picture with both flags
        /// set. Every exception is caught and shown as a generic error.
        /// </summary>
        void GaleridenSec()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        await DisplayAlert("", Kelimeler.FotografIzniVer, "OK");
                        return;
                    }

                    // A null file means the user cancelled, and the page is left unchanged.
                    var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                    {
                        PhotoSize = PhotoSize.Large,
                        CompressionQuality = 92
                    });

                    if (file != null)
                    {
                        await Task.Delay(200);

                        MemoryStream memoryStream = new MemoryStream();
                        // The using blocks dispose the picked file and its stream once the copy is
                        // done; the MemoryStream keeps the data.
                        using (file)
                        using (Stream dosyaAkisi = file.GetStream())
                        {
                            await dosyaAkisi.CopyToAsync(memoryStream);
                        }

                        byte[] bytes = DependencyService.Get<DS_ResimResize>().ResizeImage(memoryStream.ToArray(), 1280);
                        // ResimBytemiz is assigned before the null check. A null resize result
                        // therefore clears any earlier bytes while the flags keep their previous
                        // values. If save then runs with ResimDolumu true, the upload is skipped
                        // and App.Global_ProfilResmi ends up empty.
                        ResimBytemiz = bytes;
                        if (bytes != null)
                        {
                            ResimDolumu = true;
                            ResimDegistiMi = true;
                            // The factory builds a fresh MemoryStream over the captured array on
                            // every call, so the image can be loaded more than once.
                            img_Resim.Source = ImageSource.FromStream(() => { return new MemoryStream(bytes); });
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
        /// Works like GaleridenSec, but with the camera. It initialises the media plugin first and
        /// stops with a message when there is no camera or capture is not supported.
        /// </summary>
        void FotografCek()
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

                    // The file is named with a 17-digit timestamp running from year down to
                    // milliseconds, so captures within the same millisecond would share a name.
                    // SaveToAlbum false keeps the photo out of the device gallery.
                    var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        Directory = "RendaRen",
                        Name = "Resim" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg",
                        SaveToAlbum = false,
                        CompressionQuality = 92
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

                        byte[] bytes = DependencyService.Get<DS_ResimResize>().ResizeImage(memoryStream.ToArray(), 1280);
                        ResimBytemiz = bytes;
                        if (bytes != null)
                        {
                            ResimDolumu = true;
                            ResimDegistiMi = true;
                            img_Resim.Source = ImageSource.FromStream(() => { return new MemoryStream(bytes); });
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
        /// The button is disabled at the start so repeated taps cannot start a second save. Every
        /// path that stays on this page turns it back on before returning.
        /// </summary>
        async void Button_Kaydet_Clicked(object sender, EventArgs e)
        {
            Button_Kaydet.IsEnabled = false;

            //KONTROLLER
            if (String.IsNullOrEmpty(E_AdiSoyadi.Text) || String.IsNullOrWhiteSpace(E_AdiSoyadi.Text))
            {
                await DisplayAlert("", Kelimeler.Kayit_Isim, "OK");
                Button_Kaydet.IsEnabled = true;
                return;
            }
            // Empty picker text is rejected. Text that differs from the selected item's
            // PostaKoduTum, including text typed without picking anything, is rejected too. So
            // SeciliPostaKodu below is never null.
            if (String.IsNullOrEmpty(Picker_PostaKodu.Text))
            {
                await DisplayAlert("", Kelimeler.Seciniz_PLZ, "OK");
                Button_Kaydet.IsEnabled = true;
                return;
            }
            if (!String.IsNullOrEmpty(Picker_PostaKodu.Text) && (Picker_PostaKodu.SelectedItem as ModelObject_PostaKodlari)?.PostaKoduTum != Picker_PostaKodu.Text)
            {
                await DisplayAlert("", Kelimeler.Seciniz_PLZ, "OK");
                Button_Kaydet.IsEnabled = true;
                return;
            }
            ModelObject_PostaKodlari SeciliPostaKodu = (Picker_PostaKodu.SelectedItem as ModelObject_PostaKodlari);
            Ilce = SeciliPostaKodu.Ilce;
            Sehir = SeciliPostaKodu.Sehir;
            PostaKodu = SeciliPostaKodu.PostaKodu;


            // Null texts become empty strings so the Replace calls and the change comparison below
            // cannot fail on null.
            if (E_Tel.Text == null) { E_Tel.Text = ""; }
            if (E_Adres.Text == null) { E_Adres.Text = ""; }
            // Apostrophes are removed from name, phone and address because these values are placed
            // inside single-quoted literals in the SQL text sent below.
            E_AdiSoyadi.Text = E_AdiSoyadi.Text.Replace("'", ""); E_Tel.Text = E_Tel.Text.Replace("'", ""); E_Adres.Text = E_Adres.Text.Replace("'", "");


            // Without a connection nothing is sent; only a message is shown and the button is
            // re-enabled.
            if (CrossConnectivity.Current.IsConnected)
            {
                // Any exception in this block closes the loading screen, re-enables the button and
                // shows the connection message, whatever the real cause was.
                try
                {
                    await Task.Delay(100);
                    LoadingEkrani.Ac();

                    if (!String.IsNullOrEmpty(E_Tel.Text))
                    {
                        // A phone number already held by any other KayitId blocks the save. An
                        // empty phone skips this check.
                        if(DependencyService.Get<WebServisimiz>().ExecScalar_Cmdint("SELECT COUNT(Tel) FROM tUsers WHERE KayitId != '" + App.Global_KullaniciId + "' AND Tel = '" + E_Tel.Text + "'") > 0)
                        {
                            LoadingEkrani.Kapat();
                            await DisplayAlert("", Kelimeler.AyniTelMevcut, "OK");
                            Button_Kaydet.IsEnabled = true;
                            return;
                        }
                    }

                    // Nothing happens to storage unless the picture was changed. With a picture
                    // present it is uploaded under a new name; with it removed, only the old file
                    // is deleted.
                    if (ResimDegistiMi == true)
                    {
                        if (ResimDolumu == true)
                        {
                            // the new photo is stored first: the old one is deleted only once that worked
                            string YeniProfilResmi = App.Global_KullaniciId + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                            if (ResimBytemiz != null)
                            {
                                if (await ResmiFirebaseUploadEt(ResimBytemiz, "Profil", YeniProfilResmi) != true) { Button_Kaydet.IsEnabled = true; LoadingEkrani.Kapat(); await DisplayAlert("", Kelimeler.HataOlustu, "OK"); return; }
                            }
                            // The old file is deleted only after a successful upload.
                            // App.Global_ProfilResmi is cleared and then set to the new name, so
                            // the UPDATE below writes whichever name is current.
                            if (!String.IsNullOrEmpty(App.Global_ProfilResmi))
                            {
                                DependencyService.Get<DS_DosyaIslemleri>().DeleteFirebase("Profil", App.Global_ProfilResmi);
                                App.Global_ProfilResmi = "";
                            }
                            if (ResimBytemiz != null)
                            {
                                App.Global_ProfilResmi = YeniProfilResmi;
                            }
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(App.Global_ProfilResmi))
                            {
                                DependencyService.Get<DS_DosyaIslemleri>().DeleteFirebase("Profil", App.Global_ProfilResmi);
                                App.Global_ProfilResmi = "";
                            }
                        }
                    }

                    // The UPDATE is sent only when a text field, the postal-code parts or the
                    // picture changed. Otherwise the page just closes. Lat and Lng are not
                    // compared, because they come from the same postal-code item.
                    if (App.Global_AdiSoyadi != E_AdiSoyadi.Text
                        || App.Global_Tel != E_Tel.Text
                        || App.Global_Sehir != Sehir || App.Global_Ilce != Ilce || App.Global_Adres != E_Adres.Text || App.Global_PostaKodu != PostaKodu
                        || ResimDegistiMi == true)
                    {
                        String WebServisSonuc = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu(
                            "UPDATE tUsers SET AdiSoyadi = '" + E_AdiSoyadi.Text + "', Tel = '" + E_Tel.Text + "',"
                            + " Adres = '" + E_Adres.Text + "', Ilce = '" + Ilce + "', Sehir = '" + Sehir + "', PostaKodu = '" + PostaKodu + "',"
                            + " Lat = '" + SeciliPostaKodu.Lat + "', Lng = '" + SeciliPostaKodu.Lng + "',"
                            + " ProfilResmi = '" + App.Global_ProfilResmi + "' "
                            + " WHERE KayitId = '" + App.Global_KullaniciId + "' ");

                        // On any reply other than the success string the page stays open and the
                        // App values keep their old contents. Storage changes made above are not
                        // rolled back.
                        if (WebServisSonuc != "Başarılı")
                        {
                            Button_Kaydet.IsEnabled = true;
                            LoadingEkrani.Kapat();
                            await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                            return;
                        }

                        // The App values are updated from the form only after the server confirmed
                        // the write, so the rest of the app sees the saved data.
                        App.Global_AdiSoyadi = E_AdiSoyadi.Text;
                        App.Global_Tel = E_Tel.Text;
                        App.Global_Sehir = Sehir;
                        App.Global_Ilce = Ilce;
                        App.Global_Adres = E_Adres.Text;
                        App.Global_PostaKodu = PostaKodu;
                        App.Global_Lat = SeciliPostaKodu.Lat;
                        App.Global_Lng = SeciliPostaKodu.Lng;

                        Button_Kaydet.IsEnabled = true;

                        // The profile tab is told to refresh before this page is popped.
                        Tab_Konto.RefreshProfilAciton();
                        await Task.Delay(100);

                        LoadingEkrani.Kapat();
                        await Navigation.PopAsync();
                        return;
                    }

                    //Exit Codes
                    await Task.Delay(100);
                    LoadingEkrani.Kapat();
                    await Navigation.PopAsync();
                }
                catch (Exception hata) { Button_Kaydet.IsEnabled = true; LoadingEkrani.Kapat(); await DisplayAlert("", Kelimeler.InternetBaglantiKontrolEt, "OK"); }
            }
            else
            {
                Button_Kaydet.IsEnabled = true;

                await DisplayAlert("", Kelimeler.UygulamaIcinInternetGerekli, "OK"); return;
            }
        }


        /// <summary>
        /// Wraps the bytes in a MemoryStream and puts them at the child path KlasorAdi/DosyaAdi in
        /// the bucket. It returns true when PutAsync completes and false on any exception, so
        /// callers never see the error itself.
        /// </summary>
        public async Task<bool> ResmiFirebaseUploadEt(byte[] Byte, String KlasorAdi, String DosyaAdi)
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream(Byte);

                await new FireBaseBizimPCL("YOUR_FIREBASE_BUCKET.appspot.com", null).Child(KlasorAdi).Child(DosyaAdi).PutAsync(memoryStream);
                return true;
            }
            catch { return false; }
        }
    }
}
