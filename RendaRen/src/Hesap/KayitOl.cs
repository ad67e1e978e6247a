/*
 * Runs the registration screen. Four text fields are checked locally in a fixed order, the first
 * failure shows its own message, and the handler returns there. The web service is then asked
 * whether the e-mail already exists. Only if the count is zero is the account created, after which
 * this page is replaced by the activation page with the same address.
 */
using Xamarin.Forms;
using Plugin.Connectivity;

namespace RendaRen.Hesap
{
    public class KayitOl : ContentPage
    {
        /// <summary>
        /// These entries are fields because the tap handler validates and sends their text.
        /// </summary>
        MaterialEntry E_AdiSoyadi, E_Email, E_Pass, E_PassTekrar;
        Frame Frame_KayitOl;
        ActivityIndicator ai;

        /// <summary>
        /// Builds a single-column grid with a 25-unit padding and 5-unit row spacing, inside a
        /// scroll view.
        /// </summary>
        public KayitOl()
        {
            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_KayitOl;

            // Email Giris
            E_AdiSoyadi = new MaterialEntry() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = "Name", Keyboard = Keyboard.Text };
            E_Email = new MaterialEntry() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = "E-Mail", Keyboard = Keyboard.Email };
            // Both password entries mask their input. Their texts are compared for equality before
            // any request is sent.
            E_Pass = new MaterialEntry() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = "Passwort", IsPassword = true };
            E_PassTekrar = new MaterialEntry() { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = "Passwort wiederholen", IsPassword = true };

            // Datenschutz
            Label Lbl_DatenSchutz = new Label() { Text = "Mit der Registrierung erklärst du dich einverstanden mit unserer Datenschutzerklärung", FontSize = 11 };

            // Kayit Ol Buton
            Frame_KayitOl = new Frame()
            {
                CornerRadius = 10,
                BackgroundColor = App.Renk_OfficialKirmizi,
                BorderColor = App.Renk_OfficialKirmizi,
                Margin = 0,
                Padding = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsClippedToBounds = true,
                Content = new StackLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, Orientation = StackOrientation.Horizontal, Padding = 0, Spacing = 10, Children = { new Label() { VerticalOptions = LayoutOptions.Center, Text = "Registrieren", TextColor = Color.White, FontSize = 14 } } }
            };
            // Tapping the frame runs Command_Frame_KayitOl, which holds all of the validation and
            // request logic.
            Frame_KayitOl.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(Command_Frame_KayitOl) });

            ai = new ActivityIndicator() { IsVisible = false, Color = App.Renk_OfficialKirmizi };


            // Ekleme
            Grid g = new Grid()
            {
                RowSpacing = 5,
                Padding = 25,
                ColumnDefinitions = {
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions = {
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) }
                    
                }
            };
            // Rows 0 to 6, one child each: name, e-mail, password, repeat password, privacy note,
            // button, indicator.
            g.Children.Add(E_AdiSoyadi, 0, 0);
            g.Children.Add(E_Email, 0, 1);
            g.Children.Add(E_Pass, 0, 2);
            g.Children.Add(E_PassTekrar, 0, 3);
            g.Children.Add(Lbl_DatenSchutz, 0, 4);
            g.Children.Add(Frame_KayitOl, 0, 5);
            g.Children.Add(ai, 0, 6);
            Content = new ScrollView() { Content = g };
        }


        /// <summary>
        /// The flow is tap feedback, then local checks, then the connectivity check, then the
        /// duplicate-email query, then registration. The button is disabled after the fade and
        /// re-enabled on every path except success.
        /// </summary>
        async void Command_Frame_KayitOl()
        {
            // Response Animasyon
            Frame_KayitOl.Opacity = 0.5;
            await System.Threading.Tasks.Task.Delay(200);
            Frame_KayitOl.Opacity = 1;

            // Alanlar dolu mu ?
            Frame_KayitOl.IsEnabled = false;
            // Text that is null, empty or whitespace-only is rejected. For example, "   " fails
            // this check.
            if (string.IsNullOrEmpty(E_AdiSoyadi.Text) || string.IsNullOrWhiteSpace(E_AdiSoyadi.Text))
            {
                await DisplayAlert("", Kelimeler.Kayit_Isim, "OK");
                Frame_KayitOl.IsEnabled = true;
                return;
            }
            // The only format rule is that the text contains "@". "a@b" passes, while "ab.de"
            // shows the e-mail message.
            if (string.IsNullOrEmpty(E_Email.Text) || string.IsNullOrWhiteSpace(E_Email.Text) || !E_Email.Text.Contains("@"))
            {
                await DisplayAlert("", Kelimeler.Kayit_Mail, "OK");
                Frame_KayitOl.IsEnabled = true;
                return;
            }
            if (string.IsNullOrEmpty(E_Pass.Text) || string.IsNullOrWhiteSpace(E_Pass.Text))
            {
                await DisplayAlert("", Kelimeler.Kayit_Sifr, "OK");
                Frame_KayitOl.IsEnabled = true;
                return;
            }
            if (string.IsNullOrEmpty(E_PassTekrar.Text) || string.IsNullOrWhiteSpace(E_PassTekrar.Text))
            {
                await DisplayAlert("", Kelimeler.Kayit_SifrYenile, "OK");
                Frame_KayitOl.IsEnabled = true;
                return;
            }
            // Uses exact, case-sensitive string equality. "Abc" and "abc" count as different
            // passwords.
            if (E_Pass.Text != E_PassTekrar.Text)
            {
                await DisplayAlert("", Kelimeler.SifrelerUyusmuyor, "OK");
                Frame_KayitOl.IsEnabled = true;
                return;
            }

            // İnternet Bağlantı Sorgusu
            if (CrossConnectivity.Current.IsConnected)
            {
                // Any exception thrown by either service call lands in the catch branch, which
                // reports it as a connection problem.
                try
                {
                    // Yükleme Aktif Et 
                    ai.IsVisible = true;
                    ai.IsRunning = true;

                    await System.Threading.Tasks.Task.Delay(300);

                    // The e-mail is passed as the value for @p0 rather than being written into the
                    // SQL text. The query returns how many users already have this address.
                    int EpostaVarmi = DependencyService.Get<WebServisimiz>().ExecScalar_Cmdint("SELECT COUNT(EPosta) FROM tUsers WHERE EPosta = @p0", E_Email.Text);

                    // Eğer Böyle Bir Email Mevcutsa
                    if (EpostaVarmi > 0)
                    {
                        // A count above zero means the address is taken. Nothing is registered,
                        // and the form is re-enabled.
                        await DisplayAlert("", Kelimeler.AyniEpostaMevcut, "OK");
                        Frame_KayitOl.IsEnabled = true;
                        ai.IsVisible = false;
                        ai.IsRunning = false;
                    }
                    // Eğer Girilen Email Mevcut Değilse
                    else
                    {
                        // Sends name, e-mail, an empty string and the password. Only the exact
                        // result string "Başarılı" counts as success.
                        string Sonuc = DependencyService.Get<WebServisimiz>().cmd_KayitOl(E_AdiSoyadi.Text, E_Email.Text, "", E_Pass.Text);

                        if (Sonuc == "Başarılı")
                        {
                            await DisplayAlert("", Kelimeler.AktivasyonYap, "OK");
                            // Order matters here: first the registration page is popped, then
                            // after a 100 ms pause the activation page is pushed through
                            // Tab_Konto's navigation, pre-filled with the same e-mail.
                            await Navigation.PopAsync();
                            await System.Threading.Tasks.Task.Delay(100);
                            await Tab_Konto.Navigationumuz.PushAsync(new Aktivasyon(E_Email.Text));
                        }
                        else
                        {
                            // Any result other than success re-enables the button and shows the
                            // generic error.
                            Frame_KayitOl.IsEnabled = true;
                            await DisplayAlert("", Kelimeler.HataOlustu, "OK");
                            ai.IsVisible = false;
                            ai.IsRunning = false;
                        }
                    }
                }
                catch
                {
                    // Restores the form the same way as the other failure paths, with the
                    // connection message.
                    Frame_KayitOl.IsEnabled = true;
                    await DisplayAlert("", Kelimeler.InternetBaglantiKontrolEt, "OK");
                    ai.IsVisible = false;
                    ai.IsRunning = false;
                }
            }
            else
            {
                // Reached when the device reports no connection, so neither service call is made.
                Frame_KayitOl.IsEnabled = true;
                await DisplayAlert("", Kelimeler.UygulamaIcinInternetGerekli, "OK");
                ai.IsVisible = false;
                ai.IsRunning = false;
            }
        }
    }
}
