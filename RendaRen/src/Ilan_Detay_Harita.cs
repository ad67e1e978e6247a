/*
 * Builds a page that shows one listing's location on a map. The listing's Lat and Lng text becomes
 * a position, a 2 km circle is drawn around it and the view moves to a 3 km region. A two-option
 * segmented control over the map switches between street and hybrid map types. Map and control
 * share cell 0,0 of a one-cell grid, with the control added second so it sits above the map. The
 * constructor does all the setup, and afterwards only ObjSeg_ValueChanged changes state, by
 * setting map_Harita's MapType.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RendaRen
{
    //-------------- Harita da Göster Class ------------
    public class Ilan_Detay_Harita : ContentPage
    {
        ModelObject_Urunler G_Ilan;
        /// <summary>
        /// Kept as a field so that the constructor and ObjSeg_ValueChanged work on the same map
        /// instance.
        /// </summary>
        HaritaDaireli map_Harita = new HaritaDaireli { HeightRequest = 200 };
        public Ilan_Detay_Harita(ModelObject_Urunler GelenIlan)
        {
            G_Ilan = GelenIlan;
            SegmentedControlumuz.SegmentedControl ObjSeg = new SegmentedControlumuz.SegmentedControl()
            {
                TintColor = App.Renk_OfficialKirmizi,
                WidthRequest = 100,
            };
            ObjSeg.Children.Add(new SegmentedControlumuz.SegmentedControlOption() { Text = "Karte" });
            ObjSeg.Children.Add(new SegmentedControlumuz.SegmentedControlOption() { Text = "Satellit" });

            // SelectedSegment goes from its default -1 to 0 before ValueChanged is hooked, so the
            // change callback finds no listener, and the map keeps the type it starts with.
            ObjSeg.SelectedSegment = 0;
            ObjSeg.ValueChanged += ObjSeg_ValueChanged;

            StackLayout StakMap = new StackLayout()
            {
                Padding = new Thickness(0, 10, 10, 0),
                Margin = 0,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    ObjSeg
                }
            };

            BackgroundColor = App.Renk_SayfaArka;
            Title = Kelimeler.Baslik_Harita;

            // position starts as the default Position, latitude 0 and longitude 0. If Lat or Lng
            // is null or not a number, the catch swallows the error and the circle and region are
            // centred at 0,0. For Lat "41,0082" the parsed latitude is 41.0082.
            Position position = new Position();
            try
            {
                position = new Position(YF.KoordinatCevir(G_Ilan.Lat), YF.KoordinatCevir(G_Ilan.Lng)); // Latitude, Longitude 
            }
            catch
            {
                //Yok
            }
            // The circle has a 2 km radius around the centre, and the 3 km region around it keeps the
            // whole circle in view.
            map_Harita.Circle = new CustomCircle
            {
                Position = position,
                Radius = 2000 // Meter cinsinden. 2000 m = 2 km olacak.
            };

            map_Harita.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromKilometers(3)));

            Grid GridUstGenel = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0, 0, 0,0 ),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // One star row and one star column give a single cell that fills the page, and both
            // children are placed in it.
            GridUstGenel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); // Kenar
            GridUstGenel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //Kenar

            GridUstGenel.Children.Add(map_Harita, 0, 0);
            // Added after the map, so it is drawn on top; its End and Start options pin the
            // control to the top right corner instead of covering the map.
            GridUstGenel.Children.Add(StakMap, 0, 0);

            Content = GridUstGenel;



        }


        void ObjSeg_ValueChanged(object sender, SegmentedControlumuz.ValueChangedEventArgs e)
        {
            // Index 0 is the first option added, the street map; any other index, here only 1,
            // picks the hybrid view. The cast expects the sender to be a SegmentedControl.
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
}
