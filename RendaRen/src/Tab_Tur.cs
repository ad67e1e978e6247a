/*
 * Shows the first-level product groups from Classlar._UrunGruplari1List_obs as a scrolling
 * three-column grid of tappable tiles. The constructor sets up the grid columns and calls
 * TurleriDoldur. That method loads the groups if the collection is empty, adds one row per three
 * groups and places one tile per group, left to right and top to bottom. Tapping a tile dims it
 * briefly and opens TurDetay for that group with "Tab_Tur" as the source page name. Cardimiz and
 * IconView build each tile's fixed-height content.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RendaRen
{
    public class Tab_Tur : ContentPage
    {
        #region HEADER AREA
        /// <summary>
        /// Built in the constructor before TurleriDoldur runs, because that method adds the rows
        /// and tiles to it and wraps it in a scroll view.
        /// </summary>
        Grid grid;
        #endregion

        public Tab_Tur()
        {
            this.Title = Kelimeler.Baslik_KategoriKatalog;
            this.BackgroundColor = App.Renk_SayfaArka;

            //------------------------------------------------------------------

            grid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 10,
                ColumnSpacing = 10,
            };

            // Three equal star columns; the col index below runs from 0 to 2.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            //------------------------------------------------------------------

            TurleriDoldur();

            //------------------------------------------------------------------
        }

        

        public void TurleriDoldur()
        {
            // This loading placeholder is replaced at the end of the method by the scroll view or
            // the not-found page.
            this.Content = App.PageYukleniyor("Teile Katalog" + App.Alm_Yukleniyor);

            //------------------------------------------------------------------

            if (Classlar._UrunGruplari1List_obs.Count == 0)
            {
                // Called only when the collection is empty; the count is read again afterwards,
                // and zero leads to the not-found page.
                UrunGruplari.Getir();
            }

            if (Classlar._UrunGruplari1List_obs.Count > 0)
            {
                // One auto row per three groups (the layout has three columns), the last one
                // maybe not full.
                for (int i = 0; i < (Classlar._UrunGruplari1List_obs.Count + 2) / 3; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                }

                //------------------------------------------------------------------

                var row = 0;
                // Tiles fill left to right, and after column 2 the position wraps to column 0 of
                // the next row. E.g. 7 groups go to (0,0) (1,0) (2,0) (0,1) (1,1) (2,1) (0,2),
                // matching the 3 rows added above.
                var col = 0;

                for (int j = 0; j < Classlar._UrunGruplari1List_obs.Count; j++)
                {
                    var Veriler = Classlar._UrunGruplari1List_obs[j];
                    // Held in a variable declared inside the loop, so each tap handler captures
                    // its own group name instead of the loop index.
                    var Grup1 = Classlar._UrunGruplari1List_obs[j].Grup1;

                    //------------------------------------------------------------------

                    Frame Framemiz = new Frame
                    {
                        Margin = 0,
                        Padding = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        CornerRadius = 7,
                        IsClippedToBounds = true,
                        BorderColor = App.Renk_GriOrta,
                        BackgroundColor = App.Renk_GriOrta,
                        Content = new Cardimiz(Veriler),
                     };

                    var tapRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                    Framemiz.GestureRecognizers.Add(tapRecognizer);
                    tapRecognizer.Tapped += async (sender, e) =>
                    {
                        // Half opacity for 200 ms as tap feedback, then navigation.
                        Framemiz.Opacity = 0.5; await Task.Delay(200); Framemiz.Opacity = 1;
                        // "Tab_Tur" is the same string Arac_Markalar compares its G_Sayfa against.
                        await Navigation.PushAsync(new TurDetay(GelenSayfa: "Tab_Tur", GelenGrup1: Grup1));
                    };

                    //------------------------------------------------------------------

                    grid.Children.Add(Framemiz, col, row);

                    //------------------------------------------------------------------

                    if (col == 2)
                    {
                        row++; col = 0;
                    }
                    else
                    {
                        col++;
                    }
                }

                //------------------------------------------------------------------

                var scroll = new ScrollView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = ScrollOrientation.Vertical
                };

                // The padding has no bottom value, so the last row of tiles reaches the bottom of
                // the scroll content.
                var sl = new StackLayout
                {
                    Padding = new Thickness(10, 10, 10, 0),
                    Orientation = StackOrientation.Vertical
                };

                sl.Children.Add(grid);

                scroll.Content = sl;

                this.Content = scroll;
            }
            else
            {
                this.Content = App.PageKayitBulunamadi("Kategorie nicht gefunden");
            }
        }

        //------------------------------------------------------------------

        public class Cardimiz : ContentView
        {
            #region HEADER AREA
            Grid grid;
            #endregion
            public Cardimiz(ModelObject_UrunGruplari Veriler)
            {
                this.grid = new Grid
                {
                    Padding = 0,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = App.Renk_GriOrta,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // A fixed 90-unit row gives every tile the same height, whatever the length of the
                // group name.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(90, GridUnitType.Absolute) });

                //------------------------------------------------------------------

                //<---------------------------- Category
                var Icerik = new IconView(Veriler);
                grid.Children.Add(Icerik, 0, 0);

                //------------------------------------------------------------------

                this.Content = grid;
            }
        }

        //------------------------------------------------------------------

        public class IconView : ContentView
        {
            public IconView(ModelObject_UrunGruplari Veriler)
            {
                // The group name is centred, with KacSatir 2 and tail truncation for long names.
                var lblGrup = new LabelSatirli
                {
                    Text = Veriler.Grup1,
                    KacSatir = 2,
                    TextColor = App.Renk_GriKoyuYazi,
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                };

                this.BackgroundColor = Color.White;
                this.Padding = 5;
                this.BindingContext = Veriler;
                this.Content = lblGrup;
            }
        }

        //------------------------------------------------------------------

        public class IcerikView : ContentView
        {
            /// <summary>
            /// Same group-name label as IconView with a smaller font, centred inside a stack with
            /// 2-unit padding.
            /// </summary>
            public IcerikView(ModelObject_UrunGruplari Veriler)
            {
                var lblGrup = new LabelSatirli
                {
                    Text = Veriler.Grup1,
                    KacSatir = 2,
                    TextColor = App.Renk_GriKoyuYazi,
                    FontSize = 10,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                var StackAlani = new StackLayout
                {
                    Spacing = 0,
                    Padding = 2,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children = { lblGrup }
                };

                this.BackgroundColor = Color.White;
                this.Content = StackAlani;
            }
        }
    }
}
