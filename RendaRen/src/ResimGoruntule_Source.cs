/*
 * Page that shows the given ImageSource inside a pinch-to-zoom container, with the image filling
 * and expanding in both directions.
 */
namespace RendaRen
{
    using Xamarin.Forms;

    public class ResimGoruntule_Source : ContentPage
    {
        public ResimGoruntule_Source(ImageSource gelenimgSource)
        {
            Image imgPinch = new Image { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,Source=gelenimgSource};

            this.Content = new PinchToZoomContainer
            {
                Content = imgPinch
            };
        }
    }
}
