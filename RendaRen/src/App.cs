/*
 * Sets up the Xamarin.Forms application. The constructor loads the saved user's profile into
 * static fields, or fills anonymous defaults, then starts a device log write and shows the start
 * page inside a navigation bar. The static colour, storage-address, device and user fields are
 * state shared by every page and background task; the user fields are written by the fill, default
 * and clear methods here. Three background helpers send a view-count update, an ad-error row or a
 * device log row through the injected web service, each only when a connection is reported. The
 * remaining methods build small loading, error and not-found views.
 */
using Plugin.Connectivity;
using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RendaRen
{
    /// <summary>
    /// Everything here is static except the lifecycle overrides and the private page builders, so
    /// any value set by one page or background task is seen by all others.
    /// </summary>
    public class App : Application
    {
        //  ANA RENKLER ------------------------------------
        public static Color Renk_GriAcik               = Color.FromHex("f0f0f0");
        public static Color Renk_GriOrta               = Color.FromHex("E3E3E3");
        public static Color Renk_Gri229                = Color.FromHex("E5E5E5");
        public static Color Renk_Gri5F                 = Color.FromHex("5F5F5F");
        public static Color Renk_Gri64                 = Color.FromHex("646464");
        public static Color Renk_GriKoyu               = Color.DarkGray;
        public static Color Renk_GriKoyuYazi           = Color.FromHex("383838");
        public static Color Kenarlik_OrtaGri_Renk      = Color.FromHex("E3E3E3");
        public static Color AltBolum_AcikGri_Renk      = Color.FromHex("F6F6F6");
        public static Color Renk_KoyuGriYazi           = Color.FromHex("383838");
        public static Color Renk_Kirmizi               = Color.FromHex("#DB4437");
        public static Color Renk_Turuncu               = Color.FromHex("FF8700");
        public static Color Renk_Mavi                  = Color.FromHex("2191FF");
        public static Color Renk_Yesil                 = Color.FromHex("27ae60");
        public static Color Renk_SayfaArka             = Color.FromHex("fcfcfc");
        /// <summary>
        /// Used as the navigation bar background in the constructor.
        /// </summary>
        public static Color Renk_OfficialKirmizi       = Color.FromHex("277ece");

        // FIREBASE ------------------------------------
        public static string FirebaseURL                  = "https://realtime-db.example/";
        /// <summary>
        /// Static initializers run in textual order, so FirebaseURL must stay declared above this
        /// line or the client would be built with a null address. One client instance is shared for
        /// the whole app.
        /// </summary>
        public static Firebase.Xamarin.Database.FirebaseClient firebase = new Firebase.Xamarin.Database.FirebaseClient(FirebaseURL);

        /// <summary>
        /// Holds only the tail of a German loading message and starts with a space, so callers must
        /// put the subject in front of it.
        /// </summary>
        public static string Alm_Yukleniyor = " werden geladen...";
        /// <summary>
        /// In the Firebase Storage REST form, an object name goes between one of these prefixes and
        /// StorageAdresSon. The %2F is an encoded slash selecting the folder.
        /// </summary>
        public static string StorageAdresProfil = "https://firebasestorage.googleapis.com/v0/b/sample-bucket.example/o/Profil%2F";
        public static string StorageAdres = "https://firebasestorage.googleapis.com/v0/b/sample-bucket.example/o/Ilan%2F";
        public static string StorageAdresSon = "?alt=media";

        /// <summary>
        /// Device values stay empty until LogMobileYazTask fills them on a background thread; the
        /// ad-error insert reads them as they are at that moment.
        /// </summary>
        public static string IMEIveyaSIM = "";
        public static string TlfNo = "";
        public static string MarkaModel = "";

        // Kullanıcı Bilgileri
        public static int Global_KullaniciId = 0;
        /// <summary>
        /// Profile of the current user. It is filled by KullaniciBilgileri_Doldur, set to anonymous
        /// defaults by KullaniciBilgileri_DoldurFake and emptied by KullaniciBilgileri_Temizle.
        /// Global_KullaniciId stays 0 when no user is loaded, and that 0 is written into ad-error
        /// rows unchanged.
        /// </summary>
        public static string Global_AdiSoyadi = "";
        public static string Global_Email = "";
        public static string Global_Tel = "";
        public static string Global_Adres = "";
        public static string Global_Ilce = "";
        public static string Global_PostaKodu = "";
        public static string Global_Sehir = "";
        /// <summary>
        /// Coordinates are kept as strings; the anonymous defaults use a dot as the decimal
        /// separator.
        /// </summary>
        public static string Global_Lat = "";
        public static string Global_Lng = "";
        public static string Global_ProfilResmi = "";
        public static string Global_OzelYetki = "";

        /// <summary>
        /// Written into the ad-error and device log rows; the log insert wraps it in quotes, while
        /// the error insert appends it bare.
        /// </summary>
        public static int Versiyon = 6;

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. A null value is returned unchanged.
        /// </summary>
        private static string SqlMetin(string Deger)
        {
            return Deger == null ? Deger : Deger.Replace("'", "''");
        }

        /// <summary>
        /// The lambda discards the task returned by GosterimArtir, so this task completes as soon
        /// as the update has been queued, not when it has run.
        /// </summary>
        public static Task GosterimTask(int KayitId)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                GosterimArtir(KayitId);
            });
        }

        /// <summary>
        /// Increments the view counter of one listing in a task that no caller awaits. Any error
        /// from the web service is swallowed, so a failed increment leaves no trace.
        /// </summary>
        public static Task GosterimArtir(int KayitId)
        {
            // The source is set only in the catch, so the returned task never reports success and
            // only faults if the connectivity check itself throws.
            var taskCompletionSource = new TaskCompletionSource<bool>();
            try
            {
                // With no connection, nothing is sent and nothing is queued for later.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            // KayitId is an int, so the quoted value contains only digits and
                            // perhaps a minus sign.
                            DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tIlanlar SET Goruntuleme = Goruntuleme + 1 WHERE KayitId = '" + KayitId + "'");
                        }
                        catch { }
                    });
                }

            }
            catch (Exception eee) { taskCompletionSource.SetException(eee); }
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Same pattern as GosterimTask: the returned task ends once the error insert has been
        /// queued.
        /// </summary>
        public static Task ReklamGoruntulenemiyor(int HataKodu)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                ReklamGoruntulenemiyorTask(HataKodu);
            });
        }

        /// <summary>
        /// Records a failed ad load with the given error code, using the same connectivity check,
        /// swallowed errors and unset task source as GosterimArtir.
        /// </summary>
        public static Task ReklamGoruntulenemiyorTask(int HataKodu)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();
            try
            {
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            // String values go through SqlMetin, numbers are appended bare, and
                            // sysdatetime() lets the SQL Server stamp the row. IMEIveyaSIM and
                            // MarkaModel are empty here if no device log write has run yet.
                            DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("INSERT INTO tHatalarReklam " +
                                "(KullaniciId, TarihSaat, HataKodu, CihazPlatform, IMEI, Versiyon, MarkaModel) VALUES (" +
                                Global_KullaniciId + ", sysdatetime(), " + HataKodu + ", '" + Device.RuntimePlatform + "',  '" + SqlMetin(IMEIveyaSIM) + "', " + Versiyon + ", '" + SqlMetin(MarkaModel) + "'" + ") ");
                        }
                        catch { }
                    });
                }

            }
            catch (Exception eee) { taskCompletionSource.SetException(eee); }
            return taskCompletionSource.Task;
        }        

        /// <summary>
        /// Order matters here: user state is settled before the log write and before the first page
        /// is built.
        /// </summary>
        public App()
        {
            // A null or empty saved e-mail selects the anonymous path.
            Global_Email = DependencyService.Get<DS_DosyaIslemleri>().GetString("Email");
            if (!string.IsNullOrEmpty(Global_Email))
            {
                // Runs synchronously, so the constructor waits for the profile query. On any
                // failure that method clears the user fields instead of throwing.
                KullaniciBilgileri_Doldur(Global_Email);
                // Not awaited; the log row is written in the background.
                LogMobileYaz(Global_Email);
            }
            else
            {
                KullaniciBilgileri_DoldurFake();
                // Anonymous sessions are logged with this literal word in the e-mail column.
                LogMobileYaz("Vatandaş");
            }

            // Initialised before AnaSayfa is constructed below.
            DLToolkit.Forms.Controls.FlowListView.Init();

            NavigationPage AnaNavigationPage = new NavigationPage(new AnaSayfa());
            AnaNavigationPage.BarBackgroundColor = Renk_OfficialKirmizi;
            AnaNavigationPage.BarTextColor = Color.White;
            MainPage = AnaNavigationPage;
        }

        //  F I R E B A S E  LOG
        public static Task LogMobileYaz(string EMail)
        {
            // The returned task completes once LogMobileYazTask has queued its work, not when the
            // row is written.
            return System.Threading.Tasks.Task.Run(() =>
            {
                LogMobileYazTask(EMail);
            });
        }

        //  F I R E B A S E  LOG
        public static Task LogMobileYazTask(string EMail)
        {
            var taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<bool>();
            try
            {
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            // Log Mobil
                            IMEIveyaSIM = DependencyService.Get<DS_CihazBilgileri>().GetIMEI();
                            TlfNo = DependencyService.Get<DS_CihazBilgileri>().GetTlfNo();
                            MarkaModel = DependencyService.Get<DS_CihazBilgileri>().GetMarkaModel();

                            // Device info is fetched just before the insert, so the shared device
                            // fields are refreshed on each call. The e-mail is passed as a
                            // separate argument for the @p0 placeholder, while the other values
                            // are built into the text; the push token is read from the plugin at
                            // this moment.
                            DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("INSERT INTO tLogMobil " +
                                "(EPosta, CihazPlatform, IMEI, Token, Versiyon, TelNo, MarkaModel) " +
                                "VALUES (@p0, '" + Device.RuntimePlatform + "','" + SqlMetin(IMEIveyaSIM) + "', '" + SqlMetin(Plugin.PushNotification.CrossPushNotification.Current.Token) + "', '" + Versiyon + "', '" + SqlMetin(TlfNo) + "', '" + SqlMetin(MarkaModel) + "'" + ")", EMail);
                        }
                        catch { }
                    });
                }
            }
            catch (Exception eee) { taskCompletionSource.SetException(eee); }
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Stores the given e-mail first, then loads the active user with that e-mail. Any
        /// exception, from the query, a short result array or a non-numeric id, clears every user
        /// field, including the e-mail just stored.
        /// </summary>
        public static void KullaniciBilgileri_Doldur(string GelenEmail)
        {
            try
            {
                Global_Email = GelenEmail;

                // The second argument is passed to the web service together with the query, and
                // the e-mail fills @p0.
                string[] KullaniciBilgiler = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi("SELECT KayitId, AdiSoyadi, Tel, Adres, Ilce, PostaKodu, Sehir, Lat, Lng, ProfilResmi, OzelYetki FROM tUsers WHERE Durumu = 'Aktif' AND EPosta = @p0", "tKullanicilar", GelenEmail);

                // Reading starts at index 1 and walks through index 11 in column order. For
                // example, the id comes from element 1 and OzelYetki from element 11, so the array
                // needs at least 12 entries or the catch runs.
                int SayacKullanici = 1;
                Global_KullaniciId = Convert.ToInt32(KullaniciBilgiler[SayacKullanici]); SayacKullanici++;
                Global_AdiSoyadi = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_Tel = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_Adres = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_Ilce = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_PostaKodu = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_Sehir = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_Lat = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_Lng = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_ProfilResmi = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
                Global_OzelYetki = KullaniciBilgiler[SayacKullanici]; SayacKullanici++;
            }
            catch { KullaniciBilgileri_Temizle(); }
        }

        /// <summary>
        /// Defaults for a user who is not signed in: no identity, but a fixed district, postcode,
        /// city and coordinates, so location-based code still has values.
        /// </summary>
        public static void KullaniciBilgileri_DoldurFake()
        {
            Global_Email = "";
            Global_KullaniciId = 0;
            Global_AdiSoyadi = "";
            Global_Tel = "";
            Global_Adres = "";
            Global_Ilce = "Berlin";
            Global_PostaKodu = "10178";
            Global_Sehir = "Berlin";
            Global_Lat = "52.5234743092278";
            Global_Lng = "13.4122033308763";
            Global_ProfilResmi = "";
            Global_OzelYetki = "";
        }

        /// <summary>
        /// Resets every user field to empty and the id to 0, unlike the defaults method, which
        /// keeps a location.
        /// </summary>
        public static void KullaniciBilgileri_Temizle()
        {
            Global_Email = "";
            Global_KullaniciId = 0;
            Global_AdiSoyadi = "";
            Global_Tel = "";
            Global_Adres = "";
            Global_Ilce = "";
            Global_PostaKodu = "";
            Global_Sehir = "";
            Global_Lat = "";
            Global_Lng = "";
            Global_ProfilResmi = "";
            Global_OzelYetki = "";
        }

        /// <summary>
        /// Null or empty input yields the sentinel of 1 January 1900 rather than an exception.
        /// Other input is parsed with Turkish culture rules (day before month), and text that
        /// cannot be parsed makes DateTime.Parse throw FormatException.
        /// </summary>
        public static DateTime ConvertStringToDateTime(string Tarih)
        {
            if (string.IsNullOrEmpty(Tarih))
            {
                return new DateTime(1900, 1, 1);
            }

            return DateTime.Parse(Tarih, new CultureInfo("tr-TR"));
        }

        // S T A R T
        protected override void OnStart()
        {
            // PUSH  BAŞLA

            Plugin.PushNotification.CrossPushNotification.Current.OnTokenRefresh += (s, p) =>
            {
                // Only iOS devices with a connection react to a new token; on other platforms the
                // refresh is ignored here.
                if (CrossConnectivity.Current.IsConnected == true && Device.RuntimePlatform == Device.iOS)
                {
                    // This value is short-lived: LogMobileYazTask reassigns IMEIveyaSIM from the
                    // device service before it builds the insert.
                    IMEIveyaSIM = p.Token;

                    if (!string.IsNullOrEmpty(Global_Email))
                    {
                        LogMobileYaz(Global_Email);
                    }
                    else
                    {
                        LogMobileYaz("Vatandaş");
                    }
                }
            };

            // The received and opened handlers are subscribed but do nothing.
            Plugin.PushNotification.CrossPushNotification.Current.OnNotificationReceived += (s, p) =>
            {
            };

            Plugin.PushNotification.CrossPushNotification.Current.OnNotificationOpened += (s, p) =>
            {
            };
        }
      
        /// <summary>
        /// Sleep and resume do no work, so connectivity and user state are not refreshed when the
        /// app returns.
        /// </summary>
        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// Full-page message shown when no internet is available: one centred German label.
        /// </summary>
        private ContentPage InternetBaglantisiYokHataEkraniPage()
        {
            var nContenPage = new ContentPage();
            var nStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = "Die App benötigt Internet!",
                    }
                }
            };
            nContenPage.Content = nStackLayout;
            return nContenPage;
        }

        /// <summary>
        /// Same layout as the no-internet page, with a German message asking the user to try again
        /// after a connection error.
        /// </summary>
        private ContentPage UygulamaAcilmadiHataEkraniPage()
        {
            var nContenPage = new ContentPage();
            var nStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = "Leider, ein Verbindungsfehler ist aufgetreten. Bitte versuchen Sie es erneut!",
                    }
                }
            };
            nContenPage.Content = nStackLayout;
            return nContenPage;
        }

        /// <summary>
        /// Same layout with caller-supplied text.
        /// </summary>
        private ContentPage HataEkraniPage(string Gelen)
        {
            var nContenPage = new ContentPage();
            var nStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = Gelen,
                    }
                }
            };
            nContenPage.Content = nStackLayout;
            return nContenPage;
        }

        /// <summary>
        /// Returns a view, not a page, so callers can swap it in as a page's content while data
        /// loads. The label sits above a running spinner, both centred.
        /// </summary>
        public static View PageYukleniyor(string Mesaj)
        {
            StackLayout VerilerYukleniyor_StackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = Mesaj,
                        HorizontalTextAlignment =  TextAlignment.Center,
                        FontSize = 15,
                    },
                    new ActivityIndicator
                    {
                        IsRunning = true
                    }
                }
            };
            return VerilerYukleniyor_StackLayout;
        }

        /// <summary>
        /// Fixed German error text under the image Hata.png, centred without expanding.
        /// </summary>
        public static View PageHata()
        {
            StackLayout HataVar_StackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Image
                    {
                            Source = "Hata.png",
                            HorizontalOptions = LayoutOptions.Center
                    },
                    new Label
                    {
                        Text = "Fehler ist aufgetreten",
                        HorizontalTextAlignment =  TextAlignment.Center,
                        FontSize = 15,
                     }
                }
            };
            return HataVar_StackLayout;
        }

        /// <summary>
        /// Centred label with the caller's message and no image or spinner.
        /// </summary>
        public static View PageKayitBulunamadi(string Mesaj)
        {
            StackLayout VeriYok_StackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        Text = Mesaj,
                        HorizontalTextAlignment =  TextAlignment.Center,
                        FontSize = 15,
                     }
                }
            };
            return VeriYok_StackLayout;
        }

        /// <summary>
        /// Waits 100 ms before building, then stacks the message and spinner in an expanding centre
        /// area and puts GelenView in a bottom-aligned area.
        /// </summary>
        public static async Task<View> PageYukleniyor(string Mesaj, View GelenView)
        {
            await Task.Delay(100);

            StackLayout MCL = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            #region Center
            StackLayout StackLayout_Orta = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = Mesaj,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment =  TextAlignment.Center,
                        HorizontalTextAlignment =  TextAlignment.Center,
                        FontSize = 15,
                    },
                    new ActivityIndicator
                    {
                        IsRunning = true,
                        VerticalOptions = LayoutOptions.Center
                    }
                }
            };

            MCL.Children.Add(StackLayout_Orta);
            #endregion

            #region BOTTOM
            // End alignment keeps the caller's view below the centred block.
            StackLayout StackLayout_Alt = new StackLayout
            {
                VerticalOptions = LayoutOptions.End
            };
            StackLayout_Alt.Children.Add(GelenView);

            MCL.Children.Add(StackLayout_Alt);
            #endregion

            return MCL;
        }

        /// <summary>
        /// Two-area layout like the async loading view, without the spinner or delay. The outer
        /// stack keeps its default vertical options instead of FillAndExpand.
        /// </summary>
        public static View PageHata(string Mesaj, View GelenView)
        {
            StackLayout MCL = new StackLayout();

            #region Center
            StackLayout StackLayout_Orta = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = Mesaj,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment =  TextAlignment.Center,
                        HorizontalTextAlignment =  TextAlignment.Center,
                        FontSize = 15,
                    }
                }
            };

            MCL.Children.Add(StackLayout_Orta);
            #endregion

            #region BOTTOM
            StackLayout StackLayout_Alt = new StackLayout
            {
                VerticalOptions = LayoutOptions.End
            };
            StackLayout_Alt.Children.Add(GelenView);

            MCL.Children.Add(StackLayout_Alt);
            #endregion

            return MCL;
        }

        /// <summary>
        /// Identical layout to PageHata with a message and view; only the intended message differs.
        /// </summary>
        public static View PageKayitBulunamadi(string Mesaj, View GelenView)
        {
            StackLayout MCL = new StackLayout();

            #region Center
            StackLayout StackLayout_Orta = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = Mesaj,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment =  TextAlignment.Center,
                        HorizontalTextAlignment =  TextAlignment.Center,
                        FontSize = 15,
                    }
                }
            };

            MCL.Children.Add(StackLayout_Orta);
            #endregion

            #region BOTTOM
            StackLayout StackLayout_Alt = new StackLayout
            {
                VerticalOptions = LayoutOptions.End
            };
            StackLayout_Alt.Children.Add(GelenView);

            MCL.Children.Add(StackLayout_Alt);
            #endregion

            return MCL;
        }
    }
}
