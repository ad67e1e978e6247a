/*
 * Shows the details of one listing on a page. The constructor stores the listing, adds share and
 * favourite toolbar items, then calls Doldur. Doldur shows a loading page, builds an image
 * carousel, a label/value row list, the map and the section views, and then replaces Content with
 * them. Tapping a carousel image opens the image page at that image's index. The favourite item
 * toggles a database row through the web service, and its icon file name holds the current state.
 * The page-level map_Harita instance is set up in Doldur and then handed to View_Kontakt, which
 * lays it out and switches its map type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;
using CarouselView.FormsPlugin.Abstractions;

namespace RendaRen
{
	public class Ilan_Detay : ContentPage
	{

		/// <summary>
		/// Created once with the page. Doldur sets its circle and region, and View_Kontakt places
		/// this same instance in its grid and changes its MapType, so both act on one map.
		/// </summary>
		public HaritaDaireli map_Harita = new HaritaDaireli
		{
			HeightRequest = 200,
			Margin = new Thickness(-15, 0, -15, -5),
		};

		private ListViewNoScroll ListView_IlanBilgileri;
		private ModelObject_Urunler G_Ilan;
		/// <summary>
		/// Doldur appends the detail rows here in display order. ListView_IlanBilgileri binds to
		/// it, and its Count sets the list height.
		/// </summary>
		ObservableCollection<ModelObjectimiz> _List = new ObservableCollection<ModelObjectimiz>();

		public Ilan_Detay(ModelObject_Urunler GelenIlan)
		{

			G_Ilan = GelenIlan;
			BackgroundColor = App.Renk_SayfaArka;
			Title = "Inserat Detail";

			ToolbarItems.Add(new ToolbarItem
			{
				Icon = "Share.png",
				Command = new Command(Command_Share),
				Order = ToolbarItemOrder.Primary,
				Priority = 0
			});
			ToolbarItems.Add(new ToolbarItem
			{
				Icon = "FavHayir.png",
				Command = new Command(Command_FavorilereEkleKaldir),
				Order = ToolbarItemOrder.Primary,
				Priority = 1
			});

			// The favourite item is index 1 because it is added second.
			// Command_FavorilereEkleKaldir decides between add and remove by this icon's file
			// name, so the starting icon must match FavoriMi.
			if (G_Ilan.FavoriMi)
			{
				this.ToolbarItems[1].Icon = "FavEvet.png";
			}

			// Doldur is async void, so the constructor returns after Doldur's part before its
			// first await, which sets the loading content. The real content arrives later.
			Doldur();
			BindingContext = this;
		}

		public async void Doldur()
		{
			// The loading page stays up during the 500 ms delay, before the slower build below
			// starts.
			Content = App.PageYukleniyor("Inserat Detail" + App.Alm_Yukleniyor);
			await Task.Delay(500);
			try
			{
				ObservableCollection<FFImage> Image_List = new ObservableCollection<FFImage>();

				if (!string.IsNullOrEmpty(G_Ilan.Resim1))
				{
					FFImage Resim1 = new FFImage { Source = App.StorageAdres + G_Ilan.Resim1 + App.StorageAdresSon, Aspect = Aspect.AspectFit };
					// The parameter carries the image and its carousel index. Image_List.Count is
					// read before Add, so it equals the image's position: if Resim1 is empty and
					// Resim2 is set, Resim2 gets index 0. Empty or null names are skipped, so
					// indices stay contiguous.
					Resim1.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command<object>(Command_Resim), CommandParameter = new object[] { Resim1, Image_List.Count } });
					Image_List.Add(Resim1);
				}
				if (!string.IsNullOrEmpty(G_Ilan.Resim2))
				{
					FFImage Resim2 = new FFImage { Source = App.StorageAdres + G_Ilan.Resim2 + App.StorageAdresSon, Aspect = Aspect.AspectFit };
					Resim2.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command<object>(Command_Resim), CommandParameter = new object[] { Resim2, Image_List.Count } });
					Image_List.Add(Resim2);
				}
				if (!string.IsNullOrEmpty(G_Ilan.Resim3))
				{
					FFImage Resim3 = new FFImage { Source = App.StorageAdres + G_Ilan.Resim3 + App.StorageAdresSon, Aspect = Aspect.AspectFit };
					Resim3.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command<object>(Command_Resim), CommandParameter = new object[] { Resim3, Image_List.Count } });
					Image_List.Add(Resim3);
				}
				if (!string.IsNullOrEmpty(G_Ilan.Resim4))
				{
					FFImage Resim4 = new FFImage { Source = App.StorageAdres + G_Ilan.Resim4 + App.StorageAdresSon, Aspect = Aspect.AspectFit };
					Resim4.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command<object>(Command_Resim), CommandParameter = new object[] { Resim4, Image_List.Count } });
					Image_List.Add(Resim4);
				}
				if (!string.IsNullOrEmpty(G_Ilan.Resim5))
				{
					FFImage Resim5 = new FFImage { Source = App.StorageAdres + G_Ilan.Resim5 + App.StorageAdresSon, Aspect = Aspect.AspectFit };
					Resim5.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command<object>(Command_Resim), CommandParameter = new object[] { Resim5, Image_List.Count } });
					Image_List.Add(Resim5);
				}

				CarouselViewControl Carousel = new CarouselViewControl
				{
					HeightRequest = 200,
					Position = 0,
					InterPageSpacing = 10,
					Orientation = CarouselViewOrientation.Horizontal,
					ItemsSource = Image_List,
					ShowIndicators = true,
					ItemTemplate = new DataTemplate(typeof(Image))
				};

				// The price text is Fiyat, " €" and FiyatVB joined together. Price and ID values
				// are red, and the other rows keep the Gray default from the ModelObjectimiz
				// constructor.
				_List.Add(new ModelObjectimiz { Yazi = "Preis", Deger = G_Ilan.Fiyat + " €" + G_Ilan.FiyatVB, Renk = App.Renk_OfficialKirmizi });
				_List.Add(new ModelObjectimiz { Yazi = "Inserat Datum", Deger = G_Ilan.KayitTarihi.ToString("dd.MM.yyyy") });
				_List.Add(new ModelObjectimiz { Yazi = "Inserat ID", Deger = Convert.ToString(G_Ilan.KayitId), Renk = App.Renk_OfficialKirmizi });
				_List.Add(new ModelObjectimiz { Yazi = "Kategorie", Deger = G_Ilan.UrunGrup1 });
				_List.Add(new ModelObjectimiz { Yazi = "Unterkategorie", Deger = G_Ilan.UrunGrup2 });
				// These optional rows are left out only when the value equals ""; a null value is
				// not equal to "" and still adds a row.
				if (G_Ilan.UrunMarka != "") { _List.Add(new ModelObjectimiz { Yazi = "Produkt Marke", Deger = G_Ilan.UrunMarka }); }
				if (G_Ilan.Teilenummer != "") { _List.Add(new ModelObjectimiz { Yazi = "Teilenummer", Deger = G_Ilan.Teilenummer }); }
				_List.Add(new ModelObjectimiz { Yazi = "Produkt Status", Deger = G_Ilan.UrunDurumu + " - " + G_Ilan.UretimDurumu });
				_List.Add(new ModelObjectimiz { Yazi = "Auto Marke", Deger = G_Ilan.AracMarka });
				// Model and type rows appear only when the car brand is not the literal "Kein
				// Marke".
				if (G_Ilan.AracMarka != "Kein Marke")
				{
					_List.Add(new ModelObjectimiz { Yazi = "Auto Modell", Deger = G_Ilan.AracModel });
					_List.Add(new ModelObjectimiz { Yazi = "Auto Typ", Deger = G_Ilan.AracTip });
				}
				// The combined row needs both HSN and TSN to be non-empty.
				if (G_Ilan.HSN != "" && G_Ilan.TSN != "") { _List.Add(new ModelObjectimiz { Yazi = "HSN - TSN", Deger = G_Ilan.HSN + " - " + G_Ilan.TSN }); }

				ListView_IlanBilgileri = new ListViewNoScroll
				{
					HasUnevenRows = true,
					SeparatorVisibility = SeparatorVisibility.Default,
					BackgroundColor = App.Renk_SayfaArka,
					ItemsSource = _List,
					ItemTemplate = new DataTemplate(typeof(ListViewCustomCell))
				};

				// Clearing SelectedItem on every tap removes the highlight, so the rows behave as
				// plain display.
				ListView_IlanBilgileri.ItemTapped += (s, e) =>
				{
					ListView_IlanBilgileri.SelectedItem = null;
				};
				// Height is fixed at 37 per row. Seven rows are always added and five are
				// optional, so the height ranges from 7 × 37 = 259 to 12 × 37 = 444.
				ListView_IlanBilgileri.HeightRequest = (_List.Count * 37);

				Position Pos = new Position();
				try
				{
					// KoordinatCevir turns a comma into a point and parses with the invariant
					// culture, so "52,5" gives 52.5. If either parse throws, the catch falls back
					// to the zero Position.
					Pos = new Position(YF.KoordinatCevir(G_Ilan.Lat), YF.KoordinatCevir(G_Ilan.Lng)); //Lat Long
				}
				catch
				{
					Pos = new Position();
				}
				// The radius is in metres: a 2 km circle inside a 3 km region keeps the whole
				// circle in view.
				map_Harita.Circle = new CustomCircle
				{
					Position = Pos,
					Radius = 2000
				};
				map_Harita.MoveToRegion(MapSpan.FromCenterAndRadius(Pos, Xamarin.Forms.Maps.Distance.FromKilometers(3)));




				// Sections run top to bottom: title, images, view count, detail rows, description,
				// contact with map, then the ad banner.
				Content = new ScrollView
				{
					Content = new StackLayout
					{
						Padding = 0,
						Spacing = 0,
						Children =
						{
							new View_Baslik(G_Ilan),
							Carousel,
							new View_InseratDetails (Convert.ToString(G_Ilan.Goruntuleme)),
							ListView_IlanBilgileri,
							new View_Aciklama(G_Ilan),
							new View_Kontakt(G_Ilan, map_Harita),
							new AdMobView()
						}
					}
				};

				// This is reached only after the whole page built without an exception; if any
				// step above throws, this call is skipped and the error page is shown instead.
				App.GosterimTask(G_Ilan.KayitId);
			}
			catch {
				Content = App.PageHata();
			}
		}

		/// <summary>
		/// The sender is the object[] from the tap's CommandParameter: [0] is the tapped FFImage
		/// and [1] its index. The image is dimmed for 200 ms as feedback before the image page
		/// opens at that index.
		/// </summary>
		public async void Command_Resim(object sender)
		{
			var view = sender as object[];
			((FFImage)view[0]).Opacity = 0.5;
			await Task.Delay(200);
			((FFImage)view[0]).Opacity = 1;
			await Application.Current.MainPage.Navigation.PushAsync(new Ilan_Detay_Resim(G_Ilan, Convert.ToInt32(view[1])));
		}

		#region ToolbarItems Yardımcıları

		public async void Command_Share()
		{
			// On platforms without share support the tap does nothing.
			if (!Plugin.Share.CrossShare.IsSupported)
				return;

			await Plugin.Share.CrossShare.Current.Share(new Plugin.Share.Abstractions.ShareMessage
			{
				Title = "RendaRen",
				Text = "Inserat von RendaRen; " + G_Ilan.Baslik + " Inserat Nummer: " + G_Ilan.KayitId
			}, null);
		}

		/// <summary>
		/// Converts the value to text, with null becoming "", and doubles each single quote so the
		/// value stays inside a quoted SQL literal: a'b becomes a''b.
		/// </summary>
		private static string SqlMetin(object deger)
		{
			return (Convert.ToString(deger) ?? "").Replace("'", "''");
		}

		private void Command_FavorilereEkleKaldir()
		{
			// The icon name is the only state read here. "FavHayir.png" means not yet a favourite,
			// so this branch adds the row.
			if ((string)this.ToolbarItems[1].Icon == "FavHayir.png") //Favorilere Ekle
			{
				try
				{
					// The icon and FavoriMi change only when the service returns exactly
					// "Başarılı". Any other result, or an exception, shows the error alert and
					// leaves both unchanged.
					if (DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("INSERT INTO tFavoriIlanlar (KullaniciId, IlanId, KayitTarihi) VALUES ('" + SqlMetin(App.Global_KullaniciId) + "', '" + SqlMetin(G_Ilan.KayitId) + "', sysdatetime())") == "Başarılı")
					{
						this.ToolbarItems[1].Icon = "FavEvet.png";
						G_Ilan.FavoriMi = true;
					}
					else
					{
						DisplayAlert("", Kelimeler.HataOlustu, "OK");
					}
				}
				catch
				{
					DisplayAlert("", Kelimeler.HataOlustu, "OK");
				}
			}
			else//Favorilerden Kaldır
			{
				try
				{
					// Removes this user's row for this listing, with the same success rule as the
					// insert.
					if (DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE tFavoriIlanlar WHERE KullaniciId = '" + SqlMetin(App.Global_KullaniciId) + "' AND IlanId = '" + SqlMetin(G_Ilan.KayitId) + "'") == "Başarılı")
					{
						this.ToolbarItems[1].Icon = "FavHayir.png";
						G_Ilan.FavoriMi = false;
					}
					else
					{
						DisplayAlert("", Kelimeler.HataOlustu, "OK");
					}
				}
				catch
				{
					DisplayAlert("", Kelimeler.HataOlustu, "OK");
				}
			}
		}

		#endregion

		#region List View Custom Helper
		/// <summary>
		/// Builds each row's view from its new binding context. An early return on a null context
		/// avoids the cast and leaves the previous view in place.
		/// </summary>
		class ListViewCustomCell : ViewCell
		{
			protected override void OnBindingContextChanged()
			{
				base.OnBindingContextChanged();

                if (BindingContext == null)
					return;

				ModelObjectimiz Model_Objemiz = (ModelObjectimiz)BindingContext;
				StackLayout ContentView = new StackLayout { Padding = 0 };
				ContentView.Children.Add(new AnaViewimiz(Model_Objemiz));
				View = ContentView;
			}
		}

		/// <summary>
		/// One row: the caption on the left, and the value on the right in the row's Renk colour.
		/// The texts are copied when the view is built, not bound.
		/// </summary>
		public class AnaViewimiz : ContentView
		{
			public AnaViewimiz(ModelObjectimiz Veriler)
			{
				var LblBaslik = new Label
				{
					Text = Veriler.Yazi,
					FontSize = 13,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Start,
					Margin = new Thickness(5, 0, 0, 0)
				};

				var LblDeger = new Label
				{
					Text = Veriler.Deger,
					FontSize = 13,
					TextColor = Veriler.Renk,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.End,
					HorizontalTextAlignment = TextAlignment.End,
					Margin = new Thickness(0, 0, 0, 0)
				};

				StackLayout Stack = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = 10,
					Children =
					{
						LblBaslik,
						LblDeger
					}
				};
				Content = Stack;
				BindingContext = Veriler;
			}
		}
		#endregion

		#region Detaylar
		/// <summary>
		/// The grey title bar with the listing's Baslik centred in bold.
		/// </summary>
		public class View_Baslik : ContentView
		{
			public View_Baslik(ModelObject_Urunler Veriler)
			{
				BackgroundColor = App.Renk_GriAcik;
				var LblBaslik = new Label
				{
					Text = Veriler.Baslik,
					FontSize = 15,
					FontAttributes = FontAttributes.Bold,
					TextColor = App.Renk_GriKoyuYazi,
					HorizontalTextAlignment = TextAlignment.Center
				};

				StackLayout LayoutX = new StackLayout
				{
					Spacing = 3,
					Padding = new Thickness(10, 5, 10, 5),
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Children = { LblBaslik }
				};

				Content = LayoutX;
			}
		}

		/// <summary>
		/// The "Inserat Details" header, with the view count text and an eye icon pushed to the
		/// right edge.
		/// </summary>
		public class View_InseratDetails : ContentView
		{
			public View_InseratDetails(string GelenGoruntulemeSayisi)
			{
				BackgroundColor = App.Renk_SayfaArka;
				var LblBaslik = new Label { Text = "Inserat Details", FontSize = 14, FontAttributes = FontAttributes.Bold, TextColor = App.Renk_OfficialKirmizi, VerticalOptions = LayoutOptions.Center };
				var Bilgi = new Image { Source = "Ilan_Bilgi.png", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, HeightRequest = 15, WidthRequest = 15 };
				var Goruntuleme = new Label { Text = GelenGoruntulemeSayisi, FontSize = 14, TextColor = App.Renk_GriKoyuYazi, FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
				var Goz = new Image { Source = "Ilan_Goruntuleme.png", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End, HeightRequest = 20, WidthRequest = 20 };

				StackLayout LayoutX = new StackLayout
				{
					Padding = new Thickness(15, 15, 15, 5),
					Spacing = 5,
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Children =
					{
						Bilgi,LblBaslik,
						new StackLayout
						{
							Orientation = StackOrientation.Horizontal,
							HorizontalOptions = LayoutOptions.EndAndExpand,
							Children = { Goruntuleme, Goz }
						}
					}
				};
				Content = LayoutX;
			}
		}

		/// <summary>
		/// The "Beschreibung" header above the listing's full description text.
		/// </summary>
		public class View_Aciklama : ContentView
		{
			public View_Aciklama(ModelObject_Urunler G_Ilan)
			{
				BackgroundColor = App.Renk_SayfaArka;
				var LblBaslik = new Label { Text = "Beschreibung", FontSize = 14, FontAttributes = FontAttributes.Bold, TextColor = App.Renk_OfficialKirmizi, VerticalOptions = LayoutOptions.Center };
				var Bilgi = new Image { Source = "Ilan_Bilgi.png", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, HeightRequest = 15, WidthRequest = 15 };
				var Metin = new Label { Text = G_Ilan.Metin, TextColor = App.Renk_GriKoyuYazi, FontSize = 13 };

				StackLayout LayoutX = new StackLayout
				{
					Padding = new Thickness(15, 15, 15, 5),
					Spacing = 5,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Children =
					{
						new StackLayout
						{
							Spacing = 5,
							Padding = 0,
							Orientation = StackOrientation.Horizontal,
							Children = { Bilgi,LblBaslik }
						},
						Metin,
					},
				};
				Content = LayoutX;
			}
		}

		public class View_Kontakt : ContentView
		{
			/// <summary>
			/// Static, so every instance shares it. Each constructor overwrites it, and the tap and
			/// click handlers read it when they run, so they use the listing of the most recently
			/// built View_Kontakt.
			/// </summary>
			public static ModelObject_Urunler Gelen_Ilan;
			readonly HaritaDaireli map_Harita;
			public View_Kontakt(ModelObject_Urunler G_Ilan, HaritaDaireli GelenHarita)
			{
				Gelen_Ilan = G_Ilan;
				map_Harita = GelenHarita;
				BackgroundColor = App.Renk_SayfaArka;
				var LblBaslik = new Label { Text = "Kontakt", FontSize = 14, FontAttributes = FontAttributes.Bold, TextColor = App.Renk_OfficialKirmizi, VerticalOptions = LayoutOptions.Center };
				var Bilgi = new Image { Source = "Ilan_Yer.png", VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, HeightRequest = 15, WidthRequest = 15 };
				string Adresimiz = "";
				// The address line, with its leading line break, is included only when Adres is
				// not "".
				if (G_Ilan.Adres != "")
				{
					Adresimiz = "\n" + G_Ilan.Adres;
				}
				var Label_Bilgiler = new Label
				{
					Text = G_Ilan.AdSoyad + Adresimiz + "\n" + G_Ilan.PostaKodu + " - " + G_Ilan.Ilce + "\n" + G_Ilan.Sehir,
					TextColor = App.Renk_GriKoyuYazi,
					FontSize = 13
				};

				// Segment 0, "Karte", matches the map's starting street view. ObjSeg_ValueChanged
				// switches to hybrid for any other segment.
				var ObjSeg = new SegmentedControlumuz.SegmentedControl
				{
					TintColor = App.Renk_OfficialKirmizi,
					WidthRequest = 100
				};

				ObjSeg.Children.Add(new SegmentedControlumuz.SegmentedControlOption { Text = "Karte" });
				ObjSeg.Children.Add(new SegmentedControlumuz.SegmentedControlOption { Text = "Satellit" });

				ObjSeg.SelectedSegment = 0;

				ObjSeg.ValueChanged += ObjSeg_ValueChanged;


				var LayoutHarita = new StackLayout
				{
					Padding = new Thickness(0, 10, -5, 0),
					Margin = 0,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Start,
					Children = {
						ObjSeg
					}
				};

				Frame Frame_Expand = new Frame
				{
					CornerRadius = 10,
					BackgroundColor = App.Renk_OfficialKirmizi,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Margin = 0,
					Padding = 5,
					IsClippedToBounds = true,
					Content = new Image { Source = "Beyaz_Expand.png", WidthRequest = 20, HeightRequest = 20 }
				};
				var Tapped_Expand = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
				// Tapping the expand frame dims it for 200 ms, then opens the full-screen map page
				// for the listing.
				Tapped_Expand.Tapped += async (s, e) => //Tıklanınca
				{
					Frame_Expand.Opacity = 0.5;
					await Task.Delay(200);
					Frame_Expand.Opacity = 1;
					await Navigation.PushAsync(new Ilan_Detay_Harita(Gelen_Ilan));
				};
				Frame_Expand.GestureRecognizers.Add(Tapped_Expand);

				StackLayout LayoutHarita2 = new StackLayout
				{
					Padding = new Thickness(-5, 10, 0, 0),
					Margin = 0,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Start,
					Children = {
						Frame_Expand
					}
				};

				var Buton_Ara = new Button { BackgroundColor = App.Renk_OfficialKirmizi, Image = "Beyaz_Arama.png", Text = "Anrufen", TextColor = Color.White, HeightRequest = 40, FontSize = 13 };
				Buton_Ara.Clicked += async (s, e) => //Tıklanınca
				{
					// Asks for confirmation first. The number is dialled through the platform
					// service only on "Ja".
					var Secim = await Application.Current.MainPage.DisplayAlert("", Gelen_Ilan.AdSoyad + Kelimeler.TelefonEdilsinMi, "Ja", "Nein");

					if (Secim == true)
					{
						DependencyService.Get<DS_AraEpostaMesaj>().Ara(Gelen_Ilan.Tel);
					}
				};

				var Buton_Mesaj = new Button { BackgroundColor = App.Renk_OfficialKirmizi, Image = "Beyaz_Mesaj.png", Text = "Nachricht", TextColor = Color.White, HeightRequest = 40, FontSize = 13 };
				Buton_Mesaj.Clicked += async (s, e) => //Tıklanınca
				{
					// Messaging needs a signed-in account, judged by a non-empty Global_Email;
					// otherwise the user is asked to log in.
					if (!string.IsNullOrEmpty(App.Global_Email))
					{
						await Navigation.PushAsync(new Ilan_MesajGonder(Gelen_Ilan.KayitId, Gelen_Ilan.KaydedenId, Gelen_Ilan.AdSoyad));
					}
					else
					{
						await Application.Current.MainPage.DisplayAlert("", Kelimeler.HesabinlaGirisYap, "OK");
					}
				};

				// On iOS the buttons get a smaller fixed height and a fixed width.
				if (Device.RuntimePlatform == "iOS")
				{
					Buton_Ara.HeightRequest = 30;
					Buton_Mesaj.HeightRequest = 30;

					Buton_Ara.WidthRequest = 110;
					Buton_Mesaj.WidthRequest = 110;
				}

				StackLayout LayoutButonlar = new StackLayout
				{
					Padding = new Thickness(0, 0, 0, 0),
					Spacing = 5,
					Margin = 0,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Center,
					Orientation = StackOrientation.Horizontal,
				};

				// The call button is shown only when the listing allows its phone number ("Evet")
				// and the number is not "". The message button is always shown.
				if (Gelen_Ilan.TelGozuksunMu == "Evet" && Gelen_Ilan.Tel != "") { LayoutButonlar.Children.Add(Buton_Ara); }
				LayoutButonlar.Children.Add(Buton_Mesaj);




				Grid Grid_Kontakt = new Grid { Padding = new Thickness(15, 15, 15, 5), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, RowSpacing = 3, ColumnSpacing = 3 };
				Grid_Kontakt.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });//0 -Baslik
				Grid_Kontakt.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });//1 -Adres
				Grid_Kontakt.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });//2 -Haritaımız
				Grid_Kontakt.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

				StackLayout LayoutBaslik = new StackLayout
				{
					Padding = 0,
					Spacing = 5,
					Orientation = StackOrientation.Horizontal,
					Children = { Bilgi, LblBaslik }
				};

				// Title and buttons share row 0, and the buttons' End alignment puts them on the
				// right. In row 2 the two overlays are added after the map, so they draw on top of
				// it: the segment control at the top right and the expand frame at the top left.
				int satirimiz = 0;
				Grid_Kontakt.Children.Add(LayoutBaslik, 0, satirimiz);
				Grid_Kontakt.Children.Add(LayoutButonlar, 0, satirimiz);

				satirimiz += 1;
				Grid_Kontakt.Children.Add(Label_Bilgiler, 0, satirimiz);
				satirimiz += 1;
				Grid_Kontakt.Children.Add(map_Harita, 0, satirimiz);
				Grid_Kontakt.Children.Add(LayoutHarita, 0, satirimiz);
				Grid_Kontakt.Children.Add(LayoutHarita2, 0, satirimiz);







				Content = Grid_Kontakt;
			}

			/// <summary>
			/// Any segment other than 0 means "Satellit", shown as the hybrid map.
			/// </summary>
			private void ObjSeg_ValueChanged(object sender, SegmentedControlumuz.ValueChangedEventArgs e)
			{
				if ((sender as SegmentedControlumuz.SegmentedControl).SelectedSegment == 0)
				{
					map_Harita.MapType = MapType.Street;
				}
				else
				{
					map_Harita.MapType = MapType.Hybrid;
				}
				
			}
		}
		#endregion

		/// <summary>
		/// A row model for the detail list. Renk defaults to Gray unless a row sets it. The plain
		/// auto-properties raise no change notice, so their values matter only when a cell is
		/// built.
		/// </summary>
		public class ModelObjectimiz : ModelObject
		{
			public ModelObjectimiz() { this.Renk = Color.Gray; }

			public string Yazi
			{
				get;
				set;
			}
			public string Deger
			{
				get;
				set;
			}
			public Color Renk
			{
				get;
				set;
			}
		}

	}
}
