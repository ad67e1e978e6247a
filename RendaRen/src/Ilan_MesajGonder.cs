/*
 * Shows a chat page for one listing and one other user, loads its messages and sends new ones. The
 * constructor stores the listing id, recipient id and name, builds the list, entry and send
 * button, then starts MesajlariDoldur without awaiting it. Loading swaps a progress view for
 * either the chat layout bound to the shared Classlar._MesajList or an error page. Sending inserts
 * a row through the web service, appends the new message to that same shared list and scrolls to
 * the end. Each cell picks an outgoing or incoming bubble by comparing the sender id with
 * App.Global_KullaniciId.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Plugin.Connectivity;


using System.Threading.Tasks;
using Newtonsoft.Json;


namespace RendaRen
{
	public class Ilan_MesajGonder : ContentPage
	{


		ListView ListView_Mesajlar;
		Entry Entry_Mesaj;
		Button img_Gonder;

		int G_IlanId;
		int G_AliciId;
		string G_AliciAdSoyad;
		public Ilan_MesajGonder(int GelenIlanId, int GelenAliciId, string GelenAliciAdSoyad)
		{
			G_IlanId = GelenIlanId;
			G_AliciId = GelenAliciId;
			G_AliciAdSoyad = GelenAliciAdSoyad;

			this.BackgroundColor = App.Renk_SayfaArka;
			Title = G_AliciAdSoyad;



			ListView_Mesajlar = new ListView() { HasUnevenRows = true, SeparatorVisibility = SeparatorVisibility.None, ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)), BackgroundColor = App.Renk_SayfaArka };
			ListView_Mesajlar.ItemTapped += (s, e) =>
			{
				// Clearing the selection after each tap keeps tapped rows from staying
				// highlighted.
				ListView_Mesajlar.SelectedItem = null;
			};

			Entry_Mesaj = new Entry() { TextColor = Color.Black, Placeholder = "Schreibe eine Nachricht", HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(10, 0, 0, 5) };
			img_Gonder = new Button() { Text = "Senden", BackgroundColor = App.Renk_OfficialKirmizi, WidthRequest = 80, HeightRequest = 45, TextColor = Color.White, FontSize = 12, Margin = new Thickness(0, 0, 10, 5), CornerRadius = 5 };
			img_Gonder.Clicked += (s, e) =>
			{
				Command_img_Gonder();
			};


			// Not awaited, so the constructor returns while the loading view is shown and Content
			// is replaced later.
			MesajlariDoldur();

			this.BindingContext = this;
		}

		public async void Command_img_Gonder()
		{
			string Mesaj = Entry_Mesaj.Text;
			// The entry is cleared before validation, so whitespace-only input is discarded rather
			// than kept.
			Entry_Mesaj.Text = "";
			if (string.IsNullOrEmpty(Mesaj) || string.IsNullOrWhiteSpace(Mesaj))
			{
				return;
			}

			// One timestamp is used for both the stored row and the local object, so the shown
			// time matches the database value up to milliseconds.
			DateTime simdikitarih = DateTime.Now;

			// Only the message text goes as the @p0 parameter; the ids and the timestamp are
			// written into the SQL string. The call returns the inserted MesajId, and 0 is treated
			// as failure.
			int EklenenMesajId = DependencyService.Get<WebServisimiz>().ExecScalar_Cmdint("INSERT INTO tMesajlar (IlanId, GondericiId, AliciId, Mesaj, TarihSaat) output inserted.MesajId VALUES ('" + G_IlanId + "', '" + App.Global_KullaniciId + "', '" + G_AliciId + "', @p0, '" + String.Format("{0:yyyy-MM-dd HH:mm:ss.fff}", simdikitarih) + "')", Mesaj);

			if (EklenenMesajId != 0)
			{
				Classlar._MesajList.Add(new ModelObject_Mesaj { MesajId = EklenenMesajId, IlanId = G_IlanId, GondericiId = App.Global_KullaniciId, AliciId = G_AliciId, Mesaj = Mesaj, TarihSaat = simdikitarih });
				SonSatiraGitTask();
			}
			else
			{
				// Restores the text so the user can retry without retyping.
				Entry_Mesaj.Text = Mesaj;
				await DisplayAlert("", Kelimeler.HataOlustu, "OK");
			}
		}

		public void SonSatiraGitTask()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				// The short delay gives the list time to lay out the newly added row before
				// scrolling to it. ItemsSource must already be set, which MesajlariDoldur does
				// before the send button is placed on screen.
				await Task.Delay(200);
				var lastItem = ListView_Mesajlar.ItemsSource.Cast<object>().LastOrDefault();
				if (lastItem != null)
				{
					ListView_Mesajlar.ScrollTo(lastItem, ScrollToPosition.End, false);
				}
			});
		}







		public async void MesajlariDoldur()
		{
			Content = App.PageYukleniyor("Nachrichten" + App.Alm_Yukleniyor);

			string SonucMesaj = await Classlar.MesajlariSQLdenDoldur(G_IlanId, G_AliciId);

			// Success is recognised only by this exact string; any other result shows the error
			// page.
			if (SonucMesaj == "Başarılı")
			{
				StackLayout MainSL = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
				MainSL.Children.Add(ListView_Mesajlar);


				MainSL.Children.Add(new StackLayout { Margin = 1, Orientation = StackOrientation.Horizontal, Children = { Entry_Mesaj, img_Gonder } });

				Content = MainSL;

				// Binds to the shared list that the send handler appends to, so new messages land
				// in the same source the list shows.
				ListView_Mesajlar.ItemsSource = Classlar._MesajList;
				SonSatiraGitTask();
			}
			else
			{
				Content = App.PageHata();
			}
		}








		/// <summary>
		/// Rebuilds its view on every binding context change, so a reused cell switches correctly
		/// between outgoing and incoming layouts.
		/// </summary>
		class ListViewCustomCell : ViewCell
		{
			protected override void OnBindingContextChanged()
			{
				base.OnBindingContextChanged();

				if (this.BindingContext != null)
				{
					ModelObject_Mesaj item = (ModelObject_Mesaj)this.BindingContext;

					if (item.GondericiId == App.Global_KullaniciId)
					{
						View = new View_Giden(item);
					}
					else
					{
						View = new View_Gelen(item);
					}
				}
			}
		}



		/// <summary>
		/// Outgoing bubble: the 40-unit left margin and End alignment push it to the right, with
		/// text above a right-aligned date row.
		/// </summary>
		public class View_Giden : ContentView
		{
			public View_Giden(ModelObject_Mesaj Veriler)
			{

				Label TB_Mesaj = new Label { Text = Veriler.Mesaj, TextColor = Color.Black, FontSize = 13, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Start };

				Label TB_Tarih = new Label { Text = String.Format("{0:dd.MM.yyyy HH:mm}", Veriler.TarihSaat), FontSize = 9, VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.End, TextColor = Color.Gray };



				Grid MainGrid = new Grid { Padding = 0, RowSpacing = 0, ColumnSpacing = 0, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },   }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, } };

				MainGrid.Children.Add(TB_Mesaj, 0, 0);
				MainGrid.Children.Add(TB_Tarih, 0, 1);


				this.Content = new CardView { Margin = new Thickness(40, 5, 10, 5), Padding = 7, CornerRadius = 5, HorizontalOptions = LayoutOptions.End, OutlineColor = Color.Transparent, BackgroundColor = Color.FromHex("#E3FFCA"),
					Content = MainGrid
				};

				this.BindingContext = Veriler;
			}
		}










		/// <summary>
		/// Incoming bubble mirrors the outgoing one, with a 40-unit right margin, Start alignment,
		/// white background and a slightly larger text size.
		/// </summary>
		public class View_Gelen : ContentView
		{
			public View_Gelen(ModelObject_Mesaj Veriler)
			{


				Label TB_Mesaj = new Label { Text = Veriler.Mesaj, TextColor = Color.Black, FontSize = 14, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Start };

				Label TB_Tarih = new Label { Text = String.Format("{0:dd.MM.yyyy HH:mm}", Veriler.TarihSaat), FontSize = 9, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End, TextColor = Color.Gray };




				Grid MainGrid = new Grid { Padding = 0, RowSpacing = 0, ColumnSpacing = 0, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },   }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }, } };

				MainGrid.Children.Add(TB_Mesaj, 0, 0);
				MainGrid.Children.Add(TB_Tarih, 0, 1);


				this.Content = new CardView { Margin = new Thickness(10, 5, 40, 5), Padding = 7, CornerRadius = 5, HorizontalOptions = LayoutOptions.Start, OutlineColor = Color.Transparent, BackgroundColor = Color.FromHex("#FFFFFF"), 
					Content = MainGrid
				};

				this.BindingContext = Veriler;
			}
		}


	}
}
