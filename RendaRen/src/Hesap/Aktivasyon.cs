/*
 * Runs the account activation screen. The user enters an e-mail and an activation code, and the
 * tap handler sends both to the web service. Each result string the service returns is mapped to
 * an alert. Two labels lead back to the previous page or ask the service to resend the code. The
 * fields ai and Frame_Giris are shared between the constructor and the handlers, so the handlers
 * can show the loading indicator and block the button while a request runs.
 */
using Plugin.Connectivity;
using System;
using Xamarin.Forms;

namespace RendaRen.Hesap
{
    /// <summary>
    /// Takes the e-mail address from the caller and pre-fills the e-mail field with it, so the user
    /// only has to type the code.
    /// </summary>
    public class Aktivasyon : ContentPage
    {
        /// <summary>
        /// These entries are fields because the tap handlers read their text after the constructor
        /// has finished.
        /// </summary>
        CustomEntry E_Email, E_AktivasyonKodu;
        /// <summary>
        /// Hidden until a request starts, and hidden again on every path that keeps the page open.
        /// </summary>
        ActivityIndicator ai;
        /// <summary>
        /// Kept as a field so the tap handler can fade the button and disable it while a request is
        /// running.
        /// </summary>
        Frame Frame_Giris;
        // Asıl Metod
        public Aktivasyon(string GelenEPosta)
        {
            BackgroundColor = App.Renk_SayfaArka;
            Title = "Konto Aktivieren";

            // Email Giris
            Image Ico_Email = new Image() { Source = "Kullanici.png", Aspect = Aspect.AspectFill, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, WidthRequest = 16, HeightRequest = 16 };
            E_Email = new CustomEntry() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = "E-Mail", Keyboard = Keyboard.Email, FontSize = 13, FontFamily = "calibri.ttf" };
            // On iOS the entry gets a fixed height of 40, because its natural height there can
            // differ from Android.
            if (Device.RuntimePlatform == Device.iOS) E_Email.HeightRequest = 40;

            E_Email.TextChanged += (s, e) =>
            {
                String text = E_Email.Text;
                if (text.Contains(" ") || text.Contains("'"))
                {
                    text = text.Replace(" ", "").Replace("'", "");
                    E_Email.Text = text;
                }
            };

            // Places the icon in column 0 and the entry in column 1 of the custom grid.
            CustomGrid g_KullaniciAdi = new CustomGrid() { Padding = 0, Margin = 0, Children = { { Ico_Email, 0, 0 }, { E_Email, 1, 0 } } };

            CustomFrame Frame_Email = new CustomFrame() { Content = g_KullaniciAdi };
            // The frame shadow is switched off on iOS only.
            if (Device.RuntimePlatform == Device.iOS) Frame_Email.HasShadow = false;

            Image Ico_Sifre = new Image() { Source = "Sifre.png", Aspect = Aspect.AspectFill, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, WidthRequest = 16, HeightRequest = 16 };
            E_AktivasyonKodu = new CustomEntry() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = "Aktivierungscode", FontSize = 13, FontFamily = "calibri.ttf" };
            if (Device.RuntimePlatform == Device.iOS) E_AktivasyonKodu.HeightRequest = 40;

            CustomGrid g_Sifre = new CustomGrid() { Padding = 0, Margin = 0, Children = { { Ico_Sifre, 0, 0 }, { E_AktivasyonKodu, 1, 0 } } };

            CustomFrame Frame_Sifre = new CustomFrame { Content = g_Sifre };
            if (Device.RuntimePlatform == Device.iOS) Frame_Sifre.HasShadow = false;

            // Logo
            Image I_Logo = new Image() { Source = "logo_Mavi.png", WidthRequest = 200 };

            // Giris Buton

