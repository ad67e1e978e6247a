/*
 * Builds a forgot-password page with an info label, an email field and a red tappable frame used
 * as the send button. A tap dims the frame briefly, disables it and checks the address. It then
 * asks WebServisimiz to send the reset mail, shows a confirmation and pops the page off the
 * navigation stack.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RendaRen.Hesap
{
	public class SifremiUnuttum : ContentPage
	{
		#region Nesneler
		readonly Label Bilgi;
		MaterialEntry EPostaAdresi;
		Frame Frame_SifreGonder;
		#endregion

		public SifremiUnuttum()
		{
			#region Nesneler
			Title = Kelimeler.Baslik_SifreUnuttum;
			BackgroundColor = App.Renk_SayfaArka;

			Bilgi = new Label
			{
				Text = Kelimeler.EMailYaziniz,
				TextColor = App.Renk_GriKoyu,
			};

			EPostaAdresi = new MaterialEntry
			{
				Placeholder = "E-Mail Adresse",
			};

			Frame_SifreGonder = new Frame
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
							Text = Kelimeler.Gonder,
							TextColor = Color.White,
							FontSize = 14,
						},
					}
				}
			};
			Frame_SifreGonder.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(SifreGonder) });
			#endregion
			Content = new StackLayout
			{
				Spacing = 5,
				Padding = new Thickness(25, 50, 25, 25),
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					Bilgi,
					EPostaAdresi,
					Frame_SifreGonder
				}
			};
		}

		#region sifre gönder
		private async void SifreGonder()
		{
			Frame_SifreGonder.Opacity = 0.5;
			await Task.Delay(200);
			Frame_SifreGonder.Opacity = 1;

			Frame_SifreGonder.IsEnabled = false;

			// Only blankness and the presence of "@" are checked, so "a@" passes and "ab" is
			// rejected.
			if (string.IsNullOrEmpty(EPostaAdresi.Text) || string.IsNullOrWhiteSpace(EPostaAdresi.Text) || !EPostaAdresi.Text.Contains("@"))
			{
				await DisplayAlert("", Kelimeler.Kayit_Mail, "OK");
				Frame_SifreGonder.IsEnabled = true;
				return;
			}

			// The returned string is not read, so the confirmation below appears whatever the
			// service returns.
			DependencyService.Get<WebServisimiz>().SifreUnuttumMailiGonder(EPostaAdresi.Text);

			await DisplayAlert("", Kelimeler.SifrenizGonderildi, "OK");

			// Requires this page to have been pushed onto a navigation stack. The frame stays
			// disabled because the page leaves.
			await Navigation.PopAsync();
		}
		#endregion
	}
}
