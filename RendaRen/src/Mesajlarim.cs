/*
 * Shows a searchable list of message threads from Classlar._IlanMesajlariList and opens an
 * Ilan_MesajGonder page for a tapped thread. Each time the page appears, IlanMesajlariDoldur shows
 * a loading view and awaits Classlar.IlanMesajlariSQLdenDoldur. It then sets the page content to
 * the search bar plus the list, an empty-state view or an error view. The ListView and
 * SearchBarOzel are built once per page, so their handlers are attached only in the constructor.
 * Typing calls Filtrele, which swaps the list's ItemsSource, and each row is drawn by
 * ListViewCustomCell wrapping an AnaViewimiz.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace RendaRen
{
	public class Mesajlarim : ContentPage
	{
        /// <summary>
        /// Built in the constructor but placed into the page only when IlanMesajlariDoldur finds at
        /// least one item.
        /// </summary>
        ListView ListView_Mesajlar;
        /// <summary>
        /// Initialized with the field so the constructor can subscribe to its TextChanged event.
        /// </summary>
        SearchBarOzel SearchBarimiz = new SearchBarOzel();

        public Mesajlarim()
        {
            base.BackgroundColor = App.Renk_SayfaArka;

            this.Title = Kelimeler.Baslik_Mesajlarim;
            this.ListView_Mesajlar = new ListView()
            {
                BackgroundColor = App.Renk_SayfaArka,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell))
            };
            ListView_Mesajlar.ItemTapped += ListView_Mesajlar_ItemTapped;

            SearchBarimiz.TextChanged += (s, e) => { Filtrele(); };

            this.BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reloading on every appearance means returning from a message page shows the list
            // again from a fresh load.
            IlanMesajlariDoldur();
        }

        async void ListView_Mesajlar_ItemTapped(Object sender, ItemTappedEventArgs e)
        {
            // The tapped row stays highlighted for these 100 ms before the selection is cleared
            // and the next page is pushed.
            await Task.Delay(100);

            var item = e.Item as ModelObject_IlanMesajlari;
            ListView_Mesajlar.SelectedItem = null;

            // The thread's listing id, counterpart id and counterpart name are all the message
            // page receives.
            await Navigation.PushAsync(new Ilan_MesajGonder(item.IlanId, item.KarsiKisiId, item.KarsiKisiAdiSoyadi));
        }
        private void Filtrele()
        {
            string Txt_Aranan = "";
            // If Text is null, the exception is swallowed and Txt_Aranan stays empty, which falls
            // into the full-list branch below.
            try
            {
                Txt_Aranan = SearchBarimiz.Text.ToLower();
            }
            catch { }

            if (string.IsNullOrWhiteSpace(Txt_Aranan))
            {
                // Assigns the shared list itself, not a copy.
                ListView_Mesajlar.ItemsSource = Classlar._IlanMesajlariList;
            }
            else
            {
                // Filtering works on a copy, so the shared list is never narrowed.
                var FilteredData = Classlar._IlanMesajlariList.ToList();

                // With one or two characters typed the whole list shows; a third character filters.
                if (Txt_Aranan.Length > 2)
                {
                    // Words split on single spaces must all match, each on title or name. For
                    // "audi berlin", items must contain "audi" and also "berlin". Double spaces
                    // yield an empty word, which matches every item.
                    var Kelimeler = Txt_Aranan.Split(' ').ToList();
                    for (int i = 0; i < Kelimeler.Count(); i++)
                    {
                        // ToList runs each pass at once, so the lambda reads the current i;
                        // deferred evaluation would see i after the loop ends.
                        FilteredData = FilteredData.Where(x =>
                            x.Baslik.ToLower().Contains(Kelimeler[i])
                            || x.KarsiKisiAdiSoyadi.ToLower().Contains(Kelimeler[i])).ToList();
                    }
                }
                ListView_Mesajlar.ItemsSource = FilteredData;
            }

        }

        class ListViewCustomCell : ViewCell
        {
            public ListViewCustomCell()
            {
            }
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                // A cell can receive a null binding context, in which case no view is built.
                if (this.BindingContext == null) return;

                ModelObject_IlanMesajlari Veriler = (ModelObject_IlanMesajlari)this.BindingContext;

                StackLayout stackfinal = new StackLayout();
                stackfinal.Padding = 0;
                stackfinal.Children.Add(new AnaViewimiz(Veriler));
                View = stackfinal;



            }
        }
        /// <summary>
        /// Row layout: image on the left, and on the right a column with a two-line title, the
        /// counterpart name and the last message time.
        /// </summary>
        public class AnaViewimiz : ContentView
        {

            public AnaViewimiz(ModelObject_IlanMesajlari Veriler)
            {

                LabelSatirli lbl_Baslik = new LabelSatirli
                {
                    Text = Veriler.Baslik,
                    KacSatir = 2,
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(0, 5, 0, 0)
                };

                FFImage ImgIlan = new FFImage
                {
                    WidthRequest = 120,
                    HeightRequest = 80,
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true
                };
                // Unlike the labels, which copy their values once, the image is bound to ResimG
                // through the BindingContext set at the end of the constructor.
                ImgIlan.SetBinding(FFImage.SourceProperty, "ResimG");

                Label lbl_KarsiAdSoyad = new Label
                {
                    Text = Veriler.KarsiKisiAdiSoyadi,
                    FontSize = 12,
                    TextColor = App.Renk_OfficialKirmizi,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                Label lbl_GuncTarihSaat = new Label
                {
                    Text = Veriler.SonMesajTarihSaat.ToString("dd.MM.yyyy HH:mm"),
                    FontSize = 11,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };

                StackLayout st21 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    Spacing = 5

                };
                st21.Children.Add(lbl_KarsiAdSoyad);

                StackLayout st22 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    Spacing = 5

                };
                st22.Children.Add(lbl_GuncTarihSaat);



                StackLayout st23 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0
                };

                st23.Children.Add(ImgIlan);
                {
                    StackLayout st24 = new StackLayout()
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 2

                    };
                    st24.Children.Add(lbl_Baslik);
                    st24.Children.Add(st21);
                    st24.Children.Add(st22);

                    st23.Children.Add(st24);
                }

                Content = st23;
                // Set after the image binding so ResimG resolves against this row's data.
                BindingContext = Veriler;
            }
        }


        /// <summary>
        /// Declared async void and started from OnAppearing without being awaited.
        /// </summary>
        async public void IlanMesajlariDoldur()
        {
            // The loading view replaces the whole content, search bar included.
            this.Content = App.PageYukleniyor("Inserat Nachrichten" + App.Alm_Yukleniyor);

            // Only this exact returned string counts as success; any other string shows the error
            // view.
            if (await Classlar.IlanMesajlariSQLdenDoldur() == "Başarılı")
            {
                if (Classlar._IlanMesajlariList.Count > 0)
                {
                    var stackFinal = new StackLayout { Spacing = 0 };
                    stackFinal.Children.Add(SearchBarimiz);
                    stackFinal.Children.Add(ListView_Mesajlar);
                    this.Content = stackFinal;

                    // Listeyi Doldur..
                    ListView_Mesajlar.ItemsSource = Classlar._IlanMesajlariList;
                }
                else
                {
                    // An empty result shows a placeholder instead of an empty list.
                    this.Content = App.PageKayitBulunamadi("Keine Inserat Nachrichten");

                }

            }
            else
            {
                // Any result other than the success string shows the error page.
                this.Content = App.PageHata();
            }


        }

    }


 
}
