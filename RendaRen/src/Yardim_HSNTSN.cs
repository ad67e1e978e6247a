/*
 * Shows the help picture HSNTSN.png on a black page, titled from Kelimeler. The picture sits
 * inside a PinchToZoomContainer, which is the only child of a grid with no padding.
 */
using Xamarin.Forms;

namespace RendaRen
{
    //--------------- HSN+TSN Yardımı ---------------
    public class Yardim_HSNTSN : ContentPage
    {
        public Yardim_HSNTSN()
        {
            BackgroundColor = Color.Black;
            Title = Kelimeler.Baslik_YardimHSNTSN;
            Image Resim_HSNTSN = new Image()
            {
                Source = "HSNTSN.png",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            Grid GridUstGenel = new Grid
            {
                Padding = new Thickness(0, 0, 0, 0),
            };

            // Added without a row or column, the container goes to cell 0,0.
            GridUstGenel.Children.Add(
                new PinchToZoomContainer
                {
                    Content = Resim_HSNTSN
                }
            );

            Content = GridUstGenel;
        }

    }
}
