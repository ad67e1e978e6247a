/*
 * Builds the app's main tabbed page and holds shared loaders for it. The constructor stores the
 * instance in a static field and styles the Android bar, placing it at the bottom. It then calls
 * the product-group and vehicle-brand loaders and adds four tabs: search, category, brand and
 * account. Each tab switch changes the page title. On Android, ToolbarEkle and ToolbarKaldir add
 * and clear three menu items, and each item pushes a new page. PostaKodlariniGetir fills a shared
 * static postal-code list from a flat string array returned by a web service.
 */
namespace RendaRen
{
    using System;
    using System.Collections.ObjectModel;
    using Plugin.PushNotification;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration;
    using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

    public partial class AnaSayfa : AltTab
    {
        /// <summary>
        /// Set by each constructor call, so it refers to the most recently created instance; code
        /// elsewhere can reach the page through it.
        /// </summary>
        public static AnaSayfa Sayfa;

        /// <summary>
        /// Nothing here checks for existing items, so a second call without ToolbarKaldir in
        /// between adds the three items again.
        /// </summary>
        public void ToolbarEkle()
        {
            if (Device.RuntimePlatform == "Android")
            {
                this.ToolbarItems.Add(new ToolbarItem
                {
                    Text = Kelimeler.Baslik_YeniIlan,
                    Command = new Command(this.Command_NeuInserat),
                    Order = ToolbarItemOrder.Secondary
                });


                this.ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Favoriten",
                    Command = new Command(this.Command_Favoriten),
                    Order = ToolbarItemOrder.Secondary
                });


                this.ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Nachrichten",
                    Command = new Command(this.Command_Nachrichten),
                    Order = ToolbarItemOrder.Secondary
                });
            }
        }

        public void ToolbarKaldir()
        {
            if (Device.RuntimePlatform == "Android")
            {
                // Removes every toolbar item, including any that ToolbarEkle did not add.
                this.ToolbarItems.Clear();
            }
        }

        public AnaSayfa()
        {
            // Assigned before anything else, so the static reference already exists while the
            // loaders and tabs below are created.
            Sayfa = this;

            if (Device.RuntimePlatform == "Android")
            {
                this.BarBackgroundColor = App.Renk_OfficialKirmizi;
                this.BarTextColor = Color.White;
            }

            // These platform-specific settings take effect only when the app runs on Android.
            this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            // White at alpha 0x66, roughly 40% opacity, marks unselected tab items; the selected
            // item is solid white.
            this.On<Android>().SetBarItemColor(Color.FromHex("#66FFFFFF"));
            this.On<Android>().SetBarSelectedItemColor(Color.White);

            this.Title = "RendaRen";
            
            this.IlkDatalariGetir();

            Tab_Arama tmp_tab_Ara = new Tab_Arama { Title = Kelimeler.Baslik_Ara, Icon = "Ara2.png" };

            Tab_Tur tmp_tabInserateRubriks = new Tab_Tur { Title = Kelimeler.Baslik_Kategori, Icon = "Tur.png" };

            Arac_Markalar tmp_tab_Marka = new Arac_Markalar("Arac_Markalar", "", "") { Title = Kelimeler.Baslik_Marka, Icon = "Marka.png" };

            Tab_Konto tmp_tabAccounts = new Tab_Konto { Title = Kelimeler.Baslik_BenimHesap, Icon = "Profil3.png" };

            // The order of these Add calls is the left-to-right order of the tabs in the bar.
            this.Children.Add(tmp_tab_Ara);

            this.Children.Add(tmp_tabInserateRubriks);

            this.Children.Add(tmp_tab_Marka);

            this.Children.Add(tmp_tabAccounts);
        }

        protected override void OnCurrentPageChanged()
        {
            // This relies on ToString() returning the namespace-qualified type name. For example,
            // selecting the brand tab gives "RendaRen.Arac_Markalar" and the title becomes
            // Baslik_MarkaKatalog. A page that matches none of these branches keeps its previous
            // title.
            if (this.CurrentPage.ToString() == "RendaRen.Tab_Arama")
            {
                this.Title = Kelimeler.Baslik_Ara;
            }
            else if (this.CurrentPage.ToString() == "RendaRen.Tab_Tur")
            {
                this.Title = Kelimeler.Baslik_KategoriKatalog;
            }
            else if (this.CurrentPage.ToString() == "RendaRen.Arac_Markalar")
            {
                this.Title = Kelimeler.Baslik_MarkaKatalog;
            }
            else if (this.CurrentPage.ToString() == "RendaRen.Tab_Konto")
            {
                this.Title = Kelimeler.Baslik_BenimHesap;
            }

            base.OnCurrentPageChanged();
        }

        /// <summary>
        /// Async void is needed because Command takes a plain Action, so an exception from
        /// PushAsync has no caller to catch it.
        /// </summary>
        private async void Command_NeuInserat()
        {
            await this.Navigation.PushAsync(new Tab_IlanVer());
        }

        private async void Command_Favoriten()
        {
            await this.Navigation.PushAsync(new Favorilerim());
        }

        private async void Command_Nachrichten()
        {
            await this.Navigation.PushAsync(new Mesajlarim());
        }

        public void IlkDatalariGetir()
        {
            UrunGruplari.Getir();
            AracMarkalari.Getir();
        }

        public static void PostaKodlariniGetir()
        {
            // A new collection replaces the shared one before the query runs, so earlier entries
            // never mix with the new result.
            Classlar._PostaKodlariList = new ObservableCollection<ModelObject_PostaKodlari>();
            try
            {
                string execcmd = "SELECT PostaKodu, Ilce, Sehir, Lat, Lng FROM tPostaKodlari ORDER BY PostaKodu, Ilce, Sehir";
                // Element 0 of the array holds the row count. After it come five values per row,
                // in the same order as the SELECT columns.
                string[] alcekayitlar = DependencyService.Get<WebServisimiz>().ExecScalar_CmdstringDizisi(execcmd, "tPostaKodlari");
                int donguindex = 1;

                // For example, {"2", p1,i1,s1,la1,lo1, p2,i2,s2,la2,lo2} reads indexes 1–5 and
                // 6–10 into two entries. An array shorter than 1 + 5 × count throws, and the catch
                // below handles that.
                for (int i = 0; i < Convert.ToInt32(alcekayitlar[0]); i++)
                {
                    string PostaKodu = alcekayitlar[donguindex];
                    donguindex++;

                    string Ilce = alcekayitlar[donguindex];
                    donguindex++;


                    string Sehir = alcekayitlar[donguindex];
                    donguindex++;

                    string Lat = alcekayitlar[donguindex];
                    donguindex++;

                    string Lng = alcekayitlar[donguindex];
                    donguindex++;


                    Classlar._PostaKodlariList.Add(new ModelObject_PostaKodlari
                    {
                        PostaKodu = PostaKodu,
                        Ilce = Ilce,
                        Sehir = Sehir,
                        Lat = Lat,
                        Lng = Lng
                    });


                }

                // Inserted after the loop, so this "Kein PLZ" placeholder with empty fields always
                // sits at index 0, ahead of the sorted rows.
                Classlar._PostaKodlariList.Insert(0, new ModelObject_PostaKodlari
                 {
                        PostaKodu = "Kein PLZ",
                        Ilce = "",
                        Sehir = "",
                        Lat = "",
                        Lng = ""
                 });

            }
            catch
            {
                // no half list: the callers' SQLdenDoldur report the failure, and the next visit loads again
                Classlar._PostaKodlariList.Clear();
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }


        }
    }
}
