/*
 * Shows the signed-in user's saved vehicles (brand, model, type) as cards under a search bar, and
 * lets the user add or delete entries through SQL sent to a web service obtained from
 * DependencyService. Doldur loads the shared Classlar._FavoriAracMarkalarList and picks the page
 * content. The list view binds to that collection, so the add popup and each card's delete icon
 * change it and the list follows. InputBox_Neu builds a popup with three cascading pickers, each
 * filled only after the one before it has a selection. Tapping a card opens Turler for that
 * vehicle.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RendaRen
{
    public class Araclarim : ContentPage
    {
        ListView ListView_FavoriMarkalar;
        /// <summary>
        /// The three picker fields are created again on every InputBox_Neu call, so they always
        /// refer to the pickers of the most recently opened popup.
        /// </summary>
        Picker Picker_AracMarka;
        Picker Picker_AracModel;
        Picker Picker_AracTip;
        /// <summary>
        /// Holds Doldur so the popup's save handler can rebuild the page after an insert.
        /// </summary>
        Action DoldurAction;

        /// <summary>
        /// Created once and reused each time Doldur rebuilds the content, so the typed search text
        /// survives a reload.
        /// </summary>
        SearchBarOzel SearchBarimiz = new SearchBarOzel();

        public Araclarim()
        {
            BackgroundColor = App.Renk_SayfaArka;

            DoldurAction = Doldur;

            ToolbarItems.Add(new ToolbarItem { Text = "Neu", Command = new Command(cmd_Neu) });

            Title = Kelimeler.Baslik_Araclarim;

            ListView_FavoriMarkalar = new ListView()
            {
                BackgroundColor = App.Renk_SayfaArka,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
            };
            ListView_FavoriMarkalar.ItemTapped += ListView_FavoriMarkalar_ItemTapped;

            SearchBarimiz.TextChanged += (s, e) =>
            {
                Filtrele();
            };

            // Doldur is async void: the constructor only waits for the part before its first
            // await, which shows the loading view, and the data arrives later.
            Doldur();

            BindingContext = this;
        }
        private async void ListView_FavoriMarkalar_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The short delay lets the tap highlight show before the selection is cleared and the
            // next page is pushed.
            await Task.Delay(100);

            var SeciliObje = e.Item as ModelObject_FavoriAracMarkalar;

            // Clearing the selection removes the highlight, so the same row can be tapped again
            // after coming back.
            ListView_FavoriMarkalar.SelectedItem = null;

            await Navigation.PushAsync(new Turler("Arac_Markalar", SeciliObje.AracMarka, SeciliObje.AracModel, SeciliObje.AracTip));
        }
        private async void cmd_Neu()
        {
            await InputBox_Neu(Navigation);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null argument converts to an empty string.
        /// </summary>
        private static string SqlMetni(object deger)
        {
            return Convert.ToString(deger).Replace("'", "''");
        }

        /// <summary>
        /// Opens the add popup and returns at once with a task. The task completes with "Tamam"
        /// after a successful save, "Hata" after a failed one and null on cancel. TrySetResult only
        /// takes effect the first time, so whatever happens after a failed save leaves the result
        /// at "Hata".
        /// </summary>
        public Task<string> InputBox_Neu(INavigation navigation)
        {
            var tcs = new TaskCompletionSource<string>();

            var stackLayout1 = new StackLayout
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            var tableLayout = new Grid
            {
                Padding = new Thickness(10, 10, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                RowSpacing = 10,
                ColumnSpacing = 10
            };
            // Three auto-height rows hold the brand, model and type pickers in one star-width
            // column.
            tableLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            tableLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            tableLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            tableLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Picker_AracMarka = new Picker { Title = "Bitte Marke wählen", FontSize = 14 };
            // Model and type start disabled and are only enabled by ModelleriDoldur and
            // TipleriDoldur once the picker above has a value.
            Picker_AracModel = new Picker { Title = "Bitte Modell wählen", FontSize = 14, IsEnabled = false };
            Picker_AracTip = new Picker { Title = "Bitte Typ wählen", FontSize = 14, IsEnabled = false };

            MarkalariDoldur();

            Picker_AracMarka.SelectedIndexChanged += (s, e) =>
            {
                // SelectedIndex is -1 when the items are cleared, and that must not start a
                // reload.
                if (Picker_AracMarka.SelectedIndex > -1)
                {
                    var MarkaSecenegi = (String)Picker_AracMarka.SelectedItem;
                    ModelleriDoldur(MarkaSecenegi);
                }
            };
            Picker_AracModel.SelectedIndexChanged += (s, e) =>
            {
                if (Picker_AracModel.SelectedIndex > -1)
                {
                    var MarkaSecenegi = (String)Picker_AracMarka.SelectedItem;
                    var ModelSecenegi = (String)Picker_AracModel.SelectedItem;
                    TipleriDoldur(MarkaSecenegi, ModelSecenegi);
                }
            };

            var btn_Vazgec = new Button
            {
                BackgroundColor = App.Renk_Turuncu,
                Text = Kelimeler.Vazgec,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var btn_Onayla = new Button
            {
                BackgroundColor = App.Renk_Yesil,
                Text = Kelimeler.Kaydet,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout stackLayout2 = new StackLayout
            {
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    btn_Vazgec,
                    btn_Onayla
                },
                Padding = 10,
                Spacing = 10
            };

            btn_Onayla.Clicked += async (s, e) =>
            {
                // Disabled at once so a second tap can't send the command twice. Each validation
                // failure below turns it back on.
                btn_Onayla.IsEnabled = false;

                if (Picker_AracMarka.SelectedIndex < 0)
                {
                    await DisplayAlert("", Kelimeler.Seciniz_Marka, "OK");
                    btn_Onayla.IsEnabled = true;
                    return;
                }
                if (Picker_AracModel.SelectedIndex < 0)
                {
                    await DisplayAlert("", Kelimeler.Seciniz_Model, "OK");
                    btn_Onayla.IsEnabled = true;
                    return;
                }
                if (Picker_AracTip.SelectedIndex < 0)
                {
                    await DisplayAlert("", Kelimeler.Seciniz_Tip, "OK");
                    btn_Onayla.IsEnabled = true;
                    return;
                }

                string AracMarka = (String)Picker_AracMarka.SelectedItem;
                string AracModel = (String)Picker_AracModel.SelectedItem;
                string AracTip = (String)Picker_AracTip.SelectedItem;

                // Runs as one batch: it deletes any existing row for this user with the same
                // brand, model and type, then inserts a fresh one. The OUTPUT clause returns the
                // new KayitId. The code treats a nonzero result as success.
                var result = DependencyService.Get<WebServisimiz>().ExecScalar_Cmdint(@"DELETE FROM tFavoriAracMarkalar WHERE KullaniciId = '"+ SqlMetni(App.Global_KullaniciId)+"' AND AracMarka = '"+ SqlMetni(AracMarka)+"' AND AracModel = '"+ SqlMetni(AracModel)+"' AND AracTip = '"+ SqlMetni(AracTip)+"'; INSERT INTO tFavoriAracMarkalar (KullaniciId, AracMarka, AracModel, AracTip, KayitTarihi) output inserted.KayitId VALUES ('" + SqlMetni(App.Global_KullaniciId) + "', '" + SqlMetni(AracMarka) + "', '" + SqlMetni(AracModel) + "', '" + SqlMetni(AracTip) + "', sysdatetime())");
                

                if (result != 0)
                {
                    // The local list is made to match the database: an old entry with the same
                    // three values is removed, and the new one goes to index 0 so the latest
                    // addition shows first.
                    var EskiVar = Classlar._FavoriAracMarkalarList.IndexOf(Classlar._FavoriAracMarkalarList.Where(x => x.AracMarka == AracMarka && x.AracModel == AracModel && x.AracTip == AracTip).FirstOrDefault());
                    if (EskiVar != -1)
                    {
                        Classlar._FavoriAracMarkalarList.RemoveAt(EskiVar);
                    }
                    Classlar._FavoriAracMarkalarList.Insert(0, new ModelObject_FavoriAracMarkalar { KayitId = result, AracMarka = AracMarka, AracModel = AracModel, AracTip = AracTip });

                    // Rebuilds the page. If the list was empty before, the page was showing the
                    // no-records view and has to switch to the list.
                    DoldurAction();

                    // The popup only closes on success.
                    await Navigation.PopPopupAsync();

                    tcs.TrySetResult("Tamam");
                }
                else
                {
                    // the popup stays open: saving can be tried again, or cancelled
                    await App.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                    btn_Onayla.IsEnabled = true;
                    tcs.TrySetResult("Hata");
                }
            };

            btn_Vazgec.Clicked += async (s, e) =>
            {
                btn_Vazgec.IsEnabled = false;

                await Navigation.PopPopupAsync();

                tcs.TrySetResult(null);
            };

            // Column 0, rows 0 to 2: brand, then model, then type.
            tableLayout.Children.Add(Picker_AracMarka, 0, 0);
            tableLayout.Children.Add(Picker_AracModel, 0, 1);
            tableLayout.Children.Add(Picker_AracTip, 0, 2);

            stackLayout1.Children.Add(new Label { Text = "Neu Fahrzeugen", Margin = new Thickness(10, 10, 10, 5), TextColor = Color.Black, FontAttributes = FontAttributes.Bold });
            stackLayout1.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromRgb(125, 125, 125) });
            stackLayout1.Children.Add(tableLayout);
            stackLayout1.Children.Add(stackLayout2);

            // Not awaited. Handlers attached above only run after the popup is shown, and the
            // caller waits on tcs instead.
            navigation.PushPopupAsync(new PopupPage { Content = stackLayout1, Padding = new Thickness(10, 0, 10, 0) }, true);

            return tcs.Task;
        }


        
        //PICKER MODELLERİ DOLDUR
        private void MarkalariDoldur()
        {
            // ilk önce diğer pickerları da temizle
            Picker_AracMarka.ItemsSource = null;
            // A new brand list resets the dependent pickers so no stale model or type remains.
            Picker_AracModel.Items.Clear();
            Picker_AracTip.Items.Clear();

            // AracMarkalari.Getir is called only when _MarkaList_obs is empty; later popups bind
            // the already-filled _MarkaList_string directly.
            if (Classlar._MarkaList_obs.Count == 0)
            {
                AracMarkalari.Getir();
            }

            Picker_AracMarka.ItemsSource = Classlar._MarkaList_string;
        }
        private void ModelleriDoldur(string GelenMarka)
        {
            // Both dependents are disabled during the reload. Only the model picker is enabled
            // again, so the type picker stays off until a model is chosen.
            Picker_AracModel.IsEnabled = false;
            Picker_AracTip.IsEnabled = false;

            Picker_AracModel.Items.Clear();
            Picker_AracTip.Items.Clear();

            AracMarkalari.ModelleriGetirPickere(GelenMarka, Picker_AracModel);

            Picker_AracModel.IsEnabled = true;
        }
        private void TipleriDoldur(string GelenMarka, string GelenModel)
        {
            // Only the type picker is reset here; the brand and model choices stay as they are.
            Picker_AracTip.IsEnabled = false;

            Picker_AracTip.Items.Clear();

            AracMarkalari.TipleriGetirPickere(GelenMarka, GelenModel, Picker_AracTip);

            Picker_AracTip.IsEnabled = true;
        }

        //ARAÇ FILTRELE
        private void Filtrele()
        {
            // Defaults to empty, so a failure to read or lower-case the text, for example a null
            // Text, falls through to showing the full list.
            String searchTerm = "";

            try
            {
                searchTerm = SearchBarimiz.Text.ToLower();
            }
            catch
            { }

            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                // Binding the shared collection itself again means adds and removes show up
                // without a new filter pass.
                ListView_FavoriMarkalar.ItemsSource = Classlar._FavoriAracMarkalarList;
                return;
            }

            // A copy, so filtering never changes the shared collection. A term of one or two
            // non-blank characters shows this unfiltered copy.
            List<ModelObject_FavoriAracMarkalar> DeneList = Classlar._FavoriAracMarkalarList.ToList();

            // searchTerm girilmis
            if (searchTerm.Length > 2)
            {
                // Each space-separated word must appear in the brand, model or type of an entry.
                // For "bmw 320" an entry stays only if some field contains "bmw" and some field
                // contains "320". Repeated spaces yield empty words, which match every entry.
                var Kelimeler = searchTerm.Split(' ').ToList();

                for (int i = 0; i < Kelimeler.Count; i++)
                {
                    // ToList runs the query inside the loop, so each pass reads Kelimeler[i]
                    // before i changes.
                    DeneList = DeneList.Where(x => x.AracMarka.ToLower().Contains(Kelimeler[i])
                                                || x.AracModel.ToLower().Contains(Kelimeler[i])
                                                || x.AracTip.ToLower().Contains(Kelimeler[i])).ToList();
                }
            }

            ListView_FavoriMarkalar.ItemsSource = DeneList;
        }


        /// <summary>
        /// Builds a new card every time a cell gets a data item, so a reused cell never shows the
        /// previous item's values.
        /// </summary>
        private class ListViewCustomCell : ViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                // The binding context can become null, for example when the cell leaves the list;
                // there is then nothing to draw.
                if (BindingContext == null)
                {
                    return;
                }
                var Veriler = (ModelObject_FavoriAracMarkalar)BindingContext;

                StackLayout stackLayout = new StackLayout() { Padding = 0 };
                stackLayout.Children.Add(new Cardimiz(Veriler));

                View = stackLayout;
            }
        }
        /// <summary>
        /// Card for one saved vehicle: a label column, a value column and a 32-wide delete column
        /// over three rows. The grey grid background with 1-pixel spacing shows through between the
        /// white child views as border lines.
        /// </summary>
        public class Cardimiz : ContentView
        {
            public Cardimiz(ModelObject_FavoriAracMarkalar Veriler)
            {
                this.Padding = 5;

                Grid grid1 = new Grid
                {
                    Padding = 1,
                    BackgroundColor = App.Renk_GriOrta,
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = 32 }
                    },
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    }
                };
                grid1.Children.Add(new SolView(new Label { Text = "Marke", FontSize = 14, FontAttributes = FontAttributes.Bold,  VerticalTextAlignment = TextAlignment.Center }), 0, 0);
                grid1.Children.Add(new SagView(new Label { FontSize = 14, Text = Veriler.AracMarka }), 1, 0);

                grid1.Children.Add(new SolView(new Label { Text = "Modell", FontSize = 14, FontAttributes = FontAttributes.Bold,  VerticalTextAlignment = TextAlignment.Center }), 0, 1);
                grid1.Children.Add(new SagView(new Label { FontSize = 14, Text = Veriler.AracModel }), 1, 1);

                grid1.Children.Add(new SolView(new Label { Text = "Typ", FontSize = 14, FontAttributes = FontAttributes.Bold,  VerticalTextAlignment = TextAlignment.Center }), 0, 2);
                grid1.Children.Add(new SagView(new Label { FontSize = 14, Text = Veriler.AracTip }), 1, 2);

                SilView SilView = new SilView();
                var tgr = new TapGestureRecognizer();
                SilView.GestureRecognizers.Add(tgr);
                // The opacity dip gives tap feedback before the confirmation dialog.
                tgr.Tapped += async (s, e) =>
                {
                    SilView.Opacity = 0.5;
                    await Task.Delay(200);
                    SilView.Opacity = 1;

                    if (await App.Current.MainPage.DisplayAlert("", Kelimeler.FavoriAracSilinsinMi, "Ja", "Nein"))
                    {
                        // Deletes by user and the three values, not by KayitId, so every row of
                        // this user with the same brand, model and type goes.
                        var result = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu(@"DELETE FROM tFavoriAracMarkalar WHERE KullaniciId = '" + SqlMetni(App.Global_KullaniciId) + "' AND AracMarka = '" + SqlMetni(Veriler.AracMarka) + "' AND AracModel = '" + SqlMetni(Veriler.AracModel) + "' AND AracTip = '" + SqlMetni(Veriler.AracTip) + "'");
                        // Only the exact text "Başarılı" counts as success; any other reply shows
                        // the error alert and leaves the list unchanged.
                        if (result == "Başarılı")
                        {
                            // Removes by KayitId. The CollectionChanged handler added in Doldur
                            // then reapplies the current search.
                            var SilinenArac = Classlar._FavoriAracMarkalarList.Where(x => x.KayitId == Veriler.KayitId).FirstOrDefault();
                            Classlar._FavoriAracMarkalarList.Remove(SilinenArac);
                        }
                        else
                        {
                            await App.Current.MainPage.DisplayAlert("", Kelimeler.HataOlustu, "OK");
                        }
                    }
                };
                grid1.Children.Add(SilView, 2, 0);
                // The delete icon spans all three rows, so it stays vertically centred beside the
                // whole card.
                Grid.SetRowSpan(SilView, 3);

                Content = grid1;
            }
        }
        public class SolView : ContentView
        {
            public SolView(Label lbl)
            {
                BackgroundColor = Color.White;
                Padding = 5;

                Content = lbl;
            }
        }
        public class SagView : ContentView
        {
            public SagView(Label lbl)
            {
                BackgroundColor = Color.White;
                Padding = 5;

                Content = lbl;
            }
        }
        public class SilView : ContentView
        {
            public SilView()
            {
                BackgroundColor = Color.White;
                Padding = 5;

                Content = new Image { HeightRequest = 16, WidthRequest = 16, Source = "Sil.png", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.Center };
            }
        }
        /// <summary>
        /// Shows a loading view, waits for the shared list to be filled from SQL, then shows the
        /// list, a no-records view or an error view. Every call replaces the whole page Content.
        /// </summary>
        public async void Doldur()
        {
            Content = App.PageYukleniyor("Meine Fahrzeuge" + App.Alm_Yukleniyor);

            string veriSQL = await Classlar.FavoriAracMarkalariSQLdenDoldur();

            if (veriSQL == "Başarılı")
            {
                // a vehicle deleted from the list leaves a filtered list too
                Classlar._FavoriAracMarkalarList.CollectionChanged += (s, e) => Filtrele();
                // A non-empty list gets the search bar and list view; an empty one gets the
                // no-records view until DoldurAction runs again after an insert.
                if (Classlar._FavoriAracMarkalarList.Count > 0)
                {
                    StackLayout stackLayout = new StackLayout
                    {
                        Spacing = 0,
                        Children = {
                            SearchBarimiz,
                            ListView_FavoriMarkalar
                        }
                    };
                    Content = stackLayout;
                    // Bound to the shared collection, so inserts and removes appear in the list
                    // without rebinding.
                    ListView_FavoriMarkalar.ItemsSource = Classlar._FavoriAracMarkalarList;
                }
                else
                {
                    Content = App.PageKayitBulunamadi("Keine Fahrzeuge vorhanden");
                }
            }
            else
            {
                Content = App.PageHata();
            }
        }
    }
}
