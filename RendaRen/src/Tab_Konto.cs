/*
 * Builds a page that shows one of two views in place: a sign-in form when App.Global_Email is
 * empty, or an account menu otherwise. GirisSayfasi and HesapSayfasi each replace the page's
 * Content and background, so the page switches between them without being recreated. A successful
 * check in Command_Frame_Giris calls HesapSayfasi, and the sign-out row of the menu calls
 * GirisSayfasi. The menu is two non-scrolling lists bound to Listeler1 and Listeler2, drawn by the
 * nested cell classes and backed by the nested model, whose change notifications let PRYenile
 * update the profile row in place. The static RefreshProfilAciton and Navigationumuz fields give
 * other code the latest instance's refresh method and navigation stack.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using FFImageLoading.Forms;
using Plugin.Connectivity;

namespace RendaRen
{
    public class Tab_Konto : ContentPage
    {
		/// <summary>
		/// Static, so it holds the navigation of whichever instance was constructed last; the
		/// inactive-account branch of Command_Frame_Giris pushes through it rather than through
		/// this page's own Navigation.
		/// </summary>
		public static INavigation Navigationumuz;

	    private CustomEntry E_Email;
	    private CustomEntry E_Sifre;
	    private Switch BeniHatirla;
		private ActivityIndicator ai;
		private Frame Frame_Giris;

	    /// <summary>
	    /// Set by HesapSayfasi to this instance's PRYenile, so other code can refresh the name and
	    /// photo in the first list; it stays null until the account view has been built at least
	    /// once.
	    /// </summary>
	    public static Action RefreshProfilAciton;

		/// <summary>
		/// Both lists are created only by HesapSayfasi; while the sign-in form is showing they are
		/// null or left over from an earlier account view.
		/// </summary>
		private ListViewNoScroll ListViewFollow1;
		private ListViewNoScroll ListViewFollow2;

		public Tab_Konto()
		{
			Navigationumuz = Navigation;

			// A null or empty global email builds the sign-in form; any other value goes straight
			// to the account view.
			if (string.IsNullOrEmpty(App.Global_Email))
			{
				GirisSayfasi();
			}
			else
			{
				HesapSayfasi();
			}
		}

		public void GirisSayfasi()
		{
			BackgroundColor = App.Renk_SayfaArka;

			AnaSayfa.Sayfa.ToolbarKaldir();

			var emailIcon = new Image
			{
				Source = "Kullanici.png",
				WidthRequest = 16,
				HeightRequest = 16,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};

			E_Email = new CustomEntry
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Email,
				Placeholder = "E-Mail",
				FontSize = 13,
				FontFamily = "calibri.ttf"
			};
			// On iOS only, the entries get an explicit 40-unit height and the frames below drop
			// their shadow; the other platforms keep the defaults.
			if (Device.RuntimePlatform == Device.iOS)
			{
				E_Email.HeightRequest = 40;
			}

			// Strips spaces and apostrophes as they are typed, e.g. "a b'c" becomes "abc". Writing
			// E_Email.Text back raises TextChanged again, but the cleaned text contains neither
			// character, so that second pass changes nothing and the loop ends.
			E_Email.TextChanged += (s, e) =>
			{

				string girdi = E_Email.Text;
				if (girdi.Contains(" ") || girdi.Contains("'"))
				{

					girdi = girdi.Replace(" ", "").Replace("'", "");
					E_Email.Text = girdi;

				}

			};

			// The icon goes in column 0 and the entry in column 1; no row or column definitions
			// are given here.
			var main_Email = new CustomGrid
				{
					Padding = 0,
					Margin = 0
				};
			main_Email.Children.Add(emailIcon, 0, 0);
			main_Email.Children.Add(E_Email, 1, 0);

			var frame_Email = new CustomFrame
			{
				Content = main_Email
			};
			if (Device.RuntimePlatform == Device.iOS)
			{
				frame_Email.HasShadow = false;
			}

			var sifreIcon = new Image
			{
				Source = "Sifre.png",
				WidthRequest = 16,
				HeightRequest = 16,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};

			E_Sifre = new CustomEntry
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsPassword = true,
				Placeholder = "Passwort",
				FontSize = 13,
				FontFamily = "calibri.ttf"
			};
			if (Device.RuntimePlatform == Device.iOS)
			{
				E_Sifre.HeightRequest = 40;
			}

			var main_Sifre = new CustomGrid
				{
					Padding = 0,
					Margin = 0
				};
			main_Sifre.Children.Add(sifreIcon, 0, 0);
			main_Sifre.Children.Add(E_Sifre, 1, 0);

			var frame_Sifre = new CustomFrame
			{
				Content = main_Sifre
			};
			if (Device.RuntimePlatform == Device.iOS)
			{
				frame_Sifre.HasShadow = false;
			}

            var logoMavi = new Image()
                {
                    Source = "logo_Mavi.png", 
                    WidthRequest = 200
                };

			// Tapping this label runs SifremiUnuttumaGit through a Command; the registration label
			// below works the same way with KayitOlEkraninaGit.
			var sifreUnuttum = new Label
				{
					Text  = "Passwort vergessen", FontSize = 12,
					TextColor = App.Renk_GriKoyu, HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold,
					GestureRecognizers = { new TapGestureRecognizer ()
										 {
											Command = new Command ( SifremiUnuttumaGit )
										 }
					 },
				};

			// Serves as the sign-in button: a Frame with a tap recognizer, so the press feedback
			// and the disabling in Command_Frame_Giris are done by hand on the frame.
			Frame_Giris = new Frame
			{
				CornerRadius = 10,
				BackgroundColor = App.Renk_OfficialKirmizi,
				BorderColor = App.Renk_OfficialKirmizi,
				Margin = 0,
				Padding = 10,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				IsClippedToBounds = true,
				GestureRecognizers = { new TapGestureRecognizer ()
				{
					Command = new Command ( Command_Frame_Giris)
				}
				},
				Content = new StackLayout
				{
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					Orientation = StackOrientation.Horizontal,
					Padding = 0d,
					Spacing = 10,
					Children =
				{
					new Label
					{
						VerticalOptions = LayoutOptions.Center,
						Text = "Einloggen", TextColor = Color.White, FontSize = 14
					},
				}
				}
			};
			// Starts switched on; its state is read only after a successful sign-in, to decide
			// whether the email is saved.
			BeniHatirla = new Switch
				{
					IsToggled = true
				};
			// Fixed 20-unit height for grid row 1, which receives no child, so it acts as a gap
			// under the logo.
			var beniHatirlaRowDefinition = new RowDefinition
				{
					Height = 20
				};
			var beniHatirlaLayout = new StackLayout
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					Children =
					{
						sifreUnuttum,
						new Label
							{
								Text = "Eingeloggt bleiben", FontSize = 12, TextColor = App.Renk_GriKoyu,
								FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center
							},
						BeniHatirla
					}
				};

			var kayitOlLabel = new Label
				{
					Text  = "Neu bei RendaRen? Registrieren", FontSize = 12,
					TextColor = App.Renk_GriKoyu, HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center, FontAttributes = FontAttributes.Bold,
					GestureRecognizers = { new TapGestureRecognizer ()
										 {
											Command = new Command ( KayitOlEkraninaGit )
										 }
					 },
				};

			ai = new ActivityIndicator
				{
					IsVisible = false,
					Color = App.Renk_OfficialKirmizi
				};

            // One star-width column and nine rows. Children go to rows 0, 2, 3, 4, 5, 7 and 8;
            // rows 1 (20 units) and 6 (30 units) stay empty as spacers, and the Auto rows size to
            // their content.
            var main = new Grid()
                {
                    Padding = 25,
                    RowSpacing = 5,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                        },
                    RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                            beniHatirlaRowDefinition,
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition {Height = 30},
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                        }
                };
            main.Children.Add(logoMavi, 0, 0);
            main.Children.Add(frame_Email, 0, 2);
            main.Children.Add(frame_Sifre, 0, 3);
            main.Children.Add(Frame_Giris, 0, 4);
            main.Children.Add(beniHatirlaLayout, 0, 5);
            main.Children.Add(kayitOlLabel, 0, 7);
			// The indicator sits in the last row and stays hidden until Command_Frame_Giris shows
			// it.
			main.Children.Add(ai, 0, 8);

			// Assigning Content here is what discards any account view built earlier, e.g. when
			// the sign-out row rebuilds the form.
			Content = new ScrollView ()
				{
					Content = main
				};

		}

	    /// <summary>
	    /// Both navigation handlers push onto this instance's own stack, not the static
	    /// Navigationumuz.
	    /// </summary>
	    public async void KayitOlEkraninaGit()
	    {
		    await Navigation.PushAsync(new Hesap.KayitOl());
	    }

	    public async void SifremiUnuttumaGit()
	    {
		    await Navigation.PushAsync(new Hesap.SifremiUnuttum());
	    }

		/// <summary>
		/// Gives tap feedback by halving the frame's opacity for 200 ms, then disables it so
		/// further taps are ignored while the check runs. Each branch that does not reach
		/// HesapSayfasi re-enables the frame and hides the indicator; the successful branch leaves
		/// both as they are, because the whole view is replaced.
		/// </summary>
		public async void Command_Frame_Giris()
		{
			Frame_Giris.Opacity = 0.5;
			await System.Threading.Tasks.Task.Delay (200);
			Frame_Giris.Opacity = 1.0;
			Frame_Giris.IsEnabled = false;

			// A field never typed into has null Text and falls to the final else branch, which
			// shows the enter-email-and-password message.
			if (E_Email.Text != null && E_Sifre.Text != null)
			{
				// Connectivity is checked before any server call; without it the user gets the
				// internet-required message instead of the generic one from the catch.
				if (CrossConnectivity.Current.IsConnected)
				{
					// Any exception thrown by the two queries or the calls that follow is reported
					// with the check-your-internet message, whatever its cause.
					try
					{
						ai.IsVisible = true;
						ai.IsRunning = true;
						// The 300 ms pause lets the indicator appear before the queries below run.
						await System.Threading.Tasks.Task.Delay(300);

						// the password is compared on the server, case-sensitively, and never sent to the device
						if (DependencyService.Get<WebServisimiz>().ExecScalar_Cmdint("SELECT COUNT(KayitId) FROM tUsers WHERE EPosta = @p0 AND Pass = @p1 COLLATE Latin1_General_CS_AS", E_Email.Text, E_Sifre.Text) > 0)
						{
							// A matching email and password is not enough: the user's Durumu
							// column must equal "Aktif". Otherwise an alert is shown and the
							// activation page is pushed with the typed email.
							if ("Aktif" == DependencyService.Get<WebServisimiz>().ExecScalar_Cmdstring("SELECT Durumu FROM tUsers WHERE EPosta = @p0", E_Email.Text))
							{
								// HesapSayfasi builds the menu from App's globals, so this call
								// comes before it.
								App.KullaniciBilgileri_Doldur(E_Email.Text);

								// The email is saved under the key "Email", the same key that
								// sign-out overwrites with an empty string.
								if (BeniHatirla.IsToggled)
								{
									DependencyService.Get<RendaRen.DS_DosyaIslemleri>().SaveString("Email", E_Email.Text);
								}

							    App.LogMobileYaz(E_Email.Text);

								HesapSayfasi();
							}
							else
							{
								Frame_Giris.IsEnabled = true;
								await DisplayAlert("", Kelimeler.AktivasyonYap, "OK");
								// Pushes through the static Navigationumuz, which is this page's
								// stack unless another instance was constructed later.
								await Navigationumuz.PushAsync(new Hesap.Aktivasyon(E_Email.Text));
								ai.IsVisible = false;
								ai.IsRunning = false;
							}

						}
						else
						{
							Frame_Giris.IsEnabled = true;
							await DisplayAlert("", Kelimeler.EMailSifreKontrolEt, "OK");
							ai.IsVisible = false;
							ai.IsRunning = false;
						}
					}
					catch
					{
						Frame_Giris.IsEnabled = true;
						await DisplayAlert("", Kelimeler.InternetBaglantiKontrolEt, "OK");
						ai.IsVisible = false;
						ai.IsRunning = false;
					}
				}
				else 
				{
					Frame_Giris.IsEnabled = true;
					await DisplayAlert("", Kelimeler.UygulamaIcinInternetGerekli, "OK");
					ai.IsVisible = false;
					ai.IsRunning = false;
				}
			}
			else
			{
				Frame_Giris.IsEnabled = true;
				await DisplayAlert ("", Kelimeler.EMailSifreGiriniz, "OK");
				ai.IsVisible = false;
				ai.IsRunning = false;
			}
		}


	    /// <summary>
	    /// Builds the account view from App's globals as they are when it is called, so a later
	    /// change to them shows only through PRYenile or a rebuild. It also points
	    /// RefreshProfilAciton at this instance.
	    /// </summary>
	    public void HesapSayfasi()
		{
            AnaSayfa.Sayfa.ToolbarEkle();
		 
            if (Device.RuntimePlatform == Device.Android)
            {
                BackgroundColor = Color.FromHex("#F5F5F5");
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                BackgroundColor = Color.FromHex("#EFEFF4");
            }

			RefreshProfilAciton = new Action(PRYenile);

			Listeler1 = new ObservableCollection<ListView_ModelObjectimiz>();
			string Email = App.Global_Email;

		    string iconPath;
			// With no stored picture the placeholder file is used; otherwise the source is plain
			// concatenation, e.g. prefix + "abc.jpg" + suffix, with no separator added.
			if (string.IsNullOrEmpty(App.Global_ProfilResmi))
			{
                iconPath = "FotoSec.png";
			}
			else
			{
                iconPath = App.StorageAdresProfil + App.Global_ProfilResmi + App.StorageAdresSon;
			}

            // Listeler1 always holds exactly one row, the user's own, which PRYenile addresses as
            // index 0.
            Listeler1.Add(new ListView_ModelObjectimiz { Metin = App.Global_AdiSoyadi, Icon = iconPath, Email = Email });


			Listeler2 = new ObservableCollection<ListView_ModelObjectimiz>();
			// Each row's title doubles as its key: ListViewFollow2_OnItemTapped picks the target
			// page by comparing Metin with these same Kelimeler strings.
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_YeniIlan,     Icon = "Konto_IlanVer.png"   });
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_Ilanlarim,    Icon = "Konto_Inseraten.png"	 });
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_Favorilerim,  Icon = "Konto_Favoriten.png" 	 });
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_Mesajlarim,   Icon = "Konto_Nachrichten.png" });
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_Araclarim,     Icon = "Konto_Fahrzeug.png"   });
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_Profilim,     Icon = "Konto_Profil.png"     });
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_SifreDegistir,Icon = "Konto_Passwort.png"    });
			Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_CikisYap,     Icon = "Konto_CikisYap.png"   });
            // Only users whose Global_OzelYetki equals "Ozel" get the extra CheckList row, added
            // after the sign-out row.
            if (App.Global_OzelYetki == "Ozel")
			{
                Listeler2.Add(new ListView_ModelObjectimiz { Metin = Kelimeler.Baslik_CheckList, Icon = "Konto_CheckList.png" });    
			}
            
            
			BindingContext = this;

			var main = new StackLayout();

            var line1 = new BoxView();
            var line2 = new BoxView();
            var line3 = new BoxView();
            var line4 = new BoxView();

			var followsCard = new CardView();
			var followsCard2 = new CardView();

            var follows = new StackLayout();
            var follows2 = new StackLayout();


			ListViewFollow1 = new ListViewNoScroll
			{
				ItemsSource = Listeler1,
				VerticalOptions = LayoutOptions.Start,
			};
            ListViewFollow1.ItemSelected += ListViewFollow1_ItemSelected;
            ListViewFollow1.ItemTapped += ListViewFollow1_OnItemTapped;
			// 90 units fits the cell's two 35-unit rows plus 8 units of padding above and below
			// (35 + 35 + 16 = 86).
			ListViewFollow1.RowHeight = 90;
			ListViewFollow1.ItemTemplate = new DataTemplate(typeof(ViewCellLVF1));

            line1.HorizontalOptions = LayoutOptions.FillAndExpand;
            line2.HorizontalOptions = LayoutOptions.FillAndExpand;
            line3.HorizontalOptions = LayoutOptions.FillAndExpand;

			ListViewFollow2 = new ListViewNoScroll
			{
				ItemsSource = Listeler2,
				VerticalOptions = LayoutOptions.Start,
			};
            ListViewFollow2.ItemSelected += ListViewFollow2_ItemSelected;
            ListViewFollow2.ItemTapped += ListViewFollow2_OnItemTapped;
			ListViewFollow2.RowHeight = 44;
			ListViewFollow2.ItemTemplate = new DataTemplate(typeof(ViewCellLVF2));

		    // On Android only the line above each list is visible (line2 and line4 are hidden) at
		    // 1 unit; on iOS all four lines show at 0.5 units and the list separators get the same
		    // colour.
		    if (Device.RuntimePlatform == Device.Android)
		    {
                main.Spacing = 16;
                main.Padding = new Thickness(8, 16);

                line1.BackgroundColor = Color.FromHex("#ECECEC");
                line1.HeightRequest = 1;

                line2.IsVisible = false;
                line2.BackgroundColor = Color.FromHex("#ECECEC");
                line2.HeightRequest = 1;

                line3.BackgroundColor = Color.FromHex("#ECECEC");
                line3.HeightRequest = 1;

                line4.IsVisible = false;
                line4.BackgroundColor = Color.FromHex("#ECECEC");
                line4.HeightRequest = 1;

		    }
		    else if(Device.RuntimePlatform == Device.iOS)
		    {
                main.Spacing = 30;
                main.Padding = new Thickness(0, 30, 0, 16);

                ListViewFollow1.SeparatorColor = Color.FromHex("#C8C7CC");
                ListViewFollow2.SeparatorColor = Color.FromHex("#C8C7CC");

                line1.BackgroundColor = Color.FromHex("#C8C7CC");
                line1.HeightRequest = 0.5;

                line2.BackgroundColor = Color.FromHex("#C8C7CC");
                line2.HeightRequest = 0.5;

                line3.BackgroundColor = Color.FromHex("#C8C7CC");
                line3.HeightRequest = 0.5;

                line4.BackgroundColor = Color.FromHex("#C8C7CC");
                line4.HeightRequest = 0.5;
		    }

            follows.Children.Add(line1);
            follows.Children.Add(ListViewFollow1);
            follows.Children.Add(line2);
            // Zero spacing keeps the lines flush against the list they frame.
            follows.Spacing = 0.0f;

            follows2.Children.Add(line3);
            follows2.Children.Add(ListViewFollow2);
            follows2.Children.Add(line4);
            follows2.Spacing = 0.0f;

			followsCard.Content = follows;
			followsCard2.Content = follows2;

			main.Children.Add(followsCard);
			main.Children.Add(followsCard2);

			Content = new ScrollView ()
				{
					Content = main
				};

		}

		public ObservableCollection<ListView_ModelObjectimiz> Listeler1 { get; set; }
		public ObservableCollection<ListView_ModelObjectimiz> Listeler2 { get; set; }

	    /// <summary>
	    /// Marshals the update to the main thread so it can be invoked from any thread through
	    /// RefreshProfilAciton. Setting Metin and Icon on the existing row raises change
	    /// notifications, so the cell updates without rebuilding the list. It relies on Listeler1
	    /// having row 0, which HesapSayfasi creates.
	    /// </summary>
	    private void PRYenile()
	    {
			Device.BeginInvokeOnMainThread (() => 
				{
                    Listeler1[0].Metin = App.Global_AdiSoyadi;

					if (string.IsNullOrEmpty(App.Global_ProfilResmi))
					{
                        Listeler1[0].Icon = "FotoSec.png";	
					}
					else
					{
                        Listeler1[0].Icon = App.StorageAdresProfil + App.Global_ProfilResmi + App.StorageAdresSon;	
					}

				});
	    }

		//---------------------------------------------
		//		    List View 1 Functions
		//---------------------------------------------

		private void ListViewFollow1_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection right away keeps a row from staying highlighted; both lists
			// act on ItemTapped instead.
			ListViewFollow1.SelectedItem = null;
		}

		private async void ListViewFollow1_OnItemTapped (object sender, ItemTappedEventArgs e)
		{
			ListViewFollow1.SelectedItem = null;

			// The first list has only the user's row, so any tap on it opens the profile page.
			await Navigation.PushAsync (new Profilim());
		}

		//---------------------------------------------
		//		    List View 2 Functions
		//---------------------------------------------

		private void ListViewFollow2_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
			ListViewFollow2.SelectedItem = null;
		}

		/// <summary>
		/// Matches on the tapped row's title text; if two Kelimeler titles were equal, the first
		/// matching branch would win, and a title matching none of them does nothing.
		/// </summary>
		private async void ListViewFollow2_OnItemTapped (object sender, ItemTappedEventArgs e)
		{
			ListView_ModelObjectimiz Secilen = e.Item as ListView_ModelObjectimiz;

			ListViewFollow2.SelectedItem = null;

			if (Secilen.Metin == Kelimeler.Baslik_YeniIlan)
			{
                await Navigation.PushAsync(new Tab_IlanVer());
			}
            else if (Secilen.Metin == Kelimeler.Baslik_Ilanlarim)
			{
				await Navigation.PushAsync (new Ilanlarim ());
			}
            else if (Secilen.Metin == Kelimeler.Baslik_Favorilerim)
			{
				await Navigation.PushAsync (new Favorilerim ());
			}
            else if (Secilen.Metin == Kelimeler.Baslik_Araclarim)
			{
				await Navigation.PushAsync (new Araclarim ());
			}
            else if (Secilen.Metin == Kelimeler.Baslik_Mesajlarim)
			{
                await Navigation.PushAsync(new Mesajlarim());
			}
            else if (Secilen.Metin == Kelimeler.Baslik_Profilim)
			{
				await Navigation.PushAsync (new Profilim ());
			}
            else if (Secilen.Metin == Kelimeler.Baslik_SifreDegistir)
			{
				await Navigation.PushAsync (new RendaRen.Hesap.SifreDegistir ());
			}
		    else if (Secilen.Metin == Kelimeler.Baslik_CheckList)
		    {
		        await Navigation.PushAsync(new CheckList());
		    }
            else if (Secilen.Metin == Kelimeler.Baslik_CikisYap)
			{
                // Only on confirmation: the saved email is blanked, App's user data is cleared,
                // and after a 300 ms pause this same page rebuilds the sign-in form in place.
                if (await DisplayAlert("", Kelimeler.CikmakIstiyorMusunuz, "Ja", "Nein"))
				{
                    // Overwrites the value saved under "Email" at sign-in with an empty string.
                    DependencyService.Get<DS_DosyaIslemleri>().SaveString("Email", "");
					App.KullaniciBilgileri_Temizle ();

					await System.Threading.Tasks.Task.Delay (300);

				    GirisSayfasi();
				}
			}
		}


		//	----------------------------------------
		//			List View Cell 1 Class
		//	----------------------------------------
		private class ViewCellLVF1 : ViewCell
		{
			/// <summary>
			/// Two 35-unit rows: the 60-unit round photo spans both in column 0, the name sits at
			/// the bottom of row 0 and the email at the top of row 1, so the two lines meet near
			/// the middle of the photo.
			/// </summary>
			public ViewCellLVF1()
			{
				var grid = new Grid
				{
					ColumnSpacing = 16,
					Padding = new Thickness(16, 8),
					RowDefinitions =
					{
						new RowDefinition { Height = 35 },
                        new RowDefinition { Height = 35 }
					},
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Star},
					}
				};

				var icon = new FFCircleImage()
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					HeightRequest = 60,
				    WidthRequest = 60,
					Aspect = Aspect.AspectFill,
                };

				// Icon holds either a bundled file name or the string built from
				// App.StorageAdresProfil, so one binding serves both cases.
				icon.SetBinding (CachedImage.SourceProperty, new Binding("Icon"));

                var metin = new Label 
				{
					FontSize = 18,
					VerticalOptions = LayoutOptions.End,
				};

				metin.SetBinding (Label.TextProperty, new Binding("Metin"));

                var email = new Label
				{
					FontSize = 12,
					VerticalOptions = LayoutOptions.Start,
				};

				email.SetBinding (Label.TextProperty, new Binding("Email"));

				grid.Children.Add (icon,  0, 0);
				grid.Children.Add (metin, 1, 0);
				grid.Children.Add (email, 1, 1);

				Grid.SetRowSpan (icon, 2);

				StackLayout cellWrapper = new StackLayout ();
				cellWrapper.Children.Add (grid);
				View = cellWrapper;
			}
		}


		//	----------------------------------------
		//			List View Cell 2 Class
		//	----------------------------------------
		private class ViewCellLVF2 : ViewCell
		{
			/// <summary>
			/// A single-row variant: an icon with no size request in the Auto column and the title
			/// in the star column, shown in the second list's 44-unit rows.
			/// </summary>
			public ViewCellLVF2()
			{
				var grid = new Grid
				{
					ColumnSpacing = 16,
					Padding = new Thickness(16, 8),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto},
						new ColumnDefinition { Width = GridLength.Star},
					}
				};

				var icon = new Image()
				{
					VerticalOptions = LayoutOptions.Center,
				};
				icon.SetBinding (Image.SourceProperty, new Binding("Icon"));

				var metin = new Label 
				{
					FontSize = 16,
					VerticalOptions = LayoutOptions.Center,
				};

				metin.SetBinding (Label.TextProperty, new Binding("Metin"));

				grid.Children.Add (icon,  0, 0);
				grid.Children.Add (metin, 1, 0);

				StackLayout cellWrapper = new StackLayout ();
				cellWrapper.Children.Add (grid);
				View = cellWrapper;
			}
		}

		//	----------------------------------------
		//			 List View Item Model
		//	----------------------------------------
		public class ListView_ModelObjectimiz : ModelObject
		{
			/// <summary>
			/// Fields start as empty strings, so a property never set, such as Email on the second
			/// list's rows, reads as empty text rather than null.
			/// </summary>
			private string _Metin = "", _Email = "", _Icon = "";

			/// <summary>
			/// Each setter stores the value and raises a change under the same name the cells bind
			/// to ("Metin", "Email", "Icon"), which is how updates such as those from PRYenile
			/// reach a displayed row.
			/// </summary>
			public string Metin
			{
				get { return _Metin;}
				set 
				{ 
					_Metin = value; 
					RaisePropertyChanged ("Metin"); 
				}
			}

			public string Email
			{
				get { return _Email; }
				set 
				{ 
					_Email = value; 
					RaisePropertyChanged ("Email"); 
				}
			}

			public string Icon
			{
				get { return _Icon; }
				set 
				{ 
					_Icon = value; 
					RaisePropertyChanged ("Icon"); 
				}
			}
		}
    }
}
