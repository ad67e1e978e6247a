/*
 * Shows a page of checklist records read through the `WebServisimiz` dependency service, draws
 * each record as a card, and lets the user add, edit or delete records through popups. `Doldur`
 * drives the page. It puts up a loading view, awaits `SQLdenDoldur` to rebuild `_Listemiz` from a
 * flat string array, then shows the list, an empty view or an error view. The static
 * `VerileriYenile` delegate points at the `Doldur` of the most recently built page, and the delete
 * path and both popups call it after a write succeeds. A write counts as successful only when
 * `ExecScalar_CmdKontrollu` returns the exact text "Başarılı".
 */
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RendaRen
{
    public class CheckList : ContentPage
    {
        /// <summary>
        /// Built once in the constructor and reused on every reload; `Doldur` wraps this same
        /// instance in a new `StackLayout` each time it succeeds.
        /// </summary>
        ListView LV_ListView;
        /// <summary>
        /// `SQLdenDoldur` replaces this collection with a new instance on each call instead of
        /// clearing it, which is why `Doldur` assigns `ItemsSource` again after every load.
        /// </summary>
        public ObservableCollection<ModelObjectimiz> _Listemiz = new ObservableCollection<ModelObjectimiz>();

        /// <summary>
        /// Static so the nested popup classes can trigger a reload without holding a page
        /// reference. Each new `CheckList` overwrites it, so only the latest page gets refreshed.
        /// Callers use `?.Invoke()`, so an unset delegate is skipped.
        /// </summary>
        public static Action VerileriYenile;

        public CheckList()
        {
            // This must be set before any popup can save, so it is done first in the constructor.
            VerileriYenile = Doldur;
            Title = "Check List";

            ToolbarItems.Add(new ToolbarItem()
            {
                Text = "Yeni",
                Command = new Command(Cmd_Yeni),
            });

            // `HasUnevenRows` lets each card take its own height, which matters because
            // `IcerikView` adds two extra rows when a record has an answer.
            LV_ListView = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(ListViewCustomCell)),
                SeparatorVisibility = SeparatorVisibility.None,

            };

            LV_ListView.ItemTapped += LV_ListView_ItemTapped;
            // `Doldur` is async void, so the constructor does not wait for the data; the page
            // first shows the loading view and fills in later.
            Doldur();
            BindingContext = this;
        }

        /// <summary>
        /// Offers edit or delete for the tapped record; delete asks for confirmation, runs a DELETE
        /// keyed on `KayitId` and reloads the list only on success.
        /// </summary>
        async void LV_ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var Veri = e.Item as ModelObjectimiz;
            // Clearing the selection right away removes the highlight and lets the same row fire
            // `ItemTapped` again on the next tap.
            LV_ListView.SelectedItem = null;

            // `DisplayActionSheet` returns the text of the chosen button. Choosing "Vazgeç"
            // matches neither branch below, so the tap ends with no action.
            var action = await DisplayActionSheet("", "Vazgeç", null, "Düzenle", "Sil");

            if (action == "Düzenle")
            {
                await this.Navigation.PushPopupAsync(new PopupDuzenle(Veri));
            }

            else if (action == "Sil")
            {
                // `DisplayAlert` with accept and cancel buttons returns true only for the accept
                // button ("Evet").
                var action2 = await DisplayAlert("", "Kayıt silme işlemine devam etmek istiyor musunuz?", "Evet", "Vazgeç");

                if (action2 == true)
                {
                    // The record key is placed inside a quoted literal in the SQL text; the
                    // service returns a status string rather than a row count.
                    string CevapScalar = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("DELETE FROM tCheckList WHERE KayitId = '" + Veri.KayitId + "'");

                    // Any reply other than the exact success text counts as failure; the list is
                    // not reloaded, so the row stays visible.
                    if (CevapScalar != "Başarılı")
                    {
                        // This alert is not awaited, so the method returns while the alert is
                        // still showing.
                        DisplayAlert("", "Hata oluştu", "Tamam");
                        return;
                    }

                    // Reloads through the static delegate, which targets whichever `CheckList`
                    // page set it last.
                    VerileriYenile?.Invoke();
                }
            }
        }

        /// <summary>
        /// Opens the add form as a popup; saving there reloads this page through `VerileriYenile`.
        /// </summary>
        async void Cmd_Yeni()
        {
            await this.Navigation.PushPopupAsync(new PopupYeni());
        }


        /// <summary>
        /// Chooses one of three views: the card list when rows came back, a "not found" view for
        /// zero rows, and an error view when loading failed.
        /// </summary>
        public async void Doldur()
        {
            // The loading view stays up while `SQLdenDoldur` runs, because `Content` is not
            // replaced until that call completes.
            Content = App.PageYukleniyor("Cheklist Yükleniyor...");

            string Sonuc = await SQLdenDoldur();

            if (Sonuc == "Başarılı")
            {
                // A successful load with zero rows shows a message page instead of an empty list.
                if (_Listemiz.Count > 0)
                {
                    // The assignment has to be repeated on every load, because `_Listemiz` now
                    // refers to the new collection built by `SQLdenDoldur`.
                    LV_ListView.ItemsSource = _Listemiz;

                    StackLayout TekKucukContent = new StackLayout()
                    {
                        Padding = 0,
                        Children = { LV_ListView }
                    };

                    Content = TekKucukContent;
                }

                else
                {
                    Content = App.PageKayitBulunamadi("Cheklist bulunmamaktadır");
                }
            }

            else
            {
                // Reached when `SQLdenDoldur` returns "Hata", that is, when any exception occurred
                // while reading or parsing.
                Content = App.PageHata();
            }
        }



        /// <summary>
        /// Reports its outcome as a status string instead of throwing, and leaves the parsed rows
        /// in `_Listemiz` for `Doldur` to bind.
        /// </summary>
        public async Task<string> SQLdenDoldur()
        {
            // Awaiting here hands control back to the UI thread before the synchronous service
            // call below runs, which gives the loading view set by `Doldur` a chance to appear.
            await Task.Delay(300);

            // A fresh instance is created here, so if parsing fails partway the old list is gone
            // and the new one is only partly filled.
            _Listemiz = new ObservableCollection<ModelObjectimiz>();

            try
            {
                // The reply is flat: element 0 holds the row count as text, followed by eight
                // values per row in the SELECT column order. For example, 2 rows give 17 elements:
                // [0]="2", [1..8] for row one and [9..16] for row two.
                string[] CevapStringDizisi = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi("SELECT KayitId, TarihSaat, IsinAdi, Platform, Aciklama, Cevap, CevapTarihSaat, Sonuc FROM tCheckList a ORDER BY TarihSaat DESC", "tCheckList");
                // Starts at 1 to skip the row count in element 0, then advances once per column
                // read.
                int Sayac = 1;

                // The count is converted again on each pass. A count that is not numeric throws
                // `FormatException`, and a null count converts to 0, which gives a successful load
                // with no rows.
                for (int i = 0; i < Convert.ToInt32(CevapStringDizisi[0]); i++)
                {
                    string GKayitId = CevapStringDizisi[Sayac];
                    Sayac = Sayac + 1;
                    // The date arrives as text and is turned into a `DateTime` by
                    // `App.ConvertStringToDateTime`.
                    DateTime GTarihSaati = App.ConvertStringToDateTime(CevapStringDizisi[Sayac]);
                    Sayac = Sayac + 1;
                    string GIsinAdi = CevapStringDizisi[Sayac];
                    Sayac = Sayac + 1;
                    string GPlatform = CevapStringDizisi[Sayac];
                    Sayac = Sayac + 1;
                    string GAciklama = CevapStringDizisi[Sayac];
                    Sayac = Sayac + 1;
                    string GCevap = CevapStringDizisi[Sayac];
                    Sayac = Sayac + 1;
                    DateTime GCevapTarihSaati = App.ConvertStringToDateTime(CevapStringDizisi[Sayac]);
                    Sayac = Sayac + 1;
                    string GSonuc = CevapStringDizisi[Sayac];
                    // After the eighth column `Sayac` has moved forward by 8, so it points at the
                    // first value of the next row.
                    Sayac = Sayac + 1;

                    _Listemiz.Add(new ModelObjectimiz
                    {
                        KayitId = GKayitId,
                        TarihSaat = GTarihSaati,
                        IsinAdi = GIsinAdi,
                        Platform = GPlatform,
                        Aciklama = GAciklama,
                        Cevap = GCevap,
                        CevapTarihSaat = GCevapTarihSaati,
                        Sonuc = GSonuc
                    });
                }

                return "Başarılı";
            }
            catch
            {
                // Every exception ends up here, including an index past the end of the array when
                // it holds fewer values than the count implies, and a null reply.
                return "Hata";
            }
        }

        /// <summary>
        /// Builds its content again on every binding-context change, so a recycled cell always
        /// shows the card for the record it is currently bound to.
        /// </summary>
        private class ListViewCustomCell : ViewCell
        {
            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();

                // The binding context can be null, for example while a cell is detached; there is
                // then nothing to draw.
                if (BindingContext == null)
                    return;

                // This is a direct cast, so an item of any other type in the list would throw
                // here.
                var item = (ModelObjectimiz)BindingContext;

                StackLayout Tekcontent = new StackLayout()
                {
                    Padding = 10,
                    Children =
                            {
                                new CardViewimiz(item),
                            }
                };

                View = Tekcontent;
            }
        }

        /// <summary>
        /// Stacks the header and body in a one-column grid whose mid-gray background shows through
        /// the 1-unit padding and row spacing, which looks like a thin border around and between
        /// the two parts.
        /// </summary>
        public class CardViewimiz : ContentView
        {
            public CardViewimiz(ModelObjectimiz Veriler)
            {
                Grid ContentMuz = new Grid
                {
                    Padding = new Thickness(1, 1, 1, 1),
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                    BackgroundColor = App.Kenarlik_OrtaGri_Renk,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {Width=new GridLength (1, GridUnitType.Star)},
                        },
                    RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                            new RowDefinition {Height = new GridLength (1, GridUnitType.Auto)},
                        }
                };

                SoruBasligiView SoruBasligi = new SoruBasligiView(Veriler);
                IcerikView Icerik = new IcerikView(Veriler);


                // The header goes in row 0 and the body in row 1; both rows are Auto, so the card
                // grows to fit them.
                ContentMuz.Children.Add(SoruBasligi, 0, 0);
                ContentMuz.Children.Add(Icerik, 0, 1);

                this.Content = ContentMuz;

                BindingContext = Veriler;
            }
        }

        /// <summary>
        /// Header strip with the job name in bold white. The background is red only when `Sonuc` is
        /// exactly "Devam Ediyor"; any other value, including null, gives green.
        /// </summary>
        public class SoruBasligiView : ContentView
        {
            public SoruBasligiView(ModelObjectimiz Veriler)
            {
                if (Veriler.Sonuc == "Devam Ediyor")
                {
                    BackgroundColor = App.Renk_Kirmizi;
                }

                else
                {
                    BackgroundColor = App.Renk_Yesil;
                }

                Label SoruBaslik = new Label
                {
                    Text = Veriler.IsinAdi,
                    Margin = new Thickness(5, 0, 0, 0),
                    FontSize = 15,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.White,
                };

                StackLayout Icerik = new StackLayout()
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,

                    Children =
                            {
                                SoruBaslik

                            }
                };

                this.Content = Icerik;
            }
        }

        /// <summary>
        /// Lays out the card body. Row 0 holds the description and row 1 the platform, both
        /// spanning two columns. Row 2 has the creation time right-aligned in column 1, and rows 3
        /// and 4 hold the answer and its time when an answer exists.
        /// </summary>
        public class IcerikView : ContentView
        {
            public IcerikView(ModelObjectimiz Veriler)
            {
                BackgroundColor = Color.White;

                Label Label_Aciklama = new Label()
                {
                    Text = "Açıklama: " + Veriler.Aciklama,
                    FontSize = 13,
                };

                Label Label_Platform = new Label()
                {
                    Text = "Platform: " + Veriler.Platform,
                    FontSize = 13,
                };

                // Formats the time as day.month.year hours:minutes in 24-hour form, for example
                // 05.03.2021 14:07.
                Label Label_TarihSaati = new Label()
                {
                    FontSize = 11,
                    Text = Veriler.TarihSaat.ToString("dd.MM.yyyy HH:mm"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.End
                };

                Label Label_Cevap = new Label()
                {
                    FontSize = 13,
                    Text = "Cevap: " + Veriler.Cevap,
                };


                // Shown only together with the answer, because it is added to the grid only inside
                // the check below.
                Label Label_CevapTarihSaati = new Label()
                {
                    FontSize = 11,
                    Text = Veriler.CevapTarihSaat.ToString("dd.MM.yyyy HH:mm"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.End
                };




                Grid Icerik = new Grid()
                {
                    Padding = 10,
                    RowSpacing = 2,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                        {
                            new RowDefinition {Height=new GridLength(1, GridUnitType.Star)},
                            new RowDefinition {Height=new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition {Height=new GridLength(1, GridUnitType.Auto)},

                        },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {Width=new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width=new GridLength(1, GridUnitType.Auto)},

                        },
                    Children =
                            {
                                { Label_Aciklama, 0, 0 },
                                { Label_Platform, 0, 1 },
                                { Label_TarihSaati, 1, 2 },

                            }
                };

                // The spans are set after the labels were added through the `Children`
                // initializer, which places them at single cells.
                Grid.SetColumnSpan(Label_Aciklama, 2);
                Grid.SetColumnSpan(Label_Platform, 2);

                // Only the exact empty string hides the answer rows; a null `Cevap` passes this
                // test and shows the "Cevap: " label with no text after it.
                if (Veriler.Cevap != "")
                {
                    // These rows are added after the first three, so they take indexes 3 (Star,
                    // answer text) and 4 (Auto, answer time).
                    Icerik.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    Icerik.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    Icerik.Children.Add(Label_Cevap, 0, 3);
                    Icerik.Children.Add(Label_CevapTarihSaati, 1, 4);
                    Grid.SetColumnSpan(Label_Cevap, 2);
                }

                Content = Icerik;

                BindingContext = Veriler;
            }
        }

        /// <summary>
        /// Holds one record; `SQLdenDoldur` fills its properties in the same order as the SELECT
        /// columns.
        /// </summary>
        public class ModelObjectimiz : ModelObject
        {
            public string KayitId { get; set; }
            public DateTime TarihSaat { get; set; }

            public string IsinAdi { get; set; }
            public string Platform { get; set; }
            public string Aciklama { get; set; }
            public string Cevap { get; set; }
            public DateTime CevapTarihSaat { get; set; }
            public string Sonuc { get; set; }

        }


        /// <summary>
        /// Form for a new record with job name, description and platform. Saving inserts the row,
        /// reloads the list and closes the popup; on failure the popup stays open.
        /// </summary>
        public class PopupYeni : Rg.Plugins.Popup.Pages.PopupPage
        {
            public PopupYeni()
            {
                Padding = 10;

                // Starts empty; the title, the form grid and the button row are added in that
                // order at the end of the constructor.
                StackLayout cw_StackView = new StackLayout
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,

                    Children =
                    {

                    }
                };



                // Three rows by two columns: the labels take an Auto-width column and the inputs
                // fill the remaining Star column.
                Grid Icerik = new Grid
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    RowSpacing = 10,
                    ColumnSpacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    RowDefinitions =
                        {
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},

                    },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {Width=new GridLength (1, GridUnitType.Auto)},
                            new ColumnDefinition {Width=new GridLength (1, GridUnitType.Star)},
                        }
                };

                Label Label_IsinAdi = new Label
                {
                    Text = "İşin Adı",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };

                Label Label_Aciklama = new Label
                {
                    Text = "Açıklama",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };

                Label Label_Platform = new Label
                {
                    Text = "Platform",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };


                EditorOzel Entry_IsinAdi = new EditorOzel
                {
                    Placeholder = "...",
                    FontSize = 12,
                    HeightRequest = 100
                };

                EditorOzel Entry_Aciklama = new EditorOzel
                {
                    Placeholder = "...",
                    FontSize = 12,
                    HeightRequest = 100
                };


                Picker Entry_Platform = new Picker
                {
                    FontSize = 12,
                };

                Entry_Platform.Items.Add("Genel");
                Entry_Platform.Items.Add("Web");
                Entry_Platform.Items.Add("Mobil");
                // Preselecting index 0 means `SelectedItem` is never null when the save handler
                // calls `ToString()` on it.
                Entry_Platform.SelectedIndex = 0;


                Icerik.Children.Add(Label_IsinAdi, 0, 0);
                Icerik.Children.Add(Entry_IsinAdi, 1, 0);

                Icerik.Children.Add(Label_Aciklama, 0, 1);
                Icerik.Children.Add(Entry_Aciklama, 1, 1);

                Icerik.Children.Add(Label_Platform, 0, 2);
                Icerik.Children.Add(Entry_Platform, 1, 2);


                StackLayout cw_StackViewTitle = new StackLayout
                {
                    BackgroundColor = Color.White,

                    Children =
                        {
                            new Label { Text = "Yeni Kayıt Formu", Margin = new Thickness (10,10,10,5), TextColor= Color.Black, FontAttributes= FontAttributes.Bold},
                            new BoxView { HeightRequest = 1, Color =Color.FromRgb(125, 125, 125) },
                        }
                };

                Button btn_Vazgec = new Button
                {
                    BackgroundColor = App.Renk_Turuncu,
                    Text = "Vazgeç",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                Button btn_Kaydet = new Button
                {
                    BackgroundColor = App.Renk_Yesil,
                    Text = "Kaydet",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                StackLayout Butonlar = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    Padding = 10,

                    Children =
                    {
                        btn_Vazgec,btn_Kaydet
                    }
                };


                // Both buttons are disabled while the save runs, so neither a second save nor a
                // cancel can start during it.
                btn_Kaydet.Clicked += async (s, e) =>
                {
                    btn_Vazgec.IsEnabled = false;
                    btn_Kaydet.IsEnabled = false;

                    // The values are read at click time. `Entry_IsinAdi.Text` and
                    // `Entry_Aciklama.Text` may be null if nothing was typed; `Kaydediliyor` turns
                    // null into an empty string.
                    await Kaydediliyor(Entry_IsinAdi.Text, Entry_Aciklama.Text, Entry_Platform.SelectedItem.ToString());
                    // still open when saving failed: try again or cancel
                    btn_Vazgec.IsEnabled = true;
                    // On success `Kaydediliyor` has already popped the popup, so these lines act
                    // on the closed popup and have no visible effect.
                    btn_Kaydet.IsEnabled = true;
                };

                btn_Vazgec.Clicked += async (s, e) =>
                {
                    // Closes the popup with animation and saves nothing.
                    await Navigation.PopPopupAsync(true);
                };

                cw_StackView.Children.Add(cw_StackViewTitle);
                cw_StackView.Children.Add(Icerik);
                cw_StackView.Children.Add(Butonlar);
                this.Content = cw_StackView;
            }

            /// <summary>
            /// Turns null texts into empty strings and strips apostrophes. It then inserts the row
            /// with the server's current time and status "Devam Ediyor", so a new record shows with
            /// a red header after the reload.
            /// </summary>
            async Task Kaydediliyor(string IsinAdi, string Aciklama, string Platformumuz)
            {
                try
                {
                    if (IsinAdi == null)
                    {
                        IsinAdi = "";
                    }

                    // Removing single quotes keeps the text from ending the quoted SQL literal it
                    // is placed in; for example "Ali's job" is stored as "Alis job".
                    IsinAdi = IsinAdi.Replace("'", "");


                    if (Aciklama == null)
                    {
                        Aciklama = "";
                    }

                    Aciklama = Aciklama.Replace("'", "");


                    // Platform is not stripped because it always comes from the picker's fixed
                    // items. The statement sets neither `Cevap` nor `CevapTarihSaat`.
                    string CevapScalar = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("INSERT INTO tCheckList (IsinAdi, Aciklama, Platform, TarihSaat, Sonuc) VALUES ('" + IsinAdi + "', '" + Aciklama + "', '" + Platformumuz + "', sysdatetime(), 'Devam Ediyor'); ");

                    // On a failed reply the alert is shown and the method returns without
                    // reloading the list or closing the popup.
                    if (CevapScalar != "Başarılı")
                    {
                        await DisplayAlert("", "Kayıt işlemi yapılamadı", "Tamam");
                        return;
                    }

                    // The list is reloaded before the popup closes; the reload starts on the page
                    // underneath while the popup animates away.
                    VerileriYenile?.Invoke();

                    await Navigation.PopPopupAsync(true);
                }
                catch
                {
                    // This alert is shown on the application's main page rather than on the popup,
                    // and the popup stays open.
                    await Application.Current.MainPage.DisplayAlert("Hata oluştu", "Lütfen yeniden deneyin!", "Tamam");
                }
            }
        }


        /// <summary>
        /// Edit form pre-filled from the tapped record, with five rows for job name, description,
        /// platform, answer and status. Saving updates the row by `KayitId`, reloads the list and
        /// closes the popup.
        /// </summary>
        public class PopupDuzenle : Rg.Plugins.Popup.Pages.PopupPage
        {
            public PopupDuzenle(ModelObjectimiz Veri)
            {
                Padding = 10;

                StackLayout cw_StackView = new StackLayout
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,

                    Children =
                    {

                    }
                };



                // Five Auto rows, one per field, using the same two-column layout as the add form.
                Grid Icerik = new Grid
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    RowSpacing = 10,
                    ColumnSpacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    RowDefinitions =
                        {
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},
                            new RowDefinition {Height=new GridLength (1, GridUnitType.Auto)},
                    },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {Width=new GridLength (1, GridUnitType.Auto)},
                            new ColumnDefinition {Width=new GridLength (1, GridUnitType.Star)},
                        }
                };

                Label Label_IsinAdi = new Label
                {
                    Text = "İşin Adı",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };

                Label Label_Aciklama = new Label
                {
                    Text = "Açıklama",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };

                Label Label_Platform = new Label
                {
                    Text = "Platform",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };

                Label Label_Cevap = new Label
                {
                    Text = "Cevap",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };

                Label Label_Sonuc = new Label
                {
                    Text = "Sonuç",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };




                EditorOzel Entry_IsinAdi = new EditorOzel
                {
                    Placeholder = "...",
                    FontSize = 12,
                    HeightRequest = 100,
                    Text = Veri.IsinAdi
                };

                EditorOzel Entry_Aciklama = new EditorOzel
                {
                    Placeholder = "...",
                    FontSize = 12,
                    HeightRequest = 100,
                    Text = Veri.Aciklama
                };

                // The answer editor has no placeholder, unlike the other two editors.
                EditorOzel Entry_Cevap = new EditorOzel
                {
                    FontSize = 12,
                    HeightRequest = 100,
                    Text = Veri.Cevap
                };


                Picker Entry_Platform = new Picker
                {
                    FontSize = 12,
                };
                Entry_Platform.Items.Add("Genel");
                Entry_Platform.Items.Add("Web");
                Entry_Platform.Items.Add("Mobil");
                // Selects the stored platform by matching its text against the three items added
                // above.
                Entry_Platform.SelectedItem = Veri.Platform;

                Picker Entry_Sonuc = new Picker
                {
                    FontSize = 12,
                };
                Entry_Sonuc.Items.Add("Devam Ediyor");
                Entry_Sonuc.Items.Add("Tamamlandı");
                Entry_Sonuc.Items.Add("İptal");
                // Selects the stored status by matching its text; these are the values the list
                // header compares against "Devam Ediyor".
                Entry_Sonuc.SelectedItem = Veri.Sonuc;


                Icerik.Children.Add(Label_IsinAdi, 0, 0);
                Icerik.Children.Add(Entry_IsinAdi, 1, 0);

                Icerik.Children.Add(Label_Aciklama, 0, 1);
                Icerik.Children.Add(Entry_Aciklama, 1, 1);

                Icerik.Children.Add(Label_Platform, 0, 2);
                Icerik.Children.Add(Entry_Platform, 1, 2);

                Icerik.Children.Add(Label_Cevap, 0, 3);
                Icerik.Children.Add(Entry_Cevap, 1, 3);

                Icerik.Children.Add(Label_Sonuc, 0, 4);
                Icerik.Children.Add(Entry_Sonuc, 1, 4);

                StackLayout cw_StackViewTitle = new StackLayout
                {
                    BackgroundColor = Color.White,

                    Children =
                        {
                            new Label { Text = "Kayıt Güncelleme Formu", Margin = new Thickness (10,10,10,5), TextColor= Color.Black, FontAttributes= FontAttributes.Bold},
                            new BoxView { HeightRequest = 1, Color =Color.FromRgb(125, 125, 125) },
                        }
                };

                Button btn_Vazgec = new Button
                {
                    BackgroundColor = App.Renk_Turuncu,
                    Text = "Vazgeç",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                Button btn_Kaydet = new Button
                {
                    BackgroundColor = App.Renk_Yesil,
                    Text = "Kaydet",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                StackLayout Butonlar = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    Padding = 10,

                    Children =
                    {
                        btn_Vazgec,btn_Kaydet
                    }
                };


                btn_Kaydet.Clicked += async (s, e) =>
                {
                    btn_Vazgec.IsEnabled = false;
                    btn_Kaydet.IsEnabled = false;

                    // Sends the record's original `KayitId` along with the current contents of
                    // every field; both picker values are converted with `ToString()` at click
                    // time.
                    await Kaydediliyor(Veri.KayitId, Entry_IsinAdi.Text, Entry_Aciklama.Text, Entry_Platform.SelectedItem.ToString(), Entry_Cevap.Text, Entry_Sonuc.SelectedItem.ToString());
                    // still open when saving failed: try again or cancel
                    btn_Vazgec.IsEnabled = true;
                    btn_Kaydet.IsEnabled = true;
                };

                btn_Vazgec.Clicked += async (s, e) =>
                {
                    await Navigation.PopPopupAsync(true);
                };

                cw_StackView.Children.Add(cw_StackViewTitle);
                cw_StackView.Children.Add(Icerik);
                cw_StackView.Children.Add(Butonlar);
                this.Content = cw_StackView;
            }

            /// <summary>
            /// Cleans the three free-text fields the same way as the insert, then updates every
            /// editable column of the record.
            /// </summary>
            async Task Kaydediliyor(string KayitId, string IsinAdi, string Aciklama, string Platformumuz, string Cevap, string Sonuc)
            {
                try
                {
                    if (IsinAdi == null)
                    {
                        IsinAdi = "";
                    }

                    IsinAdi = IsinAdi.Replace("'", "");


                    if (Aciklama == null)
                    {
                        Aciklama = "";
                    }

                    Aciklama = Aciklama.Replace("'", "");


                    if (Cevap == null)
                    {
                        Cevap = "";
                    }

                    Cevap = Cevap.Replace("'", "");

                    // Starts empty, so the answer time is left out of the UPDATE unless the
                    // condition below adds it.
                    string TarihSatirKodu = "";

                    // A non-empty answer stamps a new server time on every save, even when only
                    // other fields changed. An empty answer leaves the stored time as it was.
                    if (Cevap != "")
                    {
                        TarihSatirKodu = ", CevapTarihSaat = sysdatetime() ";
                    }

                    // Platform and status come from the fixed picker items and are not stripped.
                    // The optional time clause is placed just before WHERE.
                    string CevapScalar = DependencyService.Get<WebServisimiz>().ExecScalar_CmdKontrollu("UPDATE tCheckList SET IsinAdi = '" + IsinAdi + "', Aciklama = '" + Aciklama + "', Platform = '" + Platformumuz + "', Cevap = '" + Cevap + "', Sonuc = '" + Sonuc + "' " + TarihSatirKodu + " WHERE KayitId = '" + KayitId + "' ");

                    if (CevapScalar != "Başarılı")
                    {
                        await DisplayAlert("", "Kayıt işlemi yapılamadı", "Tamam");
                        return;
                    }

                    // Same order as the insert: reload first, then close the popup.
                    VerileriYenile?.Invoke();

                    await Navigation.PopPopupAsync(true);
                }
                catch
                {
                    // Any exception during the update ends up here; the popup stays open and the
                    // buttons are enabled again by the click handler.
                    await Application.Current.MainPage.DisplayAlert("Hata oluştu", "Lütfen yeniden deneyin!", "Tamam");

                }
            }

        }
    }
}