            Frame_Giris = new Frame()
            {
                CornerRadius = 10,
                BackgroundColor = App.Renk_OfficialKirmizi,
                BorderColor = App.Renk_OfficialKirmizi,
                Margin = 0,
                Padding = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsClippedToBounds = true,
                Content = new StackLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Horizontal, Padding = 0, Spacing = 10, Children = { new Label() { VerticalOptions = LayoutOptions.Center, Text = "Aktivieren", TextColor = Color.White, FontSize = 14 } } }
            };
            // Tapping the red button frame runs the activation request in
            // Command_Frame_Aktivasyon.
            Frame_Giris.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(Command_Frame_Aktivasyon) });

            // Used as grid row 1, which gets no child. It stays an empty 20-unit gap between the
            // logo and the e-mail frame.
            RowDefinition rw = new RowDefinition { Height = 20 };
            Label Lbl_Giris = new Label() { Text = "Anmelden", FontSize = 12, TextColor = App.Renk_GriKoyu, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold };
            // Tapping this label just pops this page, back to whichever page pushed it.
            Lbl_Giris.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(GirisEkraninaGit) });
            Label Lbl_SifremiUnuttum = new Label() { Text = "Code erneut senden", FontSize = 12, TextColor = App.Renk_GriKoyu, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.End, FontAttributes = FontAttributes.Bold };
            // Tapping this label asks the service to send the code again to the address currently
            // in the e-mail field.
            Lbl_SifremiUnuttum.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(KoduYenidenGonderGit) });

            ai = new ActivityIndicator() { IsVisible = false, Color = App.Renk_OfficialKirmizi };

            // Ekleme

            Grid g = new Grid()
            {
                ColumnDefinitions = {
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions = {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    rw,
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) }
                }
            };
            // Row layout: 0 logo, 1 gap, 2 e-mail, 3 code, 4 button, 5 the two links, 6 indicator.
            // Every single-column item is given a column span of 2 so it fills the whole width.
            g.Children.Add(I_Logo, 0, 0);
            Grid.SetColumnSpan(I_Logo, 2);
            g.Children.Add(Frame_Email, 0, 2);
            Grid.SetColumnSpan(Frame_Email, 2);
            g.Children.Add(Frame_Sifre, 0, 3);
            Grid.SetColumnSpan(Frame_Sifre, 2);
            g.Children.Add(Frame_Giris, 0, 4);
            Grid.SetColumnSpan(Frame_Giris, 2);
            // The two links share row 5, one per column. The right-hand text is end-aligned so it
            // sits against the right edge.
            g.Children.Add(Lbl_Giris, 0, 5);
            g.Children.Add(Lbl_SifremiUnuttum, 1, 5);
            g.Children.Add(ai, 0, 6);
            Grid.SetColumnSpan(ai, 2);

            Content = new ScrollView() { Content = g, Padding = new Thickness(30, 40, 30, 30) };

            // Set last, after the TextChanged handler is attached, so the incoming address is also
            // stripped of spaces and apostrophes.
            E_Email.Text = GelenEPosta;
        }

        public async void GirisEkraninaGit()
        {
            await Navigation.PopAsync(); 
        }

        public async void KoduYenidenGonderGit()
        {
            // Makes a blocking call with the current e-mail text. Only this exact result string
            // counts as success; any other result shows the generic error.
            string Sonuc = DependencyService.Get<WebServisimiz>().cmd_OnayKoduMailiGonder(E_Email.Text);
            if (Sonuc == "E-posta gönderilmiştir")
            {
                await DisplayAlert("", Kelimeler.AktivasyonKoduYenidenGonderildi, "OK");
            }
            else
            {
                await DisplayAlert("", Kelimeler.HataOlustu, "OK");
            }
        }

        public async void Command_Frame_Aktivasyon()
        {
            // Response Animasyon
            Frame_Giris.Opacity = 0.5;
            // Brief 200 ms fade to half opacity as tap feedback, before any checks run.
            await System.Threading.Tasks.Task.Delay(200);
            Frame_Giris.Opacity = 1;

            // Stays disabled until a branch below re-enables it. Only the success branch leaves it
            // disabled, because that branch closes the page.
            Frame_Giris.IsEnabled = false;

            // Email ve Aktivasyon Kodu Dolu Mu?
            if (E_Email.Text != null && E_AktivasyonKodu.Text != null)
            {
                // İnternet Bağlantı Sorgusu
                if (CrossConnectivity.Current.IsConnected)
                {
                    // Any exception in this block, including one thrown by the service call, ends
                    // in the catch branch, which reports it as a connection problem.
                    try
                    {
                        // Yükleme Aktif Et 
                        ai.IsVisible = true;
                        ai.IsRunning = true;

                        // The indicator is made visible first, and this 300 ms await comes before
                        // the blocking service call.
                        await System.Threading.Tasks.Task.Delay(300);

                        // The service answers with a result string. Success, unknown account,
                        // already active and wrong code each get their own message; anything else
                        // gets the generic error.
                        string Sonuc = DependencyService.Get<WebServisimiz>().cmd_HesapAktivasyon(E_Email.Text, E_AktivasyonKodu.Text);
                        if (Sonuc == "Başarılı")
                        {
                            await DisplayAlert("", Kelimeler.BasariylaAktifEdildi, "OK");
                            // After a successful activation the page is popped, so the button and
                            // the indicator are not reset here.
                            await Navigation.PopAsync();
                        }
                        else if (Sonuc == "Hesap Yok")
                        {
                            // Each failure path re-enables the button before awaiting the alert,
                            // then hides the indicator once the alert is dismissed.
                            Frame_Giris.IsEnabled = true;
                            await DisplayAlert("", Kelimeler.BoyleBirEmailYok, "OK");
                            ai.IsVisible = false;
                            ai.IsRunning = false;
                        }
                        else if (Sonuc == "Aktif Hesap")
                        {
                            Frame_Giris.IsEnabled = true;
                            await DisplayAlert("", Kelimeler.DahaOnceAktiflestirilmis, "OK");
                            ai.IsVisible = false;
                            ai.IsRunning = false;
                        }
                        else if (Sonuc == "Aktivasyon Kodu Yanlış")
                        {
                            Frame_Giris.IsEnabled = true;
                            await DisplayAlert("", Kelimeler.AktivasyonKoduYanlis, "OK");
                            ai.IsVisible = false;
                            ai.IsRunning = false;
                        }
                        else
                        {
                            Frame_Giris.IsEnabled = true;
                            await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                            ai.IsVisible = false;
                            ai.IsRunning = false;
                        }
                    }
                    catch
                    {
                        // Restores the same state as the other failure paths, but shows the
                        // message asking the user to check the internet connection.
                        Frame_Giris.IsEnabled = true;
                        await DisplayAlert("", Kelimeler.InternetBaglantiKontrolEt, "OK");
                        ai.IsVisible = false;
                        ai.IsRunning = false;
                    }
                }
                else
                {
                    // Reached when the device reports no connection. No service call is attempted.
                    Frame_Giris.IsEnabled = true;
                    await DisplayAlert("", Kelimeler.UygulamaIcinInternetGerekli, "OK");
                    ai.IsVisible = false;
                    ai.IsRunning = false;
                }
            }
            else
            {
                // Reached when either field is null, for example an untouched code entry. The
                // service is not called.
                Frame_Giris.IsEnabled = true;
                await DisplayAlert("", Kelimeler.EMailAktivasyonKoduGiriniz, "OK");
                ai.IsVisible = false;
                ai.IsRunning = false;
            }
        }
    }
}
