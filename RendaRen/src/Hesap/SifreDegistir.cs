/*
 * Builds a password-change page as a five-row grid: three password fields, a red tappable frame
 * acting as the button, and a hidden spinner. A tap runs SifreDegistirCommand, which disables the
 * frame and validates the fields locally. It then checks connectivity and confirms the current
 * password against tUsers through WebServisimiz before writing the new one. On success the app's
 * main page is replaced by a fresh AnaSayfa. Every failure path re-enables the frame.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace RendaRen.Hesap
{
	public class SifreDegistir : ContentPage
	{
		#region Nesneler
		MaterialEntry E_GuncelPass, E_YeniPass, E_YeniPassTekrar;
		Frame Frame_Degistir;
		ActivityIndicator ai;
		#endregion

		public SifreDegistir()
		{
			#region Nesneler

			BackgroundColor = App.Renk_SayfaArka;
			Title = Kelimeler.Baslik_SifreDegistir;

			E_GuncelPass = new MaterialEntry
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Aktuelles Passwort",
				IsPassword = true
			};

			E_YeniPass = new MaterialEntry
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Neues Passwort",
				IsPassword = true
			};

			E_YeniPassTekrar = new MaterialEntry
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Placeholder = "Neues Passwort wiederholen",
				IsPassword = true
			};

			Frame_Degistir = new Frame
			{
				CornerRadius = 10,
				BackgroundColor = App.Renk_OfficialKirmizi,
				BorderColor = App.Renk_OfficialKirmizi,
				Margin = 0,
				Padding = 10,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				IsClippedToBounds = true,
				Content = new StackLayout
				{
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					Orientation = StackOrientation.Horizontal,
					Padding = 0,
					Spacing = 10,
					Children = {
						new Label{
							VerticalOptions = LayoutOptions.Center,
							Text = "Ändern",
							TextColor = Color.White,
							FontSize = 14,
						},
					}
				}
			};
			// A Frame has no click event, so a tap recognizer starts SifreDegistirCommand. The
			// Command starts the async void handler without awaiting it.
			Frame_Degistir.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SifreDegistirCommand) });

			// Stays hidden during local validation and is shown only once the web calls begin.
			ai = new ActivityIndicator
			{
				IsVisible = false,
				Color = App.Renk_OfficialKirmizi
			};

			#endregion
			// One star-width column and five auto-height rows. Each child is added as (view,
			// column, row), placing the controls in rows 0 to 4 in order.
			Content = new ScrollView
			{
				Content = new Grid
				{
					Padding = 25,
					RowSpacing = 5,
					ColumnDefinitions =
					{
						new ColumnDefinition{Width = new GridLength(1,GridUnitType.Star)},
					},
					RowDefinitions =
					{
						new RowDefinition{Height = new GridLength(1,GridUnitType.Auto)},
						new RowDefinition{Height = new GridLength(1,GridUnitType.Auto)},
						new RowDefinition{Height = new GridLength(1,GridUnitType.Auto)},
						new RowDefinition{Height = new GridLength(1,GridUnitType.Auto)},
						new RowDefinition{Height = new GridLength(1,GridUnitType.Auto)},
					},
					Children =
					{
						{E_GuncelPass,0,0},
						{E_YeniPass,0,1},
						{E_YeniPassTekrar,0,2},
						{Frame_Degistir,0,3},
						{ai,0,4},
					}
				}
			};
		}
		#region şifre gönder
		private async void SifreDegistirCommand()
		{
			// Dims the frame for 200 ms as tap feedback before any checks run.
			Frame_Degistir.Opacity = 0.5;
			await Task.Delay(200);
			Frame_Degistir.Opacity = 1;

			// Stays disabled until an outcome is known. Each early return below sets it back to
			// true.
			Frame_Degistir.IsEnabled = false;

			// Checks run in order and stop at the first failure: current password, new password,
			// repetition, then equality. Whitespace-only text counts as empty.
			if (string.IsNullOrEmpty(E_GuncelPass.Text) || string.IsNullOrWhiteSpace(E_GuncelPass.Text))
			{
				await DisplayAlert("", Kelimeler.GuncelSifreGir, "OK");
				Frame_Degistir.IsEnabled = true;
				return;
			}
			else if (string.IsNullOrEmpty(E_YeniPass.Text) || string.IsNullOrWhiteSpace(E_YeniPass.Text))
			{
				await DisplayAlert("", Kelimeler.YeniSifreyiYenidenYaz, "OK");
				Frame_Degistir.IsEnabled = true;
				return;
			}
			else if (string.IsNullOrEmpty(E_YeniPassTekrar.Text) || string.IsNullOrWhiteSpace(E_YeniPassTekrar.Text))
			{
				await DisplayAlert("", Kelimeler.YeniSifreyiYenidenYaz, "OK");
				Frame_Degistir.IsEnabled = true;
				return;
			}
			else if (E_YeniPass.Text != E_YeniPassTekrar.Text)
			{
				// C# string inequality is ordinal and case-sensitive, so "abc" against "Abc" shows
				// the mismatch alert.
				await DisplayAlert("", Kelimeler.SifrelerUyusmuyor, "OK");
				Frame_Degistir.IsEnabled = true;
				return;
			}
			else
			{
				// Connectivity is checked only after local validation passes, so an offline user
				// still sees field messages first.
				if (CrossConnectivity.Current.IsConnected)
				{
					try
					{
						ai.IsVisible = true;
						ai.IsRunning = true;
						// The awaited pause yields to the UI loop, so the spinner can appear
						// before the synchronous web calls below.
						await Task.Delay(300);
						// the current password must be the stored one (compared case-sensitively)
						if (DependencyService.Get<WebServisimiz>().ExecScalar_Cmdint("SELECT COUNT(KayitId) FROM tUsers WHERE KayitId = '" + App.Global_KullaniciId + "' AND Pass = @p0 COLLATE Latin1_General_CS_AS", E_GuncelPass.Text) == 0)
						{
							// A count of 0 means no row pairs this user id with the typed
							// password. The user gets the same prompt as for an empty current
							// password.
							Frame_Degistir.IsEnabled = true;
							await DisplayAlert("", Kelimeler.GuncelSifreGir, "OK");
							ai.IsVisible = false;
							ai.IsRunning = false;
							return;
						}
						// The new password is sent as @p0. The returned string decides success:
						// only "Başarılı" counts, and any other value takes the error branch.
						var Kontrol = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tUsers SET Pass = @p0 WHERE KayitId = '" + App.Global_KullaniciId + "'", E_YeniPass.Text);

						if (Kontrol == "Başarılı")
						{
							await DisplayAlert("", Kelimeler.SifreDegistirildi, "OK");
							// Setting MainPage discards the current navigation stack instead of
							// popping back to the previous page.
							App.Current.MainPage = new NavigationPage(new AnaSayfa()) { BarBackgroundColor = App.Renk_OfficialKirmizi, BarTextColor = Color.White };
						}
						else
						{
							Frame_Degistir.IsEnabled = true;
							await DisplayAlert("", Kelimeler.HataOlustu, "OK");
							ai.IsVisible = false;
							ai.IsRunning = false;
						}
					}
					catch
					{
						// Any exception from the web calls lands here and is reported as a
						// connection problem.
						Frame_Degistir.IsEnabled = true;
						await DisplayAlert("", Kelimeler.InternetBaglantiKontrolEt, "OK");
						ai.IsVisible = false;
						ai.IsRunning = false;
					}
				}
				else
				{
					// No network: the page alerts without contacting the service.
					Frame_Degistir.IsEnabled = true;
					await DisplayAlert("", Kelimeler.UygulamaIcinInternetGerekli, "OK");
					ai.IsVisible = false;
					ai.IsRunning = false;
				}
			}
		}
		#endregion
	}
}
